namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog: a tutorial card explaining a part of the game.
    /// </summary>
    public class TutorialCardDialog : Dialog
    {
    }
}

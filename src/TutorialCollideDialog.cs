namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog: a tutorial step shown over a fight.
    /// </summary>
    public class TutorialCollideDialog : Dialog
    {
    }
}

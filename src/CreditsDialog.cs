namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog: the credits of the game.
    /// </summary>
    public class CreditsDialog : Dialog
    {
    }
}

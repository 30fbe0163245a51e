namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog: help and support for the player.
    /// </summary>
    public class HelpDialog : Dialog
    {
    }
}

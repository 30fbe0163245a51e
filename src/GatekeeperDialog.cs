namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog: a gate of the story that is still locked.
    /// </summary>
    public class GatekeeperDialog : Dialog
    {
    }
}

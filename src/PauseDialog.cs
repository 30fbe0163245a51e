namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog: shown while a fight is paused.
    /// </summary>
    public class PauseDialog : Dialog
    {
    }
}

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog: what a gate of the story asks before it opens.
    /// </summary>
    public class GateOverviewDialog : Dialog
    {
    }
}

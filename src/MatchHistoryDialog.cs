namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog: the fighter's past matches.
    /// </summary>
    public class MatchHistoryDialog : Dialog
    {
    }
}

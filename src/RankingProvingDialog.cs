namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog: progress through the proving grounds.
    /// </summary>
    public class RankingProvingDialog : Dialog
    {
    }
}

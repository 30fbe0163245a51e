namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog: the ranking points won or lost in a fight.
    /// </summary>
    public class RankingPointsDialog : Dialog
    {
    }
}

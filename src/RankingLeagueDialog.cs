namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog telling the player they went up or down a league.
    /// </summary>
    public class RankingLeagueDialog : Dialog
    {
        #region Methods
        public void Initialise(bool promoted)
        {
            string key = promoted ? "ranking-league-up" : "ranking-league-down";
            SetTitle(key);
            SetText(key);
        }
        #endregion
    }
}

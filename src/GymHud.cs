namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The hub screen: the gym, where the player lands once the game has booted, and whose
    /// messages, quests, sale pack and daily popups come from <see cref="HubHud"/>.
    /// </summary>
    public class GymHud : HubHud
    {
        #region Methods
        public override void BeginHud()
        {
            // The hub's energy bar offers free energy for a video once the energy runs low.
            m_TopBar.ToggleEnergyPopout(true);
            base.BeginHud();
            BeginScreen(true, DoFirstTimeChecks);
        }

        /// <summary>Goes to the rankings: the leagues, the leaderboards and the tournaments.</summary>
        public void OnBtnRankings(Interaction eventData)
        {
            ToScreen<RankingsHud>();
        }
        #endregion
    }
}

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The screen of the daily minigame's leaderboard.
    /// </summary>
    public class DailyLeaderboardHud : HudController
    {
        #region Properties
        /// <summary>Today's minigame.</summary>
        public static MinigameSession Session { get; set; }
        #endregion
    }
}

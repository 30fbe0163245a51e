using System;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The fight about to be played or being played: the opponent picked for it, the arena, the
    /// match once started, and whether the player just won one.
    /// </summary>
    public class CombatInfo : Singleton<CombatInfo>
    {
        #region Constants
        private const string Arena = "ArenaEnvironment";
        #endregion

        #region Events
        /// <summary>Raised when a ranked (lobby) game starts, as tournament fights do.</summary>
        public event Action onStartTournamentGame;
        #endregion

        #region Properties
        public Match Match { get; private set; }
        public FighterProfile Opponent { get; set; }
        public ArenaType ArenaType { get; set; }
        public string ArenaScene { get { return Arena; } }

        /// <summary>The AI that plays the opponent of an offline bot game.</summary>
        public AiType BotAi { get; private set; }
        public bool JustWon { get; set; }
        #endregion

        #region Methods
        public void StartFriendGame()
        {
            Start(MatchType.PvP, GameLocation.Friend);
        }

        public void StartRankedGame()
        {
            Start(MatchType.PvP, GameLocation.Ranked);
            onStartTournamentGame.AttemptInvoke();
        }

        public void StartOfflineBotGame(AiType type)
        {
            BotAi = type;
            Start(MatchType.PvE, GameLocation.Quick);
        }

        private void Start(MatchType type, GameLocation location)
        {
            Match = new Match(type, location, GameState.Fighter, Opponent);
            JustWon = false;
        }
        #endregion
    }
}

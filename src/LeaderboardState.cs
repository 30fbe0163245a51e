using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The user's standing in the leagues: the league, rank and points once placed, the proving
    /// fights' progress before that, the moves in league and rank not yet shown, and whether the
    /// league bot should be offered.
    /// </summary>
    public class LeaderboardState : UserSaveState
    {
        #region Constructors
        public LeaderboardState()
        {
            LeagueId = string.Empty;
        }
        #endregion

        #region Properties
        public string LeagueId { get; private set; }
        public int Rank { get; private set; }
        public int Points { get; private set; }

        /// <summary>Leagues gone up (down when negative) since last shown.</summary>
        public int LeagueDelta { get; set; }

        /// <summary>Places climbed (fallen when negative) since last shown.</summary>
        public int RankDelta { get; set; }
        public int ProvingProgress { get; private set; }
        public bool ShowBot { get; private set; }

        /// <summary>Whether the user is still in the proving grounds, without a league.</summary>
        public bool IsProving { get { return string.IsNullOrEmpty(LeagueId); } }
        #endregion

        #region Methods
        /// <summary>Takes the standing of another copy, such as the server's, noting the moves.</summary>
        public void Apply(LeaderboardState other)
        {
            if (!IsProving && !other.IsProving)
            {
                LeagueDelta += LeaderboardLeague.GetLeagueIndex(LeagueId) - LeaderboardLeague.GetLeagueIndex(other.LeagueId);
                RankDelta += LeagueId == other.LeagueId ? Rank - other.Rank : 0;
            }
            LeagueId = other.LeagueId;
            Rank = other.Rank;
            Points = other.Points;
            ProvingProgress = other.ProvingProgress;
            ShowBot = other.ShowBot;
            Save();
        }

        /// <summary>Stops offering the bot once it has been offered.</summary>
        public void ResetBot(bool save)
        {
            ShowBot = false;
            if (save)
            {
                Save();
            }
        }

        public override JsonObject SerialiseState()
        {
            return new Dictionary<string, JsonObject>
            {
                { "l", LeagueId.ToJson() },
                { "r", Rank.ToJson() },
                { "p", Points.ToJson() },
                { "pp", ProvingProgress.ToJson() },
                { "b", ShowBot.ToJson() },
                { "ld", LeagueDelta.ToJson() },
                { "rd", RankDelta.ToJson() },
            }.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            json.Try("l", obj => LeagueId = obj.String, "league");
            json.Try("r", obj => Rank = obj.ParseInt(), "rank");
            json.Try("p", obj => Points = obj.ParseInt(), "points");
            json.Try("pp", obj => ProvingProgress = obj.Int);
            json.Try("b", obj => ShowBot = obj.Boolean);
            json.Try("ld", obj => LeagueDelta = obj.Int);
            json.Try("rd", obj => RankDelta = obj.Int);
        }
        #endregion
    }
}

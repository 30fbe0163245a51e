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
            this.LeagueId = string.Empty;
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
        public bool IsProving { get { return string.IsNullOrEmpty(this.LeagueId); } }
        #endregion

        #region Methods
        /// <summary>Takes the standing of another copy, such as the server's, noting the moves.</summary>
        public void Apply(LeaderboardState other)
        {
            if (!this.IsProving && !other.IsProving)
            {
                this.LeagueDelta += LeaderboardLeague.GetLeagueIndex(this.LeagueId) - LeaderboardLeague.GetLeagueIndex(other.LeagueId);
                this.RankDelta += this.LeagueId == other.LeagueId ? this.Rank - other.Rank : 0;
            }
            this.LeagueId = other.LeagueId;
            this.Rank = other.Rank;
            this.Points = other.Points;
            this.ProvingProgress = other.ProvingProgress;
            this.ShowBot = other.ShowBot;
            this.Save();
        }

        /// <summary>Stops offering the bot once it has been offered.</summary>
        public void ResetBot(bool save)
        {
            this.ShowBot = false;
            if (save)
            {
                this.Save();
            }
        }

        public override JsonObject SerialiseState()
        {
            return new Dictionary<string, JsonObject>
            {
                { "l", this.LeagueId.ToJson() },
                { "r", this.Rank.ToJson() },
                { "p", this.Points.ToJson() },
                { "pp", this.ProvingProgress.ToJson() },
                { "b", this.ShowBot.ToJson() },
                { "ld", this.LeagueDelta.ToJson() },
                { "rd", this.RankDelta.ToJson() },
            }.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            json.Try("l", obj => this.LeagueId = obj.String, "league");
            json.Try("r", obj => this.Rank = obj.ParseInt(), "rank");
            json.Try("p", obj => this.Points = obj.ParseInt(), "points");
            json.Try("pp", obj => this.ProvingProgress = obj.Int);
            json.Try("b", obj => this.ShowBot = obj.Boolean);
            json.Try("ld", obj => this.LeagueDelta = obj.Int);
            json.Try("rd", obj => this.RankDelta = obj.Int);
        }
        #endregion
    }
}

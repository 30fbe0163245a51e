using System;
using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A tournament the user has joined: its id, the join id, its season and when it ends.
    /// </summary>
    public class TournamentState : ISerialisable, IDeserialisable
    {
        #region Constructors
        public TournamentState()
        {
        }

        public TournamentState(Tournament tournament, string joinId)
        {
            this.UniqueId = tournament.Id;
            this.JoinId = joinId;
            this.Season = tournament.Season;
            this.EndTime = tournament.EndTime;
        }
        #endregion

        #region Properties
        public string UniqueId { get; private set; }
        public string JoinId { get; private set; }
        public int Season { get; private set; }
        public DateTime EndTime { get; private set; }
        #endregion

        #region Methods
        public bool HasExpired()
        {
            return Game.Time > this.EndTime;
        }

        /// <summary>Whether this entry is of a season before the tournament's current one.</summary>
        public bool IsOldSeason(Tournament tournament)
        {
            return this.Season < tournament.Season;
        }

        public JsonObject Serialise()
        {
            return new Dictionary<string, JsonObject>
            {
                { "id", this.UniqueId.ToJson() },
                { "j", this.JoinId.ToJson() },
                { "s", this.Season.ToJson() },
                { "e", this.EndTime.ToJson() },
            }.ToJson();
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("id", obj => this.UniqueId = obj.String);
            json.Try("j", obj => this.JoinId = obj.String);
            json.Try("s", obj => this.Season = obj.Int);
            json.Try("e", obj => this.EndTime = obj.ToDateTime());
        }
        #endregion
    }
}

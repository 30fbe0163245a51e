/*
 * Holds one joined tournament: its id, the join id, its season and its end time. These are copied
 * from the Tournament when the user joins, or read back from JSON under the short keys "id", "j",
 * "s" and "e".
 */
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

        /// <summary>
        /// Takes the id, season and end time from the tournament at the time of joining. The join
        /// id comes in separately.
        /// </summary>
        public TournamentState(Tournament tournament, string joinId)
        {
            UniqueId = tournament.Id;
            JoinId = joinId;
            Season = tournament.Season;
            EndTime = tournament.EndTime;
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
            // Strictly later, so at the exact end time the entry is still current.
            return Game.Time > EndTime;
        }

        /// <summary>Whether this entry is of a season before the tournament's current one.</summary>
        public bool IsOldSeason(Tournament tournament)
        {
            // Compares the saved season with the tournament's present season. For example, saved
            // season 3 against current season 4 gives true.
            return Season < tournament.Season;
        }

        public JsonObject Serialise()
        {
            return new Dictionary<string, JsonObject>
            {
                { "id", UniqueId.ToJson() },
                { "j", JoinId.ToJson() },
                { "s", Season.ToJson() },
                { "e", EndTime.ToJson() },
            }.ToJson();
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("id", obj => UniqueId = obj.String);
            json.Try("j", obj => JoinId = obj.String);
            json.Try("s", obj => Season = obj.Int);
            // A missing key leaves that property at its default, such as 0 for Season.
            json.Try("e", obj => EndTime = obj.ToDateTime());
        }
        #endregion
    }
}

/*
 * Records a fighter's team as an id string, set from a preset or fighter info or loaded from a
 * save, and turns it into a Team object through the fighter table each time CurrentTeam is read.
 */
using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The team a fighter belongs to.
    /// </summary>
    public class TeamState : FighterSaveState
    {
        #region Fields
        /// <summary>
        /// Team id. It stays null when the parameterless constructor is used and no save has been
        /// loaded.
        /// </summary>
        private string m_Team;
        #endregion

        #region Constructors
        public TeamState()
        {
        }

        public TeamState(FighterPreset preset)
        {
            m_Team = preset.Team;
        }

        public TeamState(FighterInfo info)
        {
            m_Team = info.Team;
        }
        #endregion

        #region Properties
        /// <summary>The team from the fighter table, or null when the fighter has none.</summary>
        public Team CurrentTeam { get { return Data.Instance.Fighter.GetTeam(m_Team); } }
        #endregion

        #region Methods
        public override JsonObject SerialiseState()
        {
            var json = new Dictionary<string, JsonObject>();
            // A null or empty id writes no "t" key, so a fighter without a team saves as an empty
            // object.
            if (!string.IsNullOrEmpty(m_Team))
            {
                json.Add("t", m_Team.ToJson());
            }
            return json.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            // Replaces the id only when the save holds a "t" entry.
            json.Try("t", obj => m_Team = obj.String);
        }
        #endregion
    }
}

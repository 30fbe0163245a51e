using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The fighter table: slots and energy limits, the levels, the game's own fighters and the
    /// teams.
    /// </summary>
    public class FighterData : IDeserialisable
    {
        #region Fields
        private List<FighterLevel> m_Levels;
        private List<FighterInfo> m_Fighters;
        private List<Team> m_Teams;
        #endregion

        #region Constructors
        public FighterData()
        {
            MaxSlots = 1;
            m_Levels = new List<FighterLevel>();
            m_Fighters = new List<FighterInfo>();
            m_Teams = new List<Team>();
        }
        #endregion

        #region Properties
        /// <summary>The most fighter slots a user can own.</summary>
        public int MaxSlots { get; private set; }

        /// <summary>The energy that refills on its own, one point a cooldown.</summary>
        public int MaxEnergy { get; private set; }

        /// <summary>The hours it takes to refill one point of energy.</summary>
        public double EnergyHours { get; private set; }
        #endregion

        #region Methods
        /// <summary>The level (1 is the first entry), or null past the last level.</summary>
        public FighterLevel GetLevelInfo(int level)
        {
            return level >= 1 && level <= m_Levels.Count ? m_Levels[level - 1] : null;
        }

        public FighterInfo GetInfo(string id)
        {
            return m_Fighters.FindById(id);
        }

        public Team GetTeam(string id)
        {
            return m_Teams.FindById(id);
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("slots", obj => MaxSlots = obj.Int);
            json.Try("energy", obj => MaxEnergy = obj.Int);
            json.Try("energy-hours", obj => EnergyHours = obj.Double);
            json.Try("levels", obj => m_Levels = obj.ToList<FighterLevel>());
            json.Try("fighters", obj => m_Fighters = obj.ToList<FighterInfo>());
            json.Try("teams", obj => m_Teams = obj.ToList<Team>());
        }
        #endregion
    }
}

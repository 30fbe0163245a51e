using System.Collections.Generic;
using System.Linq;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The training table: the disciplines that can be trained and how many a fighter may hold,
    /// the discipline of each session, the stars each belt takes, and the minigames.
    /// </summary>
    public class TrainingData : IDeserialisable
    {
        #region Fields
        private List<Discipline> m_Disciplines = new List<Discipline>();
        private Dictionary<string, Discipline> m_Sessions = new Dictionary<string, Discipline>();
        private List<int> m_BeltStars = new List<int>();
        private List<MinigameSession> m_Minigames = new List<MinigameSession>();
        private int m_MaxDisciplines;
        #endregion

        #region Methods
        public bool IsValidDiscipline(Discipline discipline)
        {
            return m_Disciplines.Contains(discipline);
        }

        /// <summary>Whether the current fighter holds fewer disciplines than it may.</summary>
        public bool CanUnlockNewDiscipline()
        {
            return GameState.Fighter.Training.GetUnlockedDisciplines().Count < m_MaxDisciplines;
        }

        public MinigameSession GetMinigame(string id)
        {
            return m_Minigames.FindById(id);
        }

        /// <summary>The discipline that the session trains, or None.</summary>
        public Discipline GetSessionDiscipline(string sessionId)
        {
            Discipline discipline;
            return m_Sessions.TryGetValue(sessionId, out discipline) ? discipline : Discipline.None;
        }

        /// <summary>The belt that a discipline's stars earn: White, then one belt a threshold reached.</summary>
        public DisciplineBelt GetBelt(int stars)
        {
            return DisciplineBelt.White + m_BeltStars.Count(s => stars >= s);
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("disciplines", obj => m_Disciplines = obj.ToListEnum<Discipline>());
            json.Try("max-disciplines", obj => m_MaxDisciplines = obj.Int);
            json.Try("sessions", obj => m_Sessions = obj.Object.ToDictionary(p => p.Key, p => p.Value.ToEnum<Discipline>()));
            json.Try("belts", obj => m_BeltStars = obj.Array.Select(s => s.Int).ToList());
            json.Try("minigames", obj => m_Minigames = obj.ToList<MinigameSession>());
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A fighter's training: the disciplines it has taken up with their belts, and the best stars
    /// of each training session, which earn the belts.
    /// </summary>
    public class TrainingState : FighterSaveState
    {
        #region Fields
        private List<DisciplineState> m_Disciplines;
        private Dictionary<string, int> m_Stars;
        #endregion

        #region Constructors
        public TrainingState()
        {
            m_Disciplines = new List<DisciplineState>();
            m_Stars = new Dictionary<string, int>();
        }

        /// <summary>The training of a fighter of the game, saved as this state saves.</summary>
        public TrainingState(FighterInfo info) : this()
        {
            if (info.Training != null)
            {
                Deserialise(info.Training);
            }
        }
        #endregion

        #region Events
        /// <summary>Raised with the discipline and its new belt.</summary>
        public event Action<Discipline, DisciplineBelt> BeltUnlocked = delegate { };
        #endregion

        #region Methods
        public List<Discipline> GetUnlockedDisciplines()
        {
            return m_Disciplines.Extract(d => d.Discipline);
        }

        public DisciplineState GetDisciplineState(Discipline discipline)
        {
            return m_Disciplines.Find(d => d.Discipline == discipline);
        }

        /// <summary>
        /// Keeps the session's best stars; the stars of its discipline may earn a new belt, and a
        /// discipline trained for the first time is taken up.
        /// </summary>
        public void SetStars(string sessionId, int stars)
        {
            int best;
            m_Stars.TryGetValue(sessionId, out best);
            if (stars <= best)
            {
                return;
            }
            m_Stars[sessionId] = stars;

            var data = Data.Instance.Training;
            var discipline = data.GetSessionDiscipline(sessionId);
            if (discipline != Discipline.None)
            {
                var state = TakeUp(discipline);
                var belt = data.GetBelt(m_Stars.Where(s => data.GetSessionDiscipline(s.Key) == discipline).Sum(s => s.Value));
                if (belt > state.Belt)
                {
                    state.Belt = belt;
                    BeltUnlocked(discipline, belt);
                }
            }
            Save();
        }

        /// <summary>Raises the discipline a belt, taking it up first when it is not trained yet.</summary>
        public void RankUp(Discipline discipline)
        {
            var state = TakeUp(discipline);
            if (state.Belt < DisciplineBelt.Black)
            {
                state.Belt++;
                BeltUnlocked(discipline, state.Belt);
            }
            Save();
        }

        private DisciplineState TakeUp(Discipline discipline)
        {
            var state = GetDisciplineState(discipline);
            if (state == null)
            {
                state = new DisciplineState(discipline) { Order = m_Disciplines.Count };
                m_Disciplines.Add(state);
            }
            return state;
        }

        public override JsonObject SerialiseState()
        {
            return new Dictionary<string, JsonObject>
            {
                { "d", m_Disciplines.ToJson() },
                { "s", m_Stars.ToDictionary(s => s.Key, s => s.Value.ToJson()).ToJson() },
            }.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            json.Try("d", obj => m_Disciplines = obj.ToList<DisciplineState>());
            json.Try("s", obj => m_Stars = obj.Object.ToDictionary(s => s.Key, s => s.Value.Int));
        }
        #endregion
    }
}

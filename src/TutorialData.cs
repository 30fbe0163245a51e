using System.Collections.Generic;
using System.Linq;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The tutorial table: the main events in order, the event index each stage restarts at, the
    /// special events, and per area its onboarding events and its standalone run.
    /// </summary>
    public class TutorialData : IDeserialisable
    {
        #region Fields
        private List<Tutorial> m_Onboardings = new List<Tutorial>();
        #endregion

        #region Constructors
        public TutorialData()
        {
            Events = new List<Tutorial>();
            SpecialEvents = new List<Tutorial>();
            DialogResets = new List<int>();
            Standalones = new Dictionary<TutorialArea, TutorialStandalone>();
            Onboardings = Utilities.GetValues<TutorialArea>().ToDictionary(a => a, a => new List<Tutorial>());
        }
        #endregion

        #region Properties
        public List<Tutorial> Events { get; private set; }
        public List<Tutorial> SpecialEvents { get; private set; }

        /// <summary>The event index to restart at, by <see cref="TutorialStage"/>.</summary>
        public List<int> DialogResets { get; private set; }

        public Dictionary<TutorialArea, TutorialStandalone> Standalones { get; private set; }

        /// <summary>The onboarding events of each area, in the order they are shown.</summary>
        public Dictionary<TutorialArea, List<Tutorial>> Onboardings { get; private set; }
        #endregion

        #region Methods
        public Tutorial FindOnboarding(string id)
        {
            return m_Onboardings.FindById(id);
        }

        /// <summary>The ids of the onboardings that lead to the area, by the area they are in.</summary>
        public Dictionary<TutorialArea, List<string>> FindOnboardingsToRemove(TutorialArea area)
        {
            return m_Onboardings.Where(o => o.NextArea == area).GroupBy(o => o.Area)
                .ToDictionary(g => g.Key, g => g.Select(o => o.Id).ToList());
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("events", obj => Events = obj.ToList<Tutorial>());
            json.Try("special", obj => SpecialEvents = obj.ToList<Tutorial>());
            json.Try("resets", obj => DialogResets = obj.Array.Select(r => r.Int).ToList());
            json.Try("standalones", obj => Standalones = obj.ToList<TutorialStandalone>().ToDictionary(s => s.Area));
            json.Try("onboardings", obj => m_Onboardings = obj.ToList<Tutorial>());
            m_Onboardings.ForEach(o => Onboardings[o.Area].Add(o));
        }
        #endregion
    }
}

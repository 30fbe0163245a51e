using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The user's quests, and the count of play sessions that started with rewards left
    /// unclaimed.
    /// </summary>
    public class QuestStateCollection : UserSaveState
    {
        #region Fields
        private List<Quest> m_Quests = new List<Quest>();
        private int m_UnclaimedDays;
        #endregion

        #region Methods
        /// <summary>A new day drops the quests already claimed.</summary>
        public void OnDayAdvanced(int day, int seconds)
        {
            m_Quests.RemoveAll(q => q.IsClaimed);
            Save();
        }

        /// <summary>Counts a play session that starts with a completed quest still unclaimed.</summary>
        public void IncreaseUnclaimedDays()
        {
            if (GetQuestProgressCount() > 0)
            {
                m_UnclaimedDays++;
                Save();
            }
        }

        /// <summary>The quests not claimed yet.</summary>
        public List<Quest> Open { get { return m_Quests.FindAll(q => !q.IsClaimed); } }

        /// <summary>The quests complete and waiting to be claimed.</summary>
        public int GetQuestProgressCount()
        {
            return m_Quests.FindAll(q => q.IsComplete && !q.IsClaimed).Count;
        }

        /// <summary>The index of the unclaimed VIP quest, or -1.</summary>
        public int GetActiveVipQuestIndex()
        {
            return m_Quests.FindIndex(q => q.IsVip && !q.IsClaimed);
        }

        public override JsonObject SerialiseState()
        {
            return new Dictionary<string, JsonObject>
            {
                { "q", m_Quests.ToJson() },
                { "ud", m_UnclaimedDays.ToJson() },
            }.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            json.Try("q", obj => m_Quests = obj.ToList<Quest>());
            json.Try("ud", obj => m_UnclaimedDays = obj.Int);
        }
        #endregion
    }
}

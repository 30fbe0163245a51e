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
            this.m_Quests.RemoveAll(q => q.IsClaimed);
            this.Save();
        }

        /// <summary>Counts a play session that starts with a completed quest still unclaimed.</summary>
        public void IncreaseUnclaimedDays()
        {
            if (this.GetQuestProgressCount() > 0)
            {
                this.m_UnclaimedDays++;
                this.Save();
            }
        }

        /// <summary>The quests not claimed yet.</summary>
        public List<Quest> Open { get { return this.m_Quests.FindAll(q => !q.IsClaimed); } }

        /// <summary>The quests complete and waiting to be claimed.</summary>
        public int GetQuestProgressCount()
        {
            return this.m_Quests.FindAll(q => q.IsComplete && !q.IsClaimed).Count;
        }

        /// <summary>The index of the unclaimed VIP quest, or -1.</summary>
        public int GetActiveVipQuestIndex()
        {
            return this.m_Quests.FindIndex(q => q.IsVip && !q.IsClaimed);
        }

        public override JsonObject SerialiseState()
        {
            return new Dictionary<string, JsonObject>
            {
                { "q", this.m_Quests.ToJson() },
                { "ud", this.m_UnclaimedDays.ToJson() },
            }.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            json.Try("q", obj => this.m_Quests = obj.ToList<Quest>());
            json.Try("ud", obj => this.m_UnclaimedDays = obj.Int);
        }
        #endregion
    }
}

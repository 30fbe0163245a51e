using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The user's sponsor: the days its deal has left, and the last day its daily pay was
    /// claimed.
    /// </summary>
    public class SponsorState : UserSaveState
    {
        #region Fields
        private int m_DaysLeft;
        private int m_ClaimedDay = -1;
        #endregion

        #region Properties
        public string Sponsor { get; private set; }
        #endregion

        #region Methods
        public bool HasClaimedToday()
        {
            return m_ClaimedDay >= GameState.User.CurrentDay;
        }

        /// <summary>Whether a sponsor's deal runs today.</summary>
        public bool CanClaimToday()
        {
            return !string.IsNullOrEmpty(Sponsor) && m_DaysLeft > 0;
        }

        /// <summary>Counts the days passed off the deal; the sponsor leaves when none are left.</summary>
        public void OnDayAdvanced(int newDay, int oldDay, int seconds)
        {
            if (!string.IsNullOrEmpty(Sponsor) && newDay > oldDay)
            {
                m_DaysLeft -= newDay - oldDay;
                if (m_DaysLeft <= 0)
                {
                    m_DaysLeft = 0;
                    Sponsor = null;
                }
                Save();
            }
        }

        public override JsonObject SerialiseState()
        {
            var json = new Dictionary<string, JsonObject>
            {
                { "d", m_DaysLeft.ToJson() },
                { "c", m_ClaimedDay.ToJson() },
            };
            if (!string.IsNullOrEmpty(Sponsor))
            {
                json.Add("s", Sponsor.ToJson());
            }
            return json.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            json.Try("s", obj => Sponsor = obj.String);
            json.Try("d", obj => m_DaysLeft = obj.Int);
            json.Try("c", obj => m_ClaimedDay = obj.Int);
        }
        #endregion
    }
}

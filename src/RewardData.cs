using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The rewards that the game gives by id.
    /// </summary>
    public class RewardData : IDeserialisable
    {
        #region Fields
        private List<Reward> m_Rewards = new List<Reward>();
        #endregion

        #region Methods
        /// <summary>The reward of that id, or null.</summary>
        public Reward GetReward(string id)
        {
            return m_Rewards.FindById(id);
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("rewards", obj => m_Rewards = obj.ToList<Reward>());
        }
        #endregion
    }
}

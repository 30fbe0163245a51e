using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A pack the shop offers for sale (or for free, as an incentive), with the reward it gives.
    /// </summary>
    public class SalePack : GameData, IDeserialisable
    {
        #region Properties
        public Reward Reward { get; private set; }

        /// <summary>The store's product that sells the pack.</summary>
        public CurrencyProduct Product { get; private set; }

        /// <summary>Whether the pack gives free currency instead of being bought.</summary>
        public bool IsIncentive { get; private set; }
        #endregion

        #region Methods
        /// <summary>The currency that the pack's reward gives.</summary>
        public CurrencyType GetMainType()
        {
            return Reward.GetCurrencyType();
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("id", obj => m_Id = obj.String);
            json.Try("name", obj => m_Name = obj.String);
            json.Try("reward", obj => Reward = Data.Instance.Rewards.GetReward(obj.String));
            json.Try("product", obj => Product = obj.To<CurrencyProduct>());
            json.Try("incentive", obj => IsIncentive = obj.Boolean);
        }
        #endregion
    }
}

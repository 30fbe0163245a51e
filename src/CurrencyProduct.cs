using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A pack of currency (or a bundle) sold for real money through the store.
    /// </summary>
    public class CurrencyProduct : GameData, IDeserialisable
    {
        #region Constructors
        public CurrencyProduct()
        {
        }

        public CurrencyProduct(string id, string name, IapInfo iap, bool isBundle) : base(id, name)
        {
            Iap = iap;
            IsBundle = isBundle;
        }
        #endregion

        #region Properties
        /// <summary>The store's product: its id and price.</summary>
        public IapInfo Iap { get; private set; }
        public bool IsBundle { get; private set; }

        /// <summary>What a currency pack gives (a bundle gives its sale pack's reward).</summary>
        public Reward Reward { get; private set; }
        #endregion

        #region Methods
        public void Deserialise(JsonObject json)
        {
            json.Try("id", obj => m_Id = obj.String);
            json.Try("name", obj => m_Name = obj.String);
            json.Try("iap", obj => Iap = new IapInfo(obj.String, json["price"].Long, json["code"].String));
            json.Try("bundle", obj => IsBundle = obj.Boolean);
            json.Try("reward", obj => Reward = Data.Instance.Rewards.GetReward(obj.String));
        }
        #endregion
    }
}

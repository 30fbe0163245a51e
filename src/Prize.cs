using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A prize as the server sends it: { "type": &lt;RewardType name&gt;, "amount": n, "value":
    /// "&lt;item id&gt;" }, an amount for currencies and an item id for the rest.
    /// </summary>
    public class Prize : IDeserialisable
    {
        #region Properties
        public RewardType Type { get; private set; }
        public int Amount { get; private set; }
        public string Value { get; private set; }

        /// <summary>Whether the type was known and the prize holds an amount or an item.</summary>
        public bool IsValid { get; private set; }

        /// <summary>The reward that the prize gives.</summary>
        public Reward Reward
        {
            get { return string.IsNullOrEmpty(Value) ? new Reward(Type, Amount) : new Reward(Type, Value); }
        }
        #endregion

        #region Methods
        public void Deserialise(JsonObject json)
        {
            bool typed = false;
            json.Try("type", obj =>
            {
                typed = Utilities.IsEnum<RewardType>(obj.String);
                Type = typed ? obj.String.ParseEnum<RewardType>() : Type;
            });
            json.Try("amount", obj => Amount = obj.ParseInt());
            json.Try("value", obj => Value = obj.String);
            IsValid = typed && (Amount > 0 || !string.IsNullOrEmpty(Value));
        }
        #endregion
    }
}

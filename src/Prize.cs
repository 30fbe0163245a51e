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
            get { return string.IsNullOrEmpty(this.Value) ? new Reward(this.Type, this.Amount) : new Reward(this.Type, this.Value); }
        }
        #endregion

        #region Methods
        public void Deserialise(JsonObject json)
        {
            bool typed = false;
            json.Try("type", obj =>
            {
                typed = Utilities.IsEnum<RewardType>(obj.String);
                this.Type = typed ? obj.String.ParseEnum<RewardType>() : this.Type;
            });
            json.Try("amount", obj => this.Amount = obj.ParseInt());
            json.Try("value", obj => this.Value = obj.String);
            this.IsValid = typed && (this.Amount > 0 || !string.IsNullOrEmpty(this.Value));
        }
        #endregion
    }
}

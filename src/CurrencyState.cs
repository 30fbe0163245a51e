using System;
using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// An amount of one currency: the user's hard and soft currency, a fighter's energy.
    /// </summary>
    public class CurrencyState : HybridSaveState
    {
        #region Constructors
        public CurrencyState()
        {
        }

        public CurrencyState(CurrencyType type)
        {
            Type = type;
        }
        #endregion

        #region Events
        /// <summary>Raised with the currency and the amount after each spend.</summary>
        public event Action<CurrencyType, int> SpentCurrency = delegate { };
        #endregion

        #region Properties
        public CurrencyType Type { get; private set; }
        public int Current { get; private set; }
        #endregion

        #region Methods
        public void Add(int amount)
        {
            Current += amount;
            Save();
        }

        /// <summary>Takes the amount when it is held; returns whether it was.</summary>
        public bool Spend(int amount)
        {
            if (amount > Current)
            {
                return false;
            }
            Current -= amount;
            SpentCurrency(Type, amount);
            Save();
            return true;
        }

        public override JsonObject SerialiseState()
        {
            return new Dictionary<string, JsonObject> { { "c", Current.ToJson() } }.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            json.Try("c", obj => Current = obj.Int, "current");
        }
        #endregion
    }
}

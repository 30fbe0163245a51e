namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A price in one currency.
    /// </summary>
    public class Cost
    {
        #region Constructors
        public Cost(CurrencyType type, int price)
        {
            Type = type;
            Price = price;
        }
        #endregion

        #region Properties
        public CurrencyType Type { get; private set; }
        public int Price { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// Whether the current user holds the price: soft and hard currency are the user's, energy
        /// the current fighter's.
        /// </summary>
        public bool CanAfford()
        {
            switch (Type)
            {
                case CurrencyType.Soft: return GameState.User.Soft.Current >= Price;
                case CurrencyType.Hard: return GameState.User.Hard.Current >= Price;
                case CurrencyType.Energy: return GameState.Fighter.Energy.Current >= Price;
                default: return false;
            }
        }

        /// <summary>Takes the price from the same holder that <see cref="CanAfford"/> reads.</summary>
        public void Spend()
        {
            switch (Type)
            {
                case CurrencyType.Soft: GameState.User.Soft.Spend(Price); break;
                case CurrencyType.Hard: GameState.User.Hard.Spend(Price); break;
                case CurrencyType.Energy: GameState.Fighter.Energy.Spend(Price); break;
            }
        }
        #endregion
    }
}

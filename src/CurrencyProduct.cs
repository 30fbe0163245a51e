namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A pack of currency (or a bundle) sold for real money through the store.
    /// </summary>
    public class CurrencyProduct : GameData
    {
        #region Constructors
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
        #endregion
    }
}

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A product as the store sells it: its store id and its price in millionths of the currency.
    /// </summary>
    public class IapInfo
    {
        #region Constructors
        public IapInfo(string productId, long microPrice, string currencyCode)
        {
            ProductId = productId;
            MicroPrice = microPrice;
            CurrencyCode = currencyCode;
        }
        #endregion

        #region Properties
        public string ProductId { get; private set; }
        /// <summary>For example 4990000 for 4.99.</summary>
        public long MicroPrice { get; private set; }
        public string CurrencyCode { get; private set; }
        #endregion
    }
}

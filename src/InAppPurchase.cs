/*
 * Pairs a store product with the Google Play purchase that paid for it. The constructor copies the
 * order id, purchase token, developer payload, original JSON and signature into properties that
 * are read-only outside the class.
 */
using Prime31;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A paid purchase of a product, with what the store gave to prove it.
    /// </summary>
    public class InAppPurchase
    {
        #region Constructors
        public InAppPurchase(CurrencyProduct product, GooglePurchase purchase)
        {
            Product = product;
            OrderId = purchase.orderId;
            PurchaseToken = purchase.purchaseToken;
            Payload = purchase.developerPayload;
            // The original JSON is the signed data, and Signature is the signature over it.
            Receipt = purchase.originalJson;
            Signature = purchase.signature;
        }
        #endregion

        #region Properties
        public CurrencyProduct Product { get; private set; }
        public string OrderId { get; private set; }
        public string PurchaseToken { get; private set; }
        public string Payload { get; private set; }
        public string Receipt { get; private set; }
        public string Signature { get; private set; }
        #endregion
    }
}

using System;
using Prime31;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// In-app purchases through Google Play billing: each purchase is answered once, with the
    /// purchase when it was paid and null when it was not.
    /// </summary>
    public class Billing
    {
        #region Constants
        private const string PublicKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
        #endregion

        #region Fields
        private Action m_InitCallback;
        private CurrencyProduct m_Product;
        private Action<InAppPurchase> m_PurchaseCallback;
        #endregion

        #region Constructors
        public Billing()
        {
            GoogleIABManager.billingSupportedEvent += this.OnInitialised;
            GoogleIABManager.purchaseSucceededEvent += this.OnPurchaseSucceeded;
            GoogleIABManager.purchaseFailedEvent += this.OnPurchaseFailed;
        }
        #endregion

        #region Methods
        public void Initialise(Action callback)
        {
            this.m_InitCallback = callback;
            GoogleIAB.init(PublicKey);
        }

        public void Purchase(CurrencyProduct product, Action<InAppPurchase> callback)
        {
            this.m_Product = product;
            this.m_PurchaseCallback = callback;
            GoogleIAB.purchaseProduct(product.Iap.ProductId, product.Id);
        }

        private void OnInitialised()
        {
            var callback = this.m_InitCallback;
            this.m_InitCallback = null;
            callback.AttemptInvoke();
        }

        private void OnPurchaseSucceeded(GooglePurchase purchase)
        {
            this.InvokePurchaseCallback(new InAppPurchase(this.m_Product, purchase));
        }

        private void OnPurchaseFailed(string error, int response)
        {
            Debug.Log("Purchase failed (" + response + "): " + error);
            this.InvokePurchaseCallback(null);
        }

        private void InvokePurchaseCallback(InAppPurchase purchase)
        {
            var callback = this.m_PurchaseCallback;
            this.m_PurchaseCallback = null;
            callback.AttemptInvoke(purchase);
        }
        #endregion
    }
}

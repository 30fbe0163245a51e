/*
 * Turns Google Play billing events into one-shot callbacks. The constructor subscribes to the
 * manager's events, and Initialise and Purchase store a callback before calling into the plugin.
 * The matching handler takes that callback, clears its field and then invokes it. A successful
 * purchase pairs the stored product with the plugin's purchase, while a failure is logged and
 * answered with null.
 */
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
        /// <summary>
        /// Only one purchase is held at a time: calling Purchase again before the first is answered
        /// replaces both the product and the callback.
        /// </summary>
        private CurrencyProduct m_Product;
        private Action<InAppPurchase> m_PurchaseCallback;
        #endregion

        #region Constructors
        public Billing()
        {
            GoogleIABManager.billingSupportedEvent += OnInitialised;
            GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
            GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
        }
        #endregion

        #region Methods
        public void Initialise(Action callback)
        {
            m_InitCallback = callback;
            GoogleIAB.init(PublicKey);
        }

        public void Purchase(CurrencyProduct product, Action<InAppPurchase> callback)
        {
            m_Product = product;
            m_PurchaseCallback = callback;
            GoogleIAB.purchaseProduct(product.Iap.ProductId, product.Id);
        }

        private void OnInitialised()
        {
            var callback = m_InitCallback;
            m_InitCallback = null;
            callback.AttemptInvoke();
        }

        private void OnPurchaseSucceeded(GooglePurchase purchase)
        {
            InvokePurchaseCallback(new InAppPurchase(m_Product, purchase));
        }

        private void OnPurchaseFailed(string error, int response)
        {
            Debug.Log("Purchase failed (" + response + "): " + error);
            InvokePurchaseCallback(null);
        }

        private void InvokePurchaseCallback(InAppPurchase purchase)
        {
            // The field is cleared before the call, so a Purchase started from inside the callback
            // keeps its new callback.
            var callback = m_PurchaseCallback;
            m_PurchaseCallback = null;
            callback.AttemptInvoke(purchase);
        }
        #endregion
    }
}

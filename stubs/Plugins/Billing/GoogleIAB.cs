// Plain stand-in of Prime31's Google Play in-app billing plugin: billing is supported, and every
// purchase is answered unpaid, except the ones a test's own call to SetTestPurchase has paid.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class GoogleIAB
    {
        /// <summary>The response code of a purchase that was not paid (the user cancelled).</summary>
        public const int Unpaid = 1;

        static readonly List<string> s_Paid = new List<string>();

        /// <summary>What the plugin was asked, in order.</summary>
        public static readonly List<string> Sent = new List<string>();

        public static void init(string publicKey)
        {
            StandIn.Record(Sent, "Billing", "init()");
            StandIn.Later(GoogleIABManager.RaiseBillingSupported);
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            StandIn.Record(Sent, "Billing", "purchaseProduct(" + sku + ")");
            var paid = s_Paid.Remove(sku);
            StandIn.Later(() =>
            {
                if (paid)
                {
                    var token = Guid.NewGuid().ToString("N");
                    GoogleIABManager.RaisePurchaseSucceeded(new GooglePurchase
                    {
                        orderId = "GPA.test-" + token.Substring(0, 8),
                        productId = sku,
                        developerPayload = developerPayload,
                        purchaseToken = token,
                        signature = string.Empty,
                        originalJson = "{\"productId\":\"" + sku + "\",\"purchaseToken\":\"" + token + "\"}"
                    });
                }
                else
                {
                    GoogleIABManager.RaisePurchaseFailed("Purchase not paid: " + sku, Unpaid);
                }
            });
        }

        /// <summary>Not of the SDK: a test's own call, the next purchase of that product is paid.</summary>
        public static void SetTestPurchase(string sku)
        {
            s_Paid.Add(sku);
        }
    }

    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;

        internal static void RaiseBillingSupported()
        {
            billingSupportedEvent?.Invoke();
        }

        internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
        {
            purchaseSucceededEvent?.Invoke(purchase);
        }

        internal static void RaisePurchaseFailed(string error, int response)
        {
            purchaseFailedEvent?.Invoke(error, response);
        }
    }

    public class GooglePurchase
    {
        public string orderId;
        public string productId;
        public string developerPayload;
        public string purchaseToken;
        public string signature;
        public string originalJson;
    }
}

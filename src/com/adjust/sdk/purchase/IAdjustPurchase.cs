/*
 * Declares purchase verification: Init takes a config, and iOS and Android each verify with their
 * own inputs.
 */
using System;

namespace com.adjust.sdk.purchase
{
    public interface IAdjustPurchase
    {
        void Init(ADJPConfig config);

        // Purchase verification functions.
        void VerifyPurchaseiOS(string receipt, string transactionId, string productId, string sceneName = "AdjustPurchase");

        /// <summary>
        /// Only the Android call reports through a callback; the iOS one returns nothing.
        /// </summary>
        void VerifyPurchaseAndroid(string itemSku, string itemToken, string developerPayload, Action<ADJPVerificationInfo> verificationInfoCallback);
    }
}

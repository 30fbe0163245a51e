using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk.purchase
{
    /// <summary>
    /// Plain stand-in of the Adjust Purchase SDK (here, not in stubs, as it answers with an
    /// ADJPVerificationInfo): the verifications it is asked are recorded (Sent) and printed, and,
    /// with no store server to ask, each is answered not verified.
    /// </summary>
    public static class AdjustPurchase
    {
        /// <summary>What the SDK was asked, in order.</summary>
        public static readonly List<string> Sent = new List<string>();

        public static void VerifyPurchaseAndroid(string itemSku, string itemToken, string developerPayload, Action<ADJPVerificationInfo> verificationInfoCallback, string sceneName = "AdjustPurchase")
        {
            var entry = "VerifyPurchaseAndroid(" + itemSku + ", " + itemToken + ", " + developerPayload + ")";
            lock (Sent)
            {
                Sent.Add(entry);
            }
            Debug.Log("[AdjustPurchase] " + entry);
            verificationInfoCallback(new ADJPVerificationInfo(ADJPVerificationState.ADJPVerificationStateNotVerified, 0, "No store server to verify with"));
        }
    }
}

// Plain stand-in of the Adjust SDK: the events it is sent are recorded (Adjust.Sent) and printed.
// (Its enums and interfaces, and the Adjust Purchase types that need them, are in src/com/adjust.)
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace com.adjust.sdk
{
    /// <summary>The SDK's object in the scene; the calls are static.</summary>
    public class Adjust : MonoBehaviour
    {
        /// <summary>What the SDK was sent, in order, e.g. "trackEvent(TOKEN)".</summary>
        public static readonly List<string> Sent = new List<string>();

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            var revenue = adjustEvent.Currency == null ? string.Empty : ", " + adjustEvent.Revenue.ToString(CultureInfo.InvariantCulture) + " " + adjustEvent.Currency;
            StandIn.Record(Sent, "Adjust", "trackEvent(" + adjustEvent.EventToken + revenue + ")");
        }
    }

    public class AdjustEvent
    {
        public AdjustEvent(string eventToken)
        {
            EventToken = eventToken;
        }

        internal string EventToken { get; private set; }
        internal double Revenue { get; private set; }
        internal string Currency { get; private set; }

        public void setRevenue(double amount, string currency)
        {
            Revenue = amount;
            Currency = currency;
        }
    }

    /// <summary>The start configuration of the SDK (named by IAdjust only).</summary>
    public class AdjustConfig
    {
    }
}

namespace com.adjust.sdk.purchase
{
    /// <summary>The configuration of Adjust Purchase (named by IAdjustPurchase only).</summary>
    public class ADJPConfig
    {
    }
}

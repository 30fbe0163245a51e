// Plain stand-in of the GameAnalytics SDK: the events it is sent are recorded (GameAnalytics.Sent)
// and printed.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Undefined = 0, Source = 1, Sink = 2
    }

    public enum GAProgressionStatus
    {
        Undefined = 0, Start = 1, Complete = 2, Fail = 3
    }

    public enum GAErrorSeverity
    {
        Undefined = 0, Debug = 1, Info = 2, Warning = 3, Error = 4, Critical = 5
    }

    /// <summary>The SDK's object in the scene; the events are static.</summary>
    public class GameAnalytics : MonoBehaviour
    {
        /// <summary>What the SDK was sent, in order, e.g. "Design(store:start)".</summary>
        public static readonly List<string> Sent = new List<string>();

        /// <summary>
        /// The real SDK validates each event and drops invalid ones; this stub checks nothing and
        /// records every call as given, with numbers and enum values written in the invariant
        /// culture.
        /// </summary>
        static void Send(string name, params object[] args)
        {
            StandIn.Record(Sent, "GameAnalytics", name + "(" + string.Join(", ", System.Array.ConvertAll(args, a => System.Convert.ToString(a, CultureInfo.InvariantCulture))) + ")");
        }

        public static void NewDesignEvent(string eventName)
        {
            Send("Design", eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Send("Design", eventName, eventValue);
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Send("Resource", flowType, currency, amount, itemType, itemId);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            Send("Progression", progressionStatus, progression01);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            Send("Progression", progressionStatus, progression01, score);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
            Send("Progression", progressionStatus, progression01, progression02);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
        {
            Send("Progression", progressionStatus, progression01, progression02, score);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
        {
            Send("Progression", progressionStatus, progression01, progression02, progression03);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
        {
            Send("Progression", progressionStatus, progression01, progression02, progression03, score);
        }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            Send("Business", currency, amount, itemType, itemId, cartType, receipt, signature);
        }

        public static void NewErrorEvent(GAErrorSeverity severity, string message)
        {
            Send("Error", severity, message);
        }
    }
}

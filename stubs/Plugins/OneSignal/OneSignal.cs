// Plain stand-in of the OneSignal push SDK: the player id is made once per run, and the tags it is
// sent are recorded (OneSignal.Sent) and printed.
using System;
using System.Collections.Generic;

public static class OneSignal
{
    public enum LOG_LEVEL
    {
        NONE, FATAL, ERROR, WARN, INFO, DEBUG, VERBOSE
    }

    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

    public delegate void IdsAvailable(string playerID, string pushToken);

    static readonly string s_PlayerId = Guid.NewGuid().ToString();

    /// <summary>What the SDK was sent, in order.</summary>
    public static readonly List<string> Sent = new List<string>();

    public static void SetLogLevel(LOG_LEVEL logLevel, LOG_LEVEL visualLevel)
    {
    }

    public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate, bool autoRegister)
    {
        StandIn.Record(Sent, "OneSignal", "Init(" + appId + ")");
    }

    /// <summary>Answers on the next frame with the player id and no push token.</summary>
    public static void GetIdsAvailable(IdsAvailable inIdsAvailableDelegate)
    {
        StandIn.Later(() => inIdsAvailableDelegate(s_PlayerId, null));
    }

    public static void SendTag(string tagName, string tagValue)
    {
        StandIn.Record(Sent, "OneSignal", "SendTag(" + tagName + ", " + tagValue + ")");
    }
}

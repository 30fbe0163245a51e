// Plain stand-in of the OneSignal push SDK: the player id is made once per run, and the tags it is
// sent are recorded (OneSignal.Sent) and printed. It keeps the received-notification handler that
// Init is given and delivers to it the notification the host sends: the setting MMAF_PUSH holds the
// notification's data as a JSON object (e.g. {"campaign":"welcome"}), delivered once after each Init
// as the notification that opened the app.
using System;
using System.Collections.Generic;
using System.Text.Json;

public static class OneSignal
{
    public enum LOG_LEVEL
    {
        NONE, FATAL, ERROR, WARN, INFO, DEBUG, VERBOSE
    }

    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

    public delegate void IdsAvailable(string playerID, string pushToken);

    /// <summary>Setting: the data of the notification delivered after Init, as a JSON object.</summary>
    public const string PushSetting = "MMAF_PUSH";

    static readonly string s_PlayerId = Guid.NewGuid().ToString();

    static NotificationReceived s_Received;

    /// <summary>What the SDK was sent, in order.</summary>
    public static readonly List<string> Sent = new List<string>();

    public static void SetLogLevel(LOG_LEVEL logLevel, LOG_LEVEL visualLevel)
    {
    }

    public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate, bool autoRegister)
    {
        StandIn.Record(Sent, "OneSignal", "Init(" + appId + ")");
        s_Received = inNotificationDelegate;
        var push = Environment.GetEnvironmentVariable(PushSetting);
        if (!string.IsNullOrWhiteSpace(push))
        {
            var data = new Dictionary<string, object>();
            foreach (var entry in JsonDocument.Parse(push).RootElement.EnumerateObject())
            {
                data[entry.Name] = entry.Value.ValueKind == JsonValueKind.String ? entry.Value.GetString() : entry.Value.GetRawText();
            }
            StandIn.Later(() =>
            {
                StandIn.Record(Sent, "OneSignal", "Received(" + push + ")");
                s_Received?.Invoke(string.Empty, data, false);
            });
        }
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

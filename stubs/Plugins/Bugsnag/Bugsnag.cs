// Plain stand-in of the Bugsnag crash reporter: while its object lives, the errors and exceptions
// logged are recorded (Bugsnag.Sent) and printed, as the SDK would report them.
using System.Collections.Generic;
using UnityEngine;

public class Bugsnag : MonoBehaviour
{
    /// <summary>What was reported, in order.</summary>
    public static readonly List<string> Sent = new List<string>();

    void Awake()
    {
        Application.logMessageReceived += OnLog;
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= OnLog;
    }

    static void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error || type == LogType.Assert)
        {
            StandIn.Record(Sent, "Bugsnag", type + ": " + condition);
        }
    }
}

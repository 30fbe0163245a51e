// Shared part of the plain SDK stand-ins (not of any SDK): the record of what a stand-in is sent,
// the local test identity that sign-in answers from, and the ad fill setting.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class StandIn
{
    /// <summary>Setting: "id,name;id,name;..." - the signed-in user, then their friends.</summary>
    public const string IdentitySetting = "MMAF_TEST_IDENTITY";

    /// <summary>Setting: "0" (or "none") means no ad is there to show.</summary>
    public const string AdFillSetting = "MMAF_AD_FILL";

    /// <summary>Adds an entry to a stand-in's record and prints it.</summary>
    public static void Record(List<string> record, string sdk, string entry)
    {
        lock (record)
        {
            record.Add(entry);
        }
        Debug.Log("[" + sdk + "] " + entry);
    }

    /// <summary>The local test identity (first entry) and its friends, or null when none is set.</summary>
    public static List<KeyValuePair<string, string>> Identity()
    {
        var value = Environment.GetEnvironmentVariable(IdentitySetting);
        if (string.IsNullOrWhiteSpace(value))
        {
            return null;
        }
        var users = new List<KeyValuePair<string, string>>();
        foreach (var entry in value.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            var parts = entry.Split(',', 2, StringSplitOptions.TrimEntries);
            users.Add(new KeyValuePair<string, string>(parts[0], parts.Length > 1 ? parts[1] : parts[0]));
        }
        return users;
    }

    public static bool HasAdFill()
    {
        var value = Environment.GetEnvironmentVariable(AdFillSetting);
        return value != "0" && !string.Equals(value, "none", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>Runs an SDK answer on the main thread at the next frame, as the native side does.</summary>
    public static void Later(Action action)
    {
        Engine.RunOnMainThread(action);
    }
}

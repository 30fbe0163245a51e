// Plain stand-in of the ironSource ads SDK: the receiver object and the events it raises.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IronSourceEvents : MonoBehaviour
{
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
    public static event Action onOfferwallOpenedEvent;
    public static event Action onOfferwallClosedEvent;
    public static event Action<bool> onOfferwallAvailableEvent;
    public static event Action<IronSourceError> onOfferwallShowFailedEvent;
    public static event Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;
    public static event Action<IronSourceError> onGetOfferwallCreditsFailedEvent;
    public static event Action onInterstitialAdClosedEvent;

    internal static void RaiseAvailability(bool available)
    {
        onRewardedVideoAvailabilityChangedEvent?.Invoke(available);
        onOfferwallAvailableEvent?.Invoke(available);
    }

    internal static void RaiseVideoFailed(IronSourceError error)
    {
        onRewardedVideoAdShowFailedEvent?.Invoke(error);
    }

    /// <summary>A video opens, pays its placement's reward (when it has one) and closes.</summary>
    internal static void RaiseVideoShown(IronSourcePlacement placement)
    {
        // Open, reward and close fire back to back in one call here, whereas the SDK delivers them
        // as separate callbacks from its native side.
        onRewardedVideoAdOpenedEvent?.Invoke();
        if (placement != null) onRewardedVideoAdRewardedEvent?.Invoke(placement);
        onRewardedVideoAdClosedEvent?.Invoke();
    }

    internal static void RaiseOfferwallFailed(IronSourceError error)
    {
        onOfferwallShowFailedEvent?.Invoke(error);
    }

    /// <summary>The wall opens, credits the device (when credits are given) and closes.</summary>
    internal static void RaiseOfferwallShown(Dictionary<string, object> credits)
    {
        onOfferwallOpenedEvent?.Invoke();
        if (credits != null) onOfferwallAdCreditedEvent?.Invoke(credits);
        onOfferwallClosedEvent?.Invoke();
    }

    internal static void RaiseInterstitialClosed()
    {
        onInterstitialAdClosedEvent?.Invoke();
    }
}

/// <summary>Plain stand-in of the ironSource SDK's configuration.</summary>
public class IronSourceConfig
{
    static readonly IronSourceConfig s_Instance = new IronSourceConfig();

    public static IronSourceConfig Instance
    {
        get { return s_Instance; }
    }

    internal bool ClientSideCallbacks { get; private set; }

    public void setClientSideCallbacks(bool status)
    {
        ClientSideCallbacks = status;
    }
}

/// <summary>Plain stand-in of an ironSource SDK error.</summary>
public class IronSourceError
{
    readonly int m_Code;
    readonly string m_Description;

    public IronSourceError(int errorCode, string errorDescription)
    {
        m_Code = errorCode;
        m_Description = errorDescription;
    }

    internal static IronSourceError NoFill()
    {
        return new IronSourceError(509, "Show Fail - No ads to show");
    }

    public int getCode()
    {
        return m_Code;
    }

    public string getDescription()
    {
        return m_Description;
    }
}

/// <summary>Plain stand-in of an ironSource SDK placement and the reward it pays.</summary>
public class IronSourcePlacement
{
    readonly string m_RewardName;
    readonly int m_RewardAmount;

    /// <summary>
    /// This stub drops placementName, so it has no getPlacementName, unlike the SDK's placement,
    /// which reports the name it was shown under.
    /// </summary>
    public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
    {
        m_RewardName = rewardName;
        m_RewardAmount = rewardAmount;
    }

    public string getRewardName()
    {
        return m_RewardName;
    }

    public int getRewardAmount()
    {
        return m_RewardAmount;
    }
}

// Plain stand-in of the ironSource ads SDK (IronSource.Agent): an ad "shows" at once and raises,
// on the next frame, the IronSourceEvents the game listens to. No ad is there to show when the
// setting MMAF_AD_FILL is "0". What a placement pays is the ad network's configuration, the
// setting MMAF_AD_REWARDS ("placement=amount,..."; the offer wall's placement is
// "DefaultOfferWall"); a placement it does not name pays nothing.
using System;
using System.Collections.Generic;
using System.Globalization;

public class IronSource
{
    /// <summary>Setting: "placement=amount,..." - what a shown ad of each placement pays.</summary>
    public const string RewardsSetting = "MMAF_AD_REWARDS";

    /// <summary>The placement of the offer wall, which the game shows without naming one.</summary>
    public const string OfferWallPlacement = "DefaultOfferWall";

    static readonly IronSource s_Agent = new IronSource();
    bool m_InterstitialReady;
    int m_TotalCredits;

    /// <summary>What the SDK was asked, in order.</summary>
    public static readonly List<string> Sent = new List<string>();

    public static IronSource Agent
    {
        get { return s_Agent; }
    }

    public void init(string appKey)
    {
        StandIn.Record(Sent, "IronSource", "init(" + appKey + ")");
        var fill = StandIn.HasAdFill();
        StandIn.Later(() => IronSourceEvents.RaiseAvailability(fill));
    }

    public void onApplicationPause(bool paused)
    {
        StandIn.Record(Sent, "IronSource", "onApplicationPause(" + paused + ")");
    }

    public bool isRewardedVideoAvailable()
    {
        return StandIn.HasAdFill();
    }

    /// <summary>
    /// The placement's reward is named after the part of its name behind the last '_'
    /// ("currency_soft" pays "Soft").
    /// </summary>
    public void showRewardedVideo(string placementName)
    {
        StandIn.Record(Sent, "IronSource", "showRewardedVideo(" + placementName + ")");
        if (!StandIn.HasAdFill())
        {
            StandIn.Later(() => IronSourceEvents.RaiseVideoFailed(IronSourceError.NoFill()));
            return;
        }
        var amount = RewardOf(placementName);
        var rewardName = CultureInfo.InvariantCulture.TextInfo.ToTitleCase(placementName.Substring(placementName.LastIndexOf('_') + 1));
        var placement = amount > 0 ? new IronSourcePlacement(placementName, rewardName, amount) : null;
        StandIn.Later(() => IronSourceEvents.RaiseVideoShown(placement));
    }

    /// <summary>Credits reach the device only with client-side callbacks on (IronSourceConfig).</summary>
    public void showOfferwall()
    {
        StandIn.Record(Sent, "IronSource", "showOfferwall()");
        if (!StandIn.HasAdFill())
        {
            StandIn.Later(() => IronSourceEvents.RaiseOfferwallFailed(IronSourceError.NoFill()));
            return;
        }
        var amount = RewardOf(OfferWallPlacement);
        m_TotalCredits += amount;
        var credits = new Dictionary<string, object>
        {
            { "credits", amount },
            { "totalCredits", m_TotalCredits },
            { "totalCreditsFlag", false }
        };
        StandIn.Later(() => IronSourceEvents.RaiseOfferwallShown(IronSourceConfig.Instance.ClientSideCallbacks && amount > 0 ? credits : null));
    }

    /// <summary>What the setting says the placement pays; 0 when it does not name it.</summary>
    static int RewardOf(string placementName)
    {
        foreach (var entry in (Environment.GetEnvironmentVariable(RewardsSetting) ?? string.Empty).Split(','))
        {
            var parts = entry.Split('=');
            int amount;
            if (parts.Length == 2 && parts[0].Trim() == placementName && int.TryParse(parts[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out amount))
            {
                return amount;
            }
        }
        return 0;
    }

    public void loadInterstitial()
    {
        m_InterstitialReady = StandIn.HasAdFill();
    }

    public bool isInterstitialReady()
    {
        return m_InterstitialReady;
    }

    public void showInterstitial()
    {
        StandIn.Record(Sent, "IronSource", "showInterstitial()");
        if (m_InterstitialReady)
        {
            m_InterstitialReady = false;
            StandIn.Later(IronSourceEvents.RaiseInterstitialClosed);
        }
    }
}

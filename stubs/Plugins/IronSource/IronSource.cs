// Plain stand-in of the ironSource ads SDK (IronSource.Agent): an ad "shows" at once and raises,
// on the next frame, the IronSourceEvents the game listens to. No ad is there to show when the
// setting MMAF_AD_FILL is "0".
using System.Collections.Generic;
using System.Globalization;

public class IronSource
{
    /// <summary>What one shown ad pays: the amount of a rewarded video's reward, the credits of an offer wall visit.</summary>
    public const int RewardAmount = 10;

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
        var rewardName = CultureInfo.InvariantCulture.TextInfo.ToTitleCase(placementName.Substring(placementName.LastIndexOf('_') + 1));
        var placement = new IronSourcePlacement(placementName, rewardName, RewardAmount);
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
        m_TotalCredits += RewardAmount;
        var credits = new Dictionary<string, object>
        {
            { "credits", RewardAmount },
            { "totalCredits", m_TotalCredits },
            { "totalCreditsFlag", false }
        };
        StandIn.Later(() => IronSourceEvents.RaiseOfferwallShown(IronSourceConfig.Instance.ClientSideCallbacks ? credits : null));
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

/*
 * Binds the VideoAds base to IronSource rewarded video. SDK open, close, availability, reward and
 * show-failed events are routed to base handlers, and each Placement value is mapped to the SDK
 * placement name passed to showRewardedVideo. Initialisation reports success at once, which marks
 * videos available.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class DeviceVideoAds : VideoAds
    {
        static readonly Dictionary<Placement, string> PlacementNames;

        public DeviceVideoAds()
        {
            IronSourceEvents.onRewardedVideoAdOpenedEvent += OnVideoOpened;
            IronSourceEvents.onRewardedVideoAdClosedEvent += OnVideoClosed;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += OnAvailabilityChanged;
            IronSourceEvents.onRewardedVideoAdRewardedEvent += OnDeviceVideoRewarded;
            // A show failure goes through the initialise-failure path, which logs the error and
            // marks videos unavailable.
            IronSourceEvents.onRewardedVideoAdShowFailedEvent += OnDeviceInitialiseFail;
        }

        static DeviceVideoAds()
        {
            // Every Placement needs an entry here, because ShowVideo uses the indexer, which
            // throws KeyNotFoundException for a missing key.
            PlacementNames = new Dictionary<Placement, string>
            {
                { Placement.CurrencySoft, "currency_soft" },
                { Placement.CurrencyEnergy, "currency_energy" }
            };
        }

        protected override void InitialiseVideos()
        {
            OnInitialiseSuccess();
        }

        protected override void ShowVideo(Placement placement)
        {
            var name = PlacementNames[placement];
            IronSource.Agent.showRewardedVideo(name);
        }

        public override bool HasVideoAvailable()
        {
            // Asks the SDK directly, apart from the Enabled flag the base keeps.
            return IronSource.Agent.isRewardedVideoAvailable();
        }

        // CALLBACKS ================================
        private void OnDeviceInitialiseFail(IronSourceError error)
        {
            OnInitialiseFail(string.Format("IronSource Videos failed with error {0}\n{1}", error.getCode(), error.getDescription()));
        }

        private void OnDeviceVideoRewarded(IronSourcePlacement placement)
        {
            // The SDK reward name is parsed into a RewardType and paired with the SDK amount.
            var type = placement.getRewardName().ParseEnum<RewardType>();
            var reward = new Reward(type, placement.getRewardAmount());
            OnVideoRewarded(reward);
        }
    }
}

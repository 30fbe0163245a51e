using System;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Currency given for watching a rewarded video: free currency, shown and granted
    /// through the reward dialog, or the doubling of a reward.
    /// </summary>
    public static class IncentiveManager
    {
        #region Properties
        /// <summary>Whether the player took free energy through the energy bar's popout.</summary>
        public static bool UsedEnergyPopout { get; set; }
        #endregion

        #region Methods
        /// <summary>Shows a video for free currency of the type; the reward dialog grants it, and the callback runs once it is closed (at once without a reward).</summary>
        public static void OnFreeCurrency(CurrencyType type, Action callback)
        {
            ShowVideo(type, reward =>
            {
                if (reward == null)
                {
                    callback.AttemptInvoke();
                    return;
                }

                var dialog = CanvasSingleton<Dialogger>.Instance.Reward();
                dialog.ToggleDoubleable(false);
                dialog.Closed += callback;
                dialog.Initialise(reward);
            });
        }

        /// <summary>Shows a video to double a reward of the type; the callback runs only once it was watched.</summary>
        public static void OnDoubleCurrency(CurrencyType type, Action<bool> callback)
        {
            ShowVideo(type, reward =>
            {
                if (reward != null)
                    callback.AttemptInvoke(true);
            });
        }

        private static void ShowVideo(CurrencyType type, VideoCallback callback)
        {
            var placement = type == CurrencyType.Energy ? VideoAds.Placement.CurrencyEnergy : VideoAds.Placement.CurrencySoft;
            var ads = DependantSingleton<VideoAds>.Instance;
            // With no video to show, the player is answered at once without a reward.
            if (!ads.HasVideoAvailable())
            {
                callback(null);
                return;
            }
            ads.Show(placement, reward =>
            {
                if (reward != null)
                    GameState.User.IncreaseVideosWatched();
                callback(reward);
            });
        }
        #endregion
    }
}

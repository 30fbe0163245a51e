/*
 * Declares the Adjust SDK calls an implementation must provide: starting from a config, tracking
 * events, toggling state and pause or resume hooks.
 */
using System;

namespace com.adjust.sdk
{
    public interface IAdjust
    {
        void start(AdjustConfig adjustConfig);
        void trackEvent(AdjustEvent adjustEvent);
        void setEnabled(bool enabled);
        void setOfflineMode(bool enabled);

        bool isEnabled();

        void onPause();
        void onResume();

        void setDeviceToken(string deviceToken);
        string getIdfa();

        void setReferrer(string referrer);

        /// <summary>
        /// The ad id arrives through the callback, unlike getIdfa, which returns directly.
        /// </summary>
        void getGoogleAdId(System.Action<string> onDeviceIdsRead);
    }
}

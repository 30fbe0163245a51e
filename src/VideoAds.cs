/*
 * Base for rewarded video ads that hands each shown video's result to a callback registered per
 * placement. Enabled follows availability reports and is set true on start-up success and false on
 * failure. Show registers the callback, remembers the placement, logs an analytics open and calls
 * PauseAll before the subclass shows the video. The close or reward event then resolves the
 * current placement's callback and logs completion or failure.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public abstract class VideoAds
    {
        public enum Placement
        {
            CurrencySoft,
            CurrencyEnergy
        }

        /// <summary>
        /// Holds the pending callback for each placement; m_CurrentPlacement names the one that the
        /// next close or reward will resolve.
        /// </summary>
        Dictionary<Placement, VideoCallback> m_Callbacks;
        bool m_Enabled;

        System.Action m_InitCallback;
        Placement m_CurrentPlacement;

        public VideoAds()
        {
            m_Callbacks = new Dictionary<Placement, VideoCallback>();
            m_Enabled = false;
        }

        public bool Enabled
        {
            get
            {
                return m_Enabled;
            }

            private set
            {
                m_Enabled = value;
            }
        }

        public void Initialise(System.Action callback)
        {
            // A call made while start-up is still pending is ignored, since InvokeInitCallback
            // clears the stored callback.
            if (m_InitCallback == null)
            {
                m_InitCallback = callback;
                InitialiseVideos();
            }
        }

        public void Show(Placement placement, VideoCallback callback)
        {
            // When disabled, the caller gets null at once and no video is shown.
            if (Enabled == false)
            {
                Debug.Log("Videos are disabled, invoking callback");
                callback(null);
                return;
            }

            // A second Show for a placement that is already waiting is ignored and its callback
            // never runs; a different placement is accepted and becomes the current one.
            if (m_Callbacks.ContainsKey(placement) == false)
            {
                m_Callbacks.Add(placement, callback);
                m_CurrentPlacement = placement;
                Singleton<MMAFAnalytics>.Instance.Incent("open", 0.0f);
                Audio.Instance.PauseAll(false);
                ShowVideo(placement);

                Debug.Log("Showing video for: " + placement + "\n");
            }
            else
            {
                Debug.Log("Video is already showing a callback");
            }
        }

        protected void InvokeInitCallback()
        {
            var callback = m_InitCallback;
            m_InitCallback = null;
            callback.AttemptInvoke();
        }

        protected void InvokeRewardCallback(Reward reward)
        {
            Audio.Instance.PauseAll(true);

            if (m_Callbacks.ContainsKey(m_CurrentPlacement))
            {
                Debug.Log("Invoking callback for: " + m_CurrentPlacement + "\n");

                var callback = m_Callbacks[m_CurrentPlacement];
                // The whole dictionary is replaced, so any callbacks for other placements are
                // dropped; clearing before invoking also lets the callback call Show again.
                m_Callbacks = new Dictionary<Placement, VideoCallback>();
                callback(reward);
                if (reward != null)
                {
                    Singleton<MMAFAnalytics>.Instance.Incent("complete", reward.GetInt());
                    Singleton<MMAFAnalytics>.Instance.AdjustVideoComplete();
                    MMAFAnalytics.OsVidWatched();
                }
                else
                {
                    Singleton<MMAFAnalytics>.Instance.Incent("fail", 0.0f);
                }
            }
        }

        protected abstract void InitialiseVideos();
        protected abstract void ShowVideo(Placement placement);

        public abstract bool HasVideoAvailable();

        protected void OnInitialiseSuccess()
        {
            OnAvailabilityChanged(true);
            InvokeInitCallback();
        }

        protected void OnInitialiseFail(string error)
        {
            if(string.IsNullOrEmpty(error) == false)
            {
                Debug.LogError(error);
            }

            OnAvailabilityChanged(false);
            InvokeInitCallback();
        }

        protected void OnAvailabilityChanged(bool availability)
        {
            Debug.Log("Video availability: " + availability + "\n");
            // Show checks this flag, so an SDK availability change can enable or disable showing
            // at any time.
            m_Enabled = availability;
        }

        protected void OnVideoOpened()
        {
            Debug.Log("Opened video ad. Current placement is: " + m_CurrentPlacement + "\n");
        }

        /// <summary>
        /// Whichever of close and reward arrives first resolves the callback: if close comes first,
        /// the caller gets null, and the later event finds no entry and only calls PauseAll.
        /// </summary>
        protected void OnVideoClosed()
        {
            Debug.Log("Closed video ad. Current placement is: " + m_CurrentPlacement + "\n");
            InvokeRewardCallback(null);
        }

        protected void OnVideoRewarded(Reward reward)
        {
            Debug.Log(string.Format(
                "Video rewarded: \nType: {0}\nAmount: {1}",
                 reward.Type,
                 reward.GetInt()));
            InvokeRewardCallback(reward);
        }
    }
}

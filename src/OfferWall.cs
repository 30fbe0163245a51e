/*
 * Base for an offer wall that reports its result through a single pending callback. Initialise
 * runs the subclass start-up, and success or failure sets Enabled and fires the stored start-up
 * callback. Show stores the reward callback, zeroes the credit total and opens the wall. Subclass
 * events then add credits and resolve the callback on close or failure, with analytics and
 * PauseAll calls around it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public abstract class OfferWall
    {
        OfferWallCallback m_RewardCallback;
        bool m_Enabled;

        System.Action m_InitCallback;

        int m_CreditsAwarded;

        public OfferWall()
        {
            m_RewardCallback = null;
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
            // A call made while a start-up is still pending is ignored, since the stored callback
            // is cleared only once initialisation reports back.
            if (m_InitCallback == null)
            {
                m_InitCallback = callback;
                InitialiseOfferWall();
            }
        }

        public void Show(OfferWallCallback callback)
        {
            // When disabled, the callback gets null at once; when a wall is already showing, the
            // new callback is dropped and never invoked.
            if (Enabled == false)
            {
                callback(null);
                return;
            }

            if (m_RewardCallback == null)
            {
                m_RewardCallback = callback;
                m_CreditsAwarded = 0;

                Audio.Instance.PauseAll(false);

                ShowOfferWall();
            }
        }

        protected void InvokeInitCallback()
        {
            var callback = m_InitCallback;
            m_InitCallback = null;
            callback.AttemptInvoke();
        }

        protected void InvokeCallback(Reward reward)
        {
            Audio.Instance.PauseAll(true);

            if (m_RewardCallback != null)
            {
                // The field is cleared before invoking, so the callback may call Show again
                // without being ignored.
                var callback = m_RewardCallback;
                m_RewardCallback = null;
                callback(reward);
                if (reward != null)
                {
                    Singleton<MMAFAnalytics>.Instance.Offers("complete", reward.GetInt());
                    Singleton<MMAFAnalytics>.Instance.AdjustVideoComplete();
                    MMAFAnalytics.OsVidWatched();
                }
                else
                {
                    Singleton<MMAFAnalytics>.Instance.Offers("fail", 0.0f);
                }
            }
        }

        protected abstract void InitialiseOfferWall();
        protected abstract void ShowOfferWall();

        protected void OnInitialiseSuccess()
        {
            m_Enabled = true;
            InvokeInitCallback();
        }

        protected void OnInitialiseFail(string error)
        {
            m_Enabled = false;
            InvokeInitCallback();
        }

        protected void OnWallFailed(IronSourceError error)
        {
            InvokeCallback(null);
        }

        protected void OnWallClosed()
        {
            if (m_CreditsAwarded > 0)
            {
                // Credits from every credited event since Show are summed, so events of 5 and 10
                // give a hard-currency reward of 15; with none, the callback gets null.
                InvokeCallback(RewardFactory.Hard(m_CreditsAwarded));
            }
            else
            {
                InvokeCallback(null);
            }
        }

        protected void OnCreditsFailed(IronSourceError error)
        {
            InvokeCallback(null);
        }

        protected void OnCredited(Dictionary<string, object> credits)
        {
            // The value under "credits" must be a boxed int for this cast to succeed, and a
            // missing key throws KeyNotFoundException.
            m_CreditsAwarded += (int)credits["credits"];
        }
    }
}

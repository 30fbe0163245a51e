/*
 * Turns push notification data into queued campaign ids and a redirect target. Handle queues
 * campaign ids and records a redirect only when the app was not active. GetCampaigns then asks the
 * server about each queued id, and DeserialiseData applies that id's redirect, rewards and shop
 * campaigns before moving it to the handled list. Redirect, RedirectLocation and CampaignPending
 * stay set until ResetRedirect or ResetCampaign clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanbeTia.Unity.Json;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public static class PushHandler
    {
        public const string RedirectKey = "redirect";
        public const string CampaignKey = "campaign";
        public const string RewardKey = "reward";
        public const string ShopKey = "shop";

        public static bool AllowLogs = false;
        /// <summary>
        /// Ids already processed. SetCampaign refuses them, so a repeated push does not apply the
        /// same campaign again.
        /// </summary>
        private static List<string> m_HandledCampaignIds = new List<string>();
        private static List<string> m_CampaignIds = new List<string>();
        /// <summary>
        /// Whether the last message arrived while the app was active. DeserialiseData reads it
        /// later to decide whether to skip redirects.
        /// </summary>
        private static bool m_IsActive = false;

        public static int CampaignCount
        {
            get { return m_CampaignIds.Count; }
        }

        public static bool CampaignPending { get; private set; }

        public static string RedirectLocation { get; private set; }

        public static bool Redirect { get; private set; }

        private static void Log(string text)
        {
            if (AllowLogs)
            {
                Debug.Log(text);
            }
        }

        public static void Handle(Dictionary<string, object> data, bool isActive)
        {
            Log("Handling Server Message");
            m_IsActive = isActive;
            foreach (var key in data.Keys)
            {
                if (key == RedirectKey && !isActive)
                {
                    Singleton<MMAFAnalytics>.Instance.Notification(RedirectKey);
                    SetRedirect(data[RedirectKey].ToString());
                }

                else if(key == CampaignKey)
                {
                    SetCampaign(data[CampaignKey].ToString());
                }
            }

            // In the foreground, campaigns are fetched at once with no-op callbacks. Otherwise
            // they stay queued for a later GetCampaigns call.
            if(m_IsActive && CampaignPending)
            {
                Log("Getting campaigns while in game");
                GetCampaigns(()=>{}, ()=>{});
            }
        }

        public static void SetCampaign(string id)
        {
            // An id that is pending or already handled is skipped, so a campaign is never queued
            // twice.
            if (!m_CampaignIds.Contains(id) && !m_HandledCampaignIds.Contains(id))
            {
                Singleton<MMAFAnalytics>.Instance.Notification(id);
                Log("Adding campaign : " + id);
                CampaignPending = true;
                m_CampaignIds.Add(id);
                return;
            }

            Log("Campaign already Exists");
        }

        /// <summary>
        /// Sends one request per queued id, and callback runs once per response, on success or
        /// failure, so with three ids it runs three times. The third handler removes all campaign
        /// calls and clears CampaignPending before hardFail runs.
        /// </summary>
        public static void GetCampaigns(Action callback, Action hardFail)
        {
            for (var i = 0; i < m_CampaignIds.Count; i++)
            {
                // id is declared inside the loop, so each lambda keeps its own id.
                var id = m_CampaignIds[i];
                Kimura.Instance.GetServerCampaign(id, data =>
                {
                    DeserialiseData(data, id);
                    callback.AttemptInvoke();
                }, () =>
                {
                    Log("Failed on server");
                    callback.AttemptInvoke();
                }, () =>
                {
                    Log("Super Fail On Campaign");
                    CanvasSingleton<Server>.Instance.RemoveAllNuggets(CallType.Campaign, false);
                    ResetCampaign();
                    hardFail.AttemptInvoke();
                });
            }
        }

        private static void DeserialiseData(JsonObject data, string id)
        {
            if (!m_IsActive && data.Contains(RedirectKey))
            {
                Log("Found a Redirect");
                SetRedirect(data[RedirectKey].String);
            }
            
            if (data.Contains(RewardKey))
            {
                Log("Found a Reward");
                var rewards = data[RewardKey];
                Kimura.Instance.HandleRewardServerMessage(rewards);
            }

            if (data.Contains(ShopKey))
            {
                Log("Found a Shop Modifier");
                var shop = data[ShopKey];
                var campaigns = new List<StockCampaign>();
                
                shop.Try("discount",
                    obj => obj.ToList<DiscountCampaign>().ForEach(c => campaigns.Add(c)));

                shop.Try("active",
                    obj => obj.ToList<AvailableCampaign>().ForEach(c => campaigns.Add(c)));

                Data.Instance.Stock.AddCampaigns(campaigns);
            }

            HandledCampaign(id);
        }

        private static void HandledCampaign(string id)
        {
            // Only an id that was pending is recorded as handled. CampaignPending is not changed
            // here.
            if (m_CampaignIds.Contains(id))
            {
                m_HandledCampaignIds.Add(id);
            }
            m_CampaignIds.Remove(id);

        }

        public static void ResetCampaign()
        {
            CampaignPending = false;
        }

        public static void SetRedirect(string location)
        {
            Log("Setting Redirect");
            Redirect = true;
            RedirectLocation = location;
        }

        public static void ResetRedirect()
        {
            Redirect = false;
            RedirectLocation = string.Empty;
        }

    }
}

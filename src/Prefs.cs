/*
 * Stores settings and shop campaigns in PlayerPrefs. Booleans are stored as the ints 1 or 0 and
 * saved at once, and campaigns are split by subtype into two JSON strings that GetDiscounts joins
 * back into one list. LoadFromPrefs applies the stored audio and notification choices.
 */
using System.Collections.Generic;
using LanbeTia.Unity.Json;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public static class Prefs
    {
        public static bool AllowNotify = true;
        private const string AllowNotification = "notify";
        private const string CacheMusicOption = "music";
        private const string CacheSfxOption = "sfx";
        
        public static void SetMusicState(bool state)
        {
            SetPlayerPref(CacheMusicOption, state);
        }

        public static void SetSfxState(bool state)
        {
            SetPlayerPref(CacheSfxOption, state);
        }

        public static void SetNotifyState(bool state)
        {
            AllowNotify = state;
            SetPlayerPref(AllowNotification, state);
        }

        public static void SetCampaigns(List<StockCampaign> campaigns)
        {
            // Each key holds campaigns of only one subtype, so a campaign of neither subtype is
            // not stored.
            PlayerPrefs.SetString("availables", SerialiseTo<AvailableCampaign>(campaigns));
            PlayerPrefs.SetString("discounts", SerialiseTo<DiscountCampaign>(campaigns));
            PlayerPrefs.Save();
        }

        public static List<StockCampaign> GetDiscounts()
        {
            var campaigns = new List<StockCampaign>();
            // Available campaigns are added before discounts. A missing key falls back to {}.
            Deserialise<AvailableCampaign>(campaigns, "availables");
            Deserialise<DiscountCampaign>(campaigns, "discounts");
            return campaigns;
        }

        public static void LoadFromPrefs()
        {
            // Music and sfx store Audio's mute flag, which reads as false (sound on) when never
            // stored, while notifications default to on.
            PrefabSingleton<Audio>.Instance.ToggleMusic(GetPlayerPref(CacheMusicOption));
            PrefabSingleton<Audio>.Instance.ToggleSfx(GetPlayerPref(CacheSfxOption));
            AllowNotify = GetPlayerPref(AllowNotification, true);
        }

        private static string SerialiseTo<T>(List<StockCampaign> campaigns) where T : StockCampaign
        {
            // Each campaign is mapped to its T form or to null, and the nulls are removed, so only
            // instances of T are serialised.
            var toSerialise = campaigns.Extract(c => c as T);
            toSerialise.RemoveAll(c => c == null);
            return toSerialise.ToJson().ToString();
        }

        private static void Deserialise<T>(List<StockCampaign> campaigns, string key) where T : StockCampaign, new()
        {
            var jsonData = PlayerPrefs.GetString(key, "{}").ParseJson();
            jsonData.ToList<T>().ForEach(c => campaigns.Add(c));
        }

        private static bool GetPlayerPref(string key, bool defaultValue = false)
        {
            // Any stored value other than 1 reads as false. The default applies only when the key
            // is absent.
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
        }

        private static void SetPlayerPref(string key, bool state)
        {
            PlayerPrefs.SetInt(key, state ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}

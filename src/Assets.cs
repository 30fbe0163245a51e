using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Loads the game's assets by bundle and asset path. The assets are read from the resources,
    /// at the asset's path without its extension, one frame after the request, on the host's
    /// coroutines, so a host can cancel what it asked for.
    /// </summary>
    public static class Assets
    {
        #region Fields
        private static readonly Dictionary<MonoBehaviour, List<Coroutine>> s_Loads = new Dictionary<MonoBehaviour, List<Coroutine>>();
        #endregion

        #region Properties
        public static LanguageType Language { get; private set; }
        #endregion

        #region Methods
        /// <summary>Sets up the database of the language's assets.</summary>
        public static void InitialiseDatabase(LanguageType language, Action callback)
        {
            Language = language;
            callback.AttemptInvoke();
        }

        /// <summary>
        /// Loads the asset of the bundle and hands it, or null, to the callback. Whether the bundle
        /// is let go once the asset is read changes nothing here: the assets come from the
        /// resources, not from bundles.
        /// </summary>
        public static void LoadAsset<T>(MonoBehaviour host, string bundle, string asset, Action<T> callback, bool unloadBundle = false) where T : UnityEngine.Object
        {
            List<Coroutine> loads;
            if (!s_Loads.TryGetValue(host, out loads))
            {
                s_Loads[host] = loads = new List<Coroutine>();
            }
            Coroutine load = null;
            load = host.StartCoroutine(Load(asset, (T result) =>
            {
                loads.Remove(load);
                callback.AttemptInvoke(result);
            }));
        }

        /// <summary>Cancels the loads the host asked for.</summary>
        public static void StopLoadingByHost(MonoBehaviour host)
        {
            List<Coroutine> loads;
            if (s_Loads.TryGetValue(host, out loads))
            {
                loads.ForEach(load => { if (load != null && host != null) { host.StopCoroutine(load); } });
                s_Loads.Remove(host);
            }
        }

        /// <summary>Cancels every load and frees the loaded assets.</summary>
        public static void UnloadAll(MonoBehaviour host, Action callback)
        {
            new List<MonoBehaviour>(s_Loads.Keys).ForEach(StopLoadingByHost);
            Resources.UnloadUnusedAssets();
            callback.AttemptInvoke();
        }

        private static IEnumerator Load<T>(string asset, Action<T> callback) where T : UnityEngine.Object
        {
            yield return null;
            int extension = asset.LastIndexOf('.');
            callback(Resources.Load<T>(extension > asset.LastIndexOf('/') ? asset.Substring(0, extension) : asset));
        }
        #endregion
    }
}

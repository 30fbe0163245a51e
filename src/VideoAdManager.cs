/*
 * CreateInstance installs a DeviceVideoAds as the VideoAds instance held by the DependantSingleton
 * base.
 */
using LanbeTia.Unity;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class VideoAdManager : DependantSingleton<VideoAds>
    {
        public static void CreateInstance()
        {
            SetInstance<DeviceVideoAds>();
        }
    }
}

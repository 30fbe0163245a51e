/*
 * CreateInstance installs a DeviceOfferWall as the OfferWall instance held by the
 * DependantSingleton base.
 */
using LanbeTia.Unity;
using LanbeTia.Unity.Mmaf;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class OfferWallManager : DependantSingleton<OfferWall>
    {
        public static void CreateInstance()
        {
            SetInstance<DeviceOfferWall>();
        }
    }
}

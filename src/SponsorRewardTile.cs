using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A tile of a sponsor's reward; the game names it only as the argument of a loaded handler.
    /// </summary>
    public class SponsorRewardTile : MonoBehaviour
    {
    }
}

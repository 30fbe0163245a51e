using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A tile of a training node; the game names it only as the argument of a loaded handler.
    /// </summary>
    public class TrainingNodeTile : MonoBehaviour
    {
    }
}

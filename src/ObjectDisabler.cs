using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Disables scene objects in front of the scene camera; built disabled with it.
    /// </summary>
    public class ObjectDisabler : MonoBehaviour
    {
    }
}

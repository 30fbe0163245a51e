using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 The scene camera's behaviour inside the cage; built disabled with the scene camera.
    /// </summary>
    public class CageCam : MonoBehaviour
    {
    }
}

using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Keeps its object alive when another scene is loaded.
    /// </summary>
    public class PersistentObject : MonoBehaviour
    {
        #region Methods
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
        #endregion
    }
}

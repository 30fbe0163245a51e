using UnityEngine;

namespace LanbeTia.Unity
{
    /// <summary>
    /// A component with one shared instance: the one in the scene, or a new object made on first
    /// use under the <see cref="SingletonParent"/>.
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        #region Fields
        private static T s_Instance;
        #endregion

        #region Properties
        public static T Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType<T>();
                }
                if (s_Instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    go.transform.SetParent(SingletonParent.GetParent(), false);
                    s_Instance = go.GetComponent<T>() ?? go.AddComponent<T>();
                }
                return s_Instance;
            }
        }

        public static bool IsAlive { get { return s_Instance != null; } }
        #endregion
    }
}

using UnityEngine;

namespace LanbeTia.Unity
{
    /// <summary>
    /// A component with one shared instance, built on first use from the prefab named after its
    /// type in the resources (a plain object when there is none), under the
    /// <see cref="SingletonParent"/>.
    /// </summary>
    public abstract class PrefabSingleton<T> : MonoBehaviour where T : PrefabSingleton<T>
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
                    s_Instance = Create();
                    s_Instance.OnCreated();
                }
                return s_Instance;
            }
        }

        public static bool IsAlive { get { return s_Instance != null; } }
        #endregion

        #region Methods
        /// <summary>Makes sure the instance exists.</summary>
        public virtual void Initialise()
        {
        }

        /// <summary>Runs once the instance has been built.</summary>
        protected virtual void OnCreated()
        {
        }

        private static T Create()
        {
            GameObject prefab = Resources.Load<GameObject>(typeof(T).Name);
            GameObject go;
            if (prefab != null)
            {
                go = Object.Instantiate(prefab, SingletonParent.GetParent(), false);
                go.name = prefab.name;
            }
            else
            {
                go = new GameObject(typeof(T).Name);
                go.transform.SetParent(SingletonParent.GetParent(), false);
            }
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }
        #endregion
    }
}

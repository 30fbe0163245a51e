using UnityEngine;

namespace LanbeTia.Unity
{
    /// <summary>
    /// The object that holds the singletons: it lives across scenes.
    /// </summary>
    public static class SingletonParent
    {
        #region Fields
        private static GameObject s_Parent;
        #endregion

        #region Methods
        public static Transform GetParent()
        {
            if (s_Parent == null)
            {
                s_Parent = new GameObject("Singletons");
                Object.DontDestroyOnLoad(s_Parent);
            }
            return s_Parent.transform;
        }
        #endregion
    }
}

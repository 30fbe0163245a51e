namespace LanbeTia.Unity
{
    /// <summary>
    /// A plain object with one shared instance, made on first use; <see cref="Construct"/> runs
    /// once after it is made.
    /// </summary>
    public abstract class Singleton<T> where T : Singleton<T>, new()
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
                    s_Instance = new T();
                    s_Instance.Construct();
                }
                return s_Instance;
            }
        }

        public static bool IsAlive { get { return s_Instance != null; } }
        #endregion

        #region Methods
        /// <summary>Sets up the instance once it is made.</summary>
        protected virtual void Construct()
        {
        }
        #endregion
    }
}

namespace LanbeTia.Unity
{
    /// <summary>
    /// One shared instance of an abstract service, whose implementation a manager chooses with
    /// <see cref="SetInstance{TImpl}"/>.
    /// </summary>
    public abstract class DependantSingleton<T> where T : class
    {
        #region Properties
        public static T Instance { get; private set; }

        public static bool IsAlive { get { return Instance != null; } }
        #endregion

        #region Methods
        /// <summary>Makes a new instance of the implementation the shared one.</summary>
        protected static void SetInstance<TImpl>() where TImpl : T, new()
        {
            Instance = new TImpl();
        }
        #endregion
    }
}

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Full-screen ads through ironSource: one is kept loaded, and the next one loads when a shown
    /// one closes.
    /// </summary>
    public class InterstitialAdManager : Singleton<InterstitialAdManager>
    {
        #region Methods
        public void Initialise()
        {
            IronSourceEvents.onInterstitialAdClosedEvent += IronSource.Agent.loadInterstitial;
            IronSource.Agent.loadInterstitial();
        }

        /// <summary>Shows the loaded ad; does nothing when none is ready.</summary>
        public void ShowInterstitial()
        {
            if (IronSource.Agent.isInterstitialReady())
            {
                IronSource.Agent.showInterstitial();
            }
        }
        #endregion
    }
}

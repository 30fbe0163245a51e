/*
 * Starts the Helpshift support SDK: Install hands the fixed API key, domain and app id to the SDK
 * instance, and nothing is set up until it is called.
 */
using Helpshift;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Sets up the Helpshift support SDK.
    /// </summary>
    public class HelpshiftHandler : Singleton<HelpshiftHandler>
    {
        #region Constants
        private const string ApiKey = "YOUR_HELPSHIFT_API_KEY";
        private const string Domain = "studio.helpshift.example";
        private const string AppId = "YOUR_HELPSHIFT_APP_ID";
        #endregion

        #region Methods
        public void Install()
        {
            HelpshiftSdk.getInstance().install(ApiKey, Domain, AppId);
        }
        #endregion
    }
}

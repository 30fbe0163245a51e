// Plain stand-in of the Helpshift support SDK: what it is asked is recorded (HelpshiftSdk.Sent)
// and printed.
using System.Collections.Generic;

namespace Helpshift
{
    public class HelpshiftSdk
    {
        static readonly HelpshiftSdk s_Instance = new HelpshiftSdk();

        /// <summary>What the SDK was asked, in order.</summary>
        public static readonly List<string> Sent = new List<string>();

        public static HelpshiftSdk getInstance()
        {
            return s_Instance;
        }

        public void install(string apiKey, string domainName, string appId)
        {
            StandIn.Record(Sent, "Helpshift", "install(" + domainName + ", " + appId + ")");
        }

        public void showConversation()
        {
            StandIn.Record(Sent, "Helpshift", "showConversation()");
        }

        public void showAlertToRateAppWithURL(string url)
        {
            StandIn.Record(Sent, "Helpshift", "showAlertToRateAppWithURL(" + url + ")");
        }
    }
}

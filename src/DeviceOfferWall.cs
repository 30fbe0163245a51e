/*
 * Binds the OfferWall base to the IronSource SDK. The constructor makes sure the SDK's event
 * receiver object exists, turns on client-side callbacks and subscribes the SDK's offer-wall
 * events to handlers. Initialisation succeeds at once, and Show opens the SDK offer wall. Credited
 * events add to the base's running credit total, and the close, show-failed and credits-failed
 * events resolve the pending reward callback.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace LanbeTia.Unity.Mmaf
{
    public class DeviceOfferWall : OfferWall
    {
        public DeviceOfferWall()
        {
            // Ensures the IronSourceEvents receiver GameObject exists before its static events are
            // subscribed.
            IronSourceEventsReceiver.Create();

            IronSourceConfig.Instance.setClientSideCallbacks(true);

            IronSourceEvents.onOfferwallClosedEvent += OnWallClosed;
            IronSourceEvents.onOfferwallOpenedEvent += OnWallOpened;
            IronSourceEvents.onOfferwallShowFailedEvent += OnWallFailed;
            IronSourceEvents.onOfferwallAdCreditedEvent += OnCredited;
            IronSourceEvents.onGetOfferwallCreditsFailedEvent += OnCreditsFailed;
            IronSourceEvents.onOfferwallAvailableEvent += OnWallAvailable;
        }

        protected override void InitialiseOfferWall()
        {
            // IronSource offer wall no need
            OnInitialiseSuccess();
        }

        protected override void ShowOfferWall()
        {
            IronSource.Agent.showOfferwall();
        }

        private void OnDeviceInitialiseFail(IronSourceError error)
        {
            OnInitialiseFail(ExtractErrorString(error));
        }

        private void OnDeviceWallFailed(IronSourceError error)
        {
            OnWallFailed(error);
        }

        private void OnWallOpened()
        {
            // Reports an "open" offers event with value 0; the base reports completion or failure
            // later, when the wall resolves.
            Singleton<MMAFAnalytics>.Instance.Offers("open", 0);
            Debug.Log("OfferWall Opened!\n");
        }

        private void OnWallAvailable(bool canShowOfferWall)
        {

        }

        private void OnDeviceCreditsFailed(IronSourceError error)
        {
            OnCreditsFailed(error);
        }

        private void OnDeviceCredited(Dictionary<string, object> credits)
        {
            // Logs one line per credit entry, with the key and colon padded to 15 characters, the
            // value's runtime type name and the value, then hands the dictionary to the base
            // total.
            Debug.Log("IronSource Credited: \n" + credits.Keys.ToList().Stringify(k =>
            {
                var value = credits[k];
                var type = value.GetType().Name;
                var key = (k + ": ").PadRight(15, ' ');
                return string.Format("{0} ({1}) {2}", key, type, value);
            }, "\n"));
            OnCredited(credits);
        }

        static string ExtractErrorString(IronSourceError error)
        {
            return string.Format("IronSource Offer Wall failed with error {0}\n{1}", error.getCode(), error.getDescription());
        }
    }
}

/*
 * A top bar for the user side that adds a currency bar. Refresh, tutorial mode and button toggling
 * reach the currency bar after TopBar's own handling. Pressing the currency bar opens the currency
 * dialog in user mode for hard currency.
 */
namespace LanbeTia.Unity.Mmaf {
    public class UserTopBar : TopBar {

        private CurrencyBar m_Currency;

        protected override void Awake() {
            base.Awake();
            m_Currency = GetComponentInChildren<CurrencyBar>();
            // The currency bar must exist among the children, because Awake subscribes to it
            // without a null check.
            m_Currency.Pressed += OnCurrencyPressed;
        }

        public override void UpdateFields() {
            base.UpdateFields();
            m_Currency.UpdateFields();
        }

        public override void EnableTutorialMode() {
            base.EnableTutorialMode();
            m_Currency.EnableTutorialMode();
        }

        public override void ToggleButtons(bool state) {
            base.ToggleButtons(state);
            m_Currency.ToggleInteractable(state);
        }

        public override void ShowCurrencyDialog(CurrencyType type) {
            var dlg = CanvasSingleton<Dialogger>.Instance.Currency();
            // The type argument is not passed on; the dialog is always set up in user mode. On
            // closing it raises ClosingCurrency, then UpdateFields redraws the balances.
            dlg.InitialiseAsUser();
            dlg.Logout += () => OnSideMenuPressed(SideMenuBtn.Logout);
            dlg.Closing += OnClosingCurrency;
            dlg.Closing += UpdateFields;
        }

        private void OnCurrencyPressed() {
            ShowCurrencyDialog(CurrencyType.Hard);
        }
    }
}

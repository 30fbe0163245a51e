/*
 * Adds an energy bar to the user top bar. Refresh, tutorial mode, button toggling and the popout
 * flag reach the energy bar after the base class has done its own part. Pressing the energy bar
 * opens the currency dialog in fighter mode for energy.
 */
using UnityEngine;

namespace LanbeTia.Unity.Mmaf {
    public class StandardTopBar : UserTopBar {

        private EnergyBar m_Energy;
        #region Unity
        protected override void Awake() {
            base.Awake();
            m_Energy = GetComponentInChildren<EnergyBar>();
            // The energy bar must exist among the children, since Awake uses it without a null
            // check.
            m_Energy.Pressed += OnEnergyPressed;
        }
        #endregion

        #region Methods/Public
        public override void UpdateFields() {
            base.UpdateFields();
            m_Energy.UpdateFields();
        }

        public override void EnableTutorialMode() {
            base.EnableTutorialMode();
            m_Energy.EnableTutorialMode();
        }

        public override void ToggleButtons(bool state) {
            base.ToggleButtons(state);
            m_Energy.ToggleInteractable(state);
        }

        public override void ShowCurrencyDialog(CurrencyType type) {
            // Unlike UserTopBar, the dialog is set up for a fighter with the requested type.
            // Logout is routed through the SideMenu event, and on closing the dialog raises
            // ClosingCurrency before UpdateFields refreshes every bar.
            var dlg = CanvasSingleton<Dialogger>.Instance.Currency();
            dlg.InitialiseAsFighter(type);
            dlg.Logout += () => OnSideMenuPressed(SideMenuBtn.Logout);
            dlg.Closing += OnClosingCurrency;
            dlg.Closing += UpdateFields;
        }
        
        public override void ToggleEnergyPopout(bool state) {
            base.ToggleEnergyPopout(state);
            m_Energy.TogglePopout(state);
        }

        public override void SetAsUser() {
            base.SetAsUser();
            // In user mode the energy bar is hidden, but it is still refreshed by UpdateFields.
            m_Energy.SetActive(false);
        }
        #endregion
        #region Methods/Private
        private void OnEnergyPressed() {
            ShowCurrencyDialog(CurrencyType.Energy);
        }
        #endregion
    }
}

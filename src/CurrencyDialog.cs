using System;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog offering currency: for the fighter (opened on the pressed currency) or for
    /// the user (hard currency); its logout button asks the screen to log the user out.
    /// </summary>
    public class CurrencyDialog : Dialog
    {
        #region Events
        public event Action Logout = () => { };
        #endregion

        #region Methods
        public void InitialiseAsFighter(CurrencyType type)
        {
            SetTitle("currency-" + type.ToString().ToLower());
        }

        public void InitialiseAsUser()
        {
            SetTitle("currency-user");
        }

        public void OnBtnLogout(Interaction eventData)
        {
            eventData.Button.ToggleInteractable(false);
            Logout();
            Close();
        }
        #endregion
    }
}

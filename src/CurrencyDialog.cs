/*
 * Sells currency packs for real money. Awake wires each product tile to the static Purchase, which
 * blocks input while billing runs and hands a paid purchase to OnPurchased, which logs it and
 * shows the reward. One of the Initialise methods must run to title and fill the list; only the
 * user one shows the logout button. Closing reports whether anything was bought.
 */
using System;
using UnityEngine;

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

        #region Fields
        private CurrencyTilePanel m_Products;
        private GameObject m_BtnLogout;
        /// <summary>
        /// Set once a paid purchase arrives; read only when the dialog closes.
        /// </summary>
        private bool m_Bought;
        #endregion

        #region Methods
        protected override void Awake()
        {
            base.Awake();
            m_Products = GetComponentInChildren<CurrencyTilePanel>();
            m_Products.Selected += tile => Purchase(tile.Item, OnPurchased);
            m_BtnLogout = m_Transform.FindGameObject("BtnLogout");
            Closing += () => Singleton<MMAFAnalytics>.Instance.IapClosed(m_Bought);
        }

        public void InitialiseAsFighter(CurrencyType type)
        {
            // E.g. CurrencyType.Energy gives the title key "currency-energy".
            SetTitle("currency-" + type.ToString().ToLower());
            ShowProducts(type);
        }

        public void InitialiseAsUser()
        {
            SetTitle("currency-user");
            m_BtnLogout.SetActive(true);
            ShowProducts(CurrencyType.Hard);
        }

        /// <summary>
        /// Buys the product through billing: an unpaid purchase grants nothing and the player is
        /// told; a paid one is handed on.
        /// </summary>
        public static void Purchase(CurrencyProduct product, Action<InAppPurchase> paid)
        {
            // Input stays off until billing calls back, so no other tile can start a second
            // purchase meanwhile; the callback turns it back on first, on both paths.
            PrefabSingleton<ButtonManager>.Instance.ToggleInput(false);
            DependantSingleton<Billing>.Instance.Purchase(product, purchase =>
            {
                PrefabSingleton<ButtonManager>.Instance.ToggleInput(true);
                // A null purchase means it was not paid: the player sees the failure, and neither
                // analytics nor the paid callback runs.
                if (purchase == null)
                {
                    var info = CanvasSingleton<Dialogger>.Instance.Info();
                    info.SetTitle("purchase-failed");
                    info.SetText("purchase-failed");
                    return;
                }
                Singleton<MMAFAnalytics>.Instance.IapComplete(purchase);
                paid(purchase);
            });
        }

        /// <summary>Gives the reward bought and shows it.</summary>
        public static void ShowPurchased(Reward reward)
        {
            var dialog = CanvasSingleton<Dialogger>.Instance.Reward();
            dialog.ToggleDoubleable(false);
            dialog.Initialise(reward);
        }

        private void ShowProducts(CurrencyType type)
        {
            Singleton<MMAFAnalytics>.Instance.IapOpened();
            // Reset so the tiles made next take their icons from the start of each currency's
            // list.
            CurrencyListSprites.ClearIndices();
            m_Products.Populate(Singleton<Data>.Instance.Stock.GetProducts(type), TransitionDirection.None, null);
        }

        private void OnPurchased(InAppPurchase purchase)
        {
            m_Bought = true;
            var reward = purchase.Product.Reward;
            Singleton<MMAFAnalytics>.Instance.PurchaseCurrency(purchase.Product.Id, reward.GetCurrencyType(), reward.GetInt());
            ShowPurchased(reward);
        }

        public void OnBtnLogout(Interaction eventData)
        {
            // Disabled first so a second tap cannot raise Logout again before the dialog closes.
            eventData.Button.ToggleInteractable(false);
            Logout();
            Close();
        }
        #endregion
    }
}

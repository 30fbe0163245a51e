namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog offering a sale pack, titled with its name: it shows what the pack gives and
    /// its buy button buys it through billing.
    /// </summary>
    public class SalePackDialog : Dialog
    {
        #region Properties
        public SalePack Pack { get; private set; }
        #endregion

        #region Methods
        public void Initialise(SalePack pack)
        {
            Pack = pack;
            if (m_TxtTitle != null)
                ForceTitle(pack.Name);
            GetComponent<RewardPanel>().Initialise(pack.Reward, null);
            Singleton<MMAFAnalytics>.Instance.OfferPack("open", pack.Product);
        }

        public void OnBtnBuy(Interaction eventData)
        {
            CurrencyDialog.Purchase(Pack.Product, purchase =>
            {
                GameState.User.FirstTime.BoughtSalePack(Pack.Id);
                Singleton<MMAFAnalytics>.Instance.OfferPack("complete", Pack.Product);
                CurrencyDialog.ShowPurchased(Pack.Reward);
                Close();
            });
        }
        #endregion
    }
}

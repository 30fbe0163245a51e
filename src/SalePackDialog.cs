namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog offering a sale pack, titled with its name.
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
        }
        #endregion
    }
}

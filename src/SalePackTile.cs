using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The hub's tile of a sale pack: its name and what it gives.
    /// </summary>
    public class SalePackTile : Tile<SalePack>
    {
        #region Fields
        private Text m_TxtName;
        private Text m_TxtReward;
        #endregion

        #region Methods
        protected override void Awaken()
        {
            base.Awaken();
            this.m_TxtName = this.m_Transform.FindComponent<Text>("TxtName");
            this.m_TxtReward = this.m_Transform.FindComponent<Text>("TxtReward");
        }

        /// <summary>Shows the pack.</summary>
        public void Initialise(SalePack pack)
        {
            this.gameObject.SetActive(true);
            this.Initialise(pack, 0);
        }

        protected override void PopulateWith(SalePack data)
        {
            if (this.m_TxtName != null) { this.m_TxtName.text = data.Name; }
            if (this.m_TxtReward != null && data.Reward != null) { this.m_TxtReward.text = data.Reward.Summary; }
        }
        #endregion
    }
}

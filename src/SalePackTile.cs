/*
 * Fills a tile with a sale pack's name and its reward's summary, skipping any text the tile lacks.
 */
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
            m_TxtName = m_Transform.FindComponent<Text>("TxtName");
            m_TxtReward = m_Transform.FindComponent<Text>("TxtReward");
        }

        /// <summary>Shows the pack.</summary>
        public void Initialise(SalePack pack)
        {
            // The tile is made active before it is filled, so a hidden tile shows once it is given
            // a pack.
            gameObject.SetActive(true);
            Initialise(pack, 0);
        }

        protected override void PopulateWith(SalePack data)
        {
            if (m_TxtName != null) { m_TxtName.text = data.Name; }
            // A pack's reward is null when its id matched no reward, and the text then keeps what
            // it showed before.
            if (m_TxtReward != null && data.Reward != null) { m_TxtReward.text = data.Reward.Summary; }
        }
        #endregion
    }
}

using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A tile of a quest: its name, its progress against its target and its reward; a
    /// complete quest shows its claim button, which selects the tile.
    /// </summary>
    public class QuestTile : Tile<Quest>
    {
        #region Fields
        private Text m_TxtName;
        private Text m_TxtProgress;
        private GameObject m_BtnClaim;
        private RewardPanel m_Reward;
        #endregion

        #region Methods
        protected override void Awaken()
        {
            base.Awaken();
            m_TxtName = m_Transform.FindComponent<Text>("TxtName");
            m_TxtProgress = m_Transform.FindComponent<Text>("TxtProgress");
            m_BtnClaim = m_Root.FindGameObject("BtnClaim");
            m_Reward = GetComponent<RewardPanel>();
        }

        protected override void PopulateWith(Quest data)
        {
            m_TxtName.text = data.Name;
            m_TxtProgress.text = Mathf.Min(data.Progress, data.Target) + "/" + data.Target;
            m_Reward.Initialise(data.Rewards[0], null);
            m_BtnClaim.SetActive(data.IsComplete);
        }
        #endregion
    }
}

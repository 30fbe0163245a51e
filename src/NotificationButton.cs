using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A button with a badge, its child "Badge", showing how many things wait behind it
    /// (hidden at none).
    /// </summary>
    public class NotificationButton : MonoBehaviour
    {
        #region Fields
        private GameObject m_Badge;
        private Text m_TxtCount;
        #endregion

        #region Methods
        private void Awake()
        {
            this.m_Badge = this.transform.FindGameObject("Badge");
            this.m_TxtCount = this.transform.FindComponent<Text>("Badge/Txt");
        }

        public void SetNotificationCount(int count)
        {
            this.m_Badge.SetActive(count > 0);
            if (this.m_TxtCount != null)
                this.m_TxtCount.text = count.ToString();
        }
        #endregion
    }
}

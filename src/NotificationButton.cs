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
            m_Badge = transform.FindGameObject("Badge");
            m_TxtCount = transform.FindComponent<Text>("Badge/Txt");
        }

        public void SetNotificationCount(int count)
        {
            m_Badge.SetActive(count > 0);
            if (m_TxtCount != null)
                m_TxtCount.text = count.ToString();
        }
        #endregion
    }
}

using System;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Shows a reward: the icon of its currency and its amount (or its summary).
    /// </summary>
    public class RewardPanel : MonoBehaviour
    {
        #region Fields
        [SerializeField] private CurrencySprites m_CurrencyIcons;
        [SerializeField] private Image m_ImgIcon;
        [SerializeField] private Text m_TxtAmount;
        #endregion

        #region Methods
        /// <summary>Shows the reward, then calls back.</summary>
        public void Initialise(Reward reward, Action callback)
        {
            bool isCurrency = reward.IsCurrency();

            if (m_ImgIcon != null && isCurrency && m_CurrencyIcons != null)
                m_ImgIcon.sprite = m_CurrencyIcons.GetImage(reward.GetCurrencyType());

            if (m_TxtAmount != null)
                m_TxtAmount.text = isCurrency ? reward.GetInt().ToString("N0") : reward.Summary;

            callback.AttemptInvoke();
        }
        #endregion
    }
}

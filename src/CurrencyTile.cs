using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A tile of a product of the store: the icon of its currency (the next of the list
    /// for that currency, see <see cref="CurrencyListSprites.ClearIndices"/>), the amount it gives
    /// and its price. Its button buys it.
    /// </summary>
    public class CurrencyTile : Tile<CurrencyProduct>
    {
        #region Fields
        [SerializeField]
        private CurrencyListSprites m_Icons;

        private Image m_ImgIcon;
        private Text m_TxtAmount;
        private Text m_TxtPrice;
        #endregion

        #region Methods
        protected override void Awaken()
        {
            base.Awaken();
            m_ImgIcon = m_Transform.FindComponent<Image>("ImgIcon");
            m_TxtAmount = m_Transform.FindComponent<Text>("TxtAmount");
            m_TxtPrice = m_Transform.FindComponent<Text>("TxtPrice");
        }

        protected override void PopulateWith(CurrencyProduct data)
        {
            m_ImgIcon.sprite = m_Icons.GetImage(data.Reward.GetCurrencyType());
            m_TxtAmount.text = data.Reward.GetInt().ToString("N0");
            m_TxtPrice.text = string.Format("{0:0.00} {1}", data.Iap.MicroPrice / 1000000d, data.Iap.CurrencyCode);
        }
        #endregion
    }
}

/*
 * Shows one cost as a currency icon and its price. Awake finds the icon and text children, and
 * Initialise, which needs them, fills them from a Cost.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    public class TournamentCostItem : MonoBehaviour
    {
        [SerializeField]
        CurrencySprites m_CurrencyIcons;
        Image m_ImgIconLarge;
        Image m_ImgIconSmall;

        Text valueText;

        void Awake()
        {
            m_ImgIconLarge = transform.FindComponent<Image>("ImgIcon");
            valueText = transform.FindComponent<Text>("Txt");
        }

        public void Initialise(Cost cost)
        {
            m_ImgIconLarge.sprite = m_CurrencyIcons.GetImage(cost.Type);
            valueText.text = cost.Price.ToString();
        }
    }
}

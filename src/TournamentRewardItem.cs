/*
 * Displays one tournament prize: large and small icons for the reward's currency, the reward's
 * summary as the value, and, unless turned off, a title localised for its rank.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
	public class TournamentRewardItem : MonoBehaviour
	{
		[SerializeField]
		CurrencyListSprites m_LargeCurrencyIcons;
		[SerializeField]
		CurrencySprites m_CurrencyIcons;

		Image m_ImgIconLarge;
		Image m_ImgIconSmall;
		TextStretcher m_TxtValue;
		Text m_TxtTitle;

		void Awake()
		{
			m_ImgIconLarge = transform.FindComponent<Image>("ImgIcon");
			m_ImgIconSmall = transform.FindComponent<Image>("Value/ImgIcon");
			m_TxtValue = transform.FindComponent<TextStretcher>("Value");
			m_TxtTitle = transform.FindComponent<Text>("TxtTitle");
		}

		public void Initialise ( Reward reward, int index, bool setText = true )
		{
			m_ImgIconLarge.sprite = m_LargeCurrencyIcons.GetImage( reward.GetCurrencyType() );
			m_ImgIconSmall.sprite = m_CurrencyIcons.GetImage( reward.GetCurrencyType() );

			if (setText) {
				// The key ends with the rank, as in "rankings-tournament-prize-1"; with setText
				// false the existing title stays.
				m_TxtTitle.LocaliseText("rankings-tournament-prize-" + index);
			}

			m_TxtValue.SetText(reward.Summary);


		}
	}
}

/*
 * Shows one accolade as an icon and summary text that are dimmed when the accolade has not been
 * earned. Awake finds the two child components by name, so Initialise must only be called after
 * Awake has run.
 */
namespace LanbeTia.Unity.Mmaf
{
	using LanbeTia.Unity;
	using UnityEngine;
	using UnityEngine.UI;

	public class LeaderboardAccoladeItem : MonoBehaviour
	{
		[SerializeField]
		private LeaderboardAccoladeSprites m_AccoladeIcons;

		private Image m_ImgBg;
		private Text m_Txt;

		private void Awake()
		{
			m_ImgBg = transform.FindComponent<Image>("ImgBg");
			m_Txt = transform.FindComponent<Text>("Txt");
		}
		
		public void Initialise(LeaderboardAccolade accolade)
		{
			m_ImgBg.sprite = m_AccoladeIcons.GetImage(accolade.Type);
			m_Txt.text = accolade.GetSummary();

			// Multiplying white by 0.5 also halves alpha, giving (0.5, 0.5, 0.5, 0.5), so alpha is
			// reset to 1 on the next line. This dims the colour without making the item
			// see-through.
			var color = Color.white * (accolade.Earned ? 1 : 0.5f);
			color.a = 1;

			m_ImgBg.color = color;
			m_Txt.color = color;
		}
	}
}

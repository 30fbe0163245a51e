/*
 * A selectable tile for one security question: it shows the question's name and swaps between two
 * inspector-set background sprites as its selection changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
	public class QuestionTile : Tile<GameData>
	{
		[SerializeField]
		private Sprite m_StandardBg;

		[SerializeField]
		private Sprite m_SelectedBg;
		private Image m_ImgBg;
		private Text m_Txt;

		protected override void Awaken()
		{
			base.Awaken();

			// Both child parts are found by path, so the tile prefab must contain ImgBg and Txt.
			m_ImgBg = m_Transform.FindComponent<Image>("ImgBg");
			m_Txt = m_Transform.FindComponent<Text>("Txt");
		}

    protected override void PopulateWith(GameData data)
		{
      m_Txt.text = data.Name;
		}

		public override void ToggleSelected(bool state)
		{
			base.ToggleSelected(state);

      m_ImgBg.sprite = (state) ? m_SelectedBg : m_StandardBg;
		}
	}
}

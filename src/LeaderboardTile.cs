/*
 * Renders one leaderboard row: rank, username and points. The player's own row gets its own
 * colours. Ranks 1 to 3 show a localised medal sprite. Other ranks show a number whose font
 * shrinks as the rank grows. PlayFxRank adds a one-shot effect, and any earlier effect is
 * destroyed whenever the tile is repopulated or replayed.
 */
namespace LanbeTia.Unity.Mmaf
{
	using System.Collections.Generic;
	using LanbeTia.Unity;
	using UnityEngine;
	using UnityEngine.UI;

	public class LeaderboardTile : Tile<LeaderboardUser>
	{
		[SerializeField]
		private GameObject m_FxRanked;

		[SerializeField]
		private Color m_PlayerPointsColour;

		[SerializeField]
		private Color m_PlayerBgColour;

		[SerializeField]
		private Color m_UserPointsColour;

		[SerializeField]
		private Color m_UserBgColour;

		[SerializeField]
		private List<Sprite> m_RankImages;

		private RectTransform m_RankNumber;
		private RectTransform m_RankTop;

		private Image m_ImgPointsBg;
		private Image m_ImgRank;
		private Image m_ImgBg;

		private Text m_TxtUsername;
		private Text m_TxtPoints;
		private Text m_TxtRank;

		private UiEffect m_FxRank;

		/// <summary>
		/// Rank thresholds mapped to font sizes. The smallest size whose threshold the rank reaches
		/// is used.
		/// </summary>
		private static readonly Dictionary<int, int> TextSizes = new Dictionary<int, int>
		{
			{ 0, 30 },
			{ 1000, 25 },
			{ 10000, 20 }
		};

		protected override void Awaken()
		{
			base.Awaken();

			m_RankNumber = m_Transform.FindRect("Rank/Number");
			m_RankTop = m_Transform.FindRect("Rank/Top");
			m_ImgPointsBg = m_Transform.FindComponent<Image>("Points/ImgBg");
			
			m_ImgRank = m_RankTop.FindComponent<Image>("ImgBg");
			m_ImgBg = m_Transform.FindComponent<Image>("ImgBg");

			m_TxtUsername = m_Transform.FindComponent<Text>("TxtUsername");
			m_TxtPoints = m_Transform.FindComponent<Text>("Points/Txt");
			m_TxtRank = m_RankNumber.FindComponent<Text>("Txt");
		}

		protected override void PopulateWith(LeaderboardUser data)
		{
			// Tiles can be reused, so any running rank effect is removed before new data is shown.
			CleanupFx();

			// Ranks 1 to 3 show a sprite instead of a number. Rank 1 uses image index 0; a missing
			// rank (0) shows its number.
			var bTop = data.Rank >= 1 && data.Rank <= 3;
			m_RankNumber.SetActive(!bTop);
			m_RankTop.SetActive(bTop);

			if (bTop)
			{
				m_ImgRank.sprite = m_RankImages.WrapIndex(data.Rank - 1);
				m_ImgRank.sprite = SpriteLocaliser.Localise(m_ImgRank.sprite);
			}
			else
			{
				var fontSize = int.MaxValue;
				// Rank 1500 meets the thresholds 0 and 1000, giving min(30, 25) = 25. Rank 12000
				// gives 20. Rank 0 gives 30.
				foreach (var sizes in TextSizes)
				{
					if (data.Rank >= sizes.Key)
						fontSize = Mathf.Min(fontSize, sizes.Value);
				}
			
				m_TxtRank.text = data.Rank.ToString("N0");
				m_TxtRank.fontSize = fontSize;
			}
			
			//if it's the player's user, handle difference
			var isPlayer = GameState.User.Id == data.Id;

			m_ImgPointsBg.color = isPlayer ? m_PlayerPointsColour : m_UserPointsColour;
			m_ImgBg.color = isPlayer ? m_PlayerBgColour : m_UserBgColour;

			m_TxtPoints.text = data.Points.ToString("N0");
			m_TxtUsername.text = data.Username;
		}

		public void PlayFxRank()
		{
			CleanupFx();

			// The effect is cloned under this tile and destroys itself when playback ends.
			m_FxRank = m_FxRanked.Clone<UiEffect>(m_Transform);
			m_FxRank.Play(m_FxRank.Destroy);
		}

		private void CleanupFx()
		{
			if(m_FxRank != null)
				m_FxRank.Destroy();
		}		
	}
}

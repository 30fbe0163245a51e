/*
 * Shows one league as a tile whose state depends on the player's current league. Earlier leagues
 * read as complete, the current one is highlighted and clickable with a points summary, and later
 * ones are locked. Each tile's height and position grow with its league index.
 */
namespace LanbeTia.Unity.Mmaf
{
	using LanbeTia.Unity;
	using LanbeTia.Unity.Json;
	using UnityEngine;
	using UnityEngine.UI;

	public class LeagueTile : IconTile<LeaderboardLeague>
	{
		[SerializeField]
		private CurrencySprites m_CurrencyIcons;

		private Image m_ImgPrize;
		private Text m_TxtSummary;
		private Text m_TxtName;

		protected override string ImgIconPath
		{ 
			get { return "ImgBg"; }
		}

		/// <summary>
		/// Automatic icon loading is off because PopulateWith loads the "Tile" icon itself.
		/// </summary>
		protected override bool AutoLoadIcon
		{ 
			get { return false; }
		}

		protected override void Awaken()
		{
			base.Awaken();

			m_ImgPrize = m_Transform.FindComponent<Image>("ImgPrize");
			m_TxtSummary = m_Transform.FindComponent<Text>("Summary/Txt");
			m_TxtName = m_Transform.FindComponent<Text>("Txt");
		}
			
		protected override void PopulateWith(LeaderboardLeague data)
		{
			base.PopulateWith(data);
			
			LoadIcon(data, "Tile");

			var idCurrent = GameState.User.Leaderboard.LeagueId;
			var currentIndex = LeaderboardLeague.GetLeagueIndex(idCurrent);
			var isCurrent = currentIndex == data.Index;

			ToggleFx(isCurrent);
			m_Button.ToggleInteractable(isCurrent);
			ToggleLocked(data.Index > currentIndex);

			//disabled/unlocked
			if (data.Index < currentIndex)
			{
				m_TxtSummary.LocaliseText("rankings-leaguetile-complete");
			}
			else if (data.Index == currentIndex)
			{
				var points = GameState.User.Leaderboard.Points.ToString("N0");
				// Index 0 shows points against the proving maximum. Indices 1 and 2 show points
				// against the league maximum. Index 3 and above show points only.
				if (data.Index < 3)
				{
					var total = data.MaxPoints.ToString("N0");

					if (data.Index == 0)
						m_TxtSummary.LocaliseText("rankings-leaguetile-points-proving", points, total);
					else
						m_TxtSummary.LocaliseText("rankings-leaguetile-points-league", points, total);
				}
				else
				{
					m_TxtSummary.LocaliseText("rankings-leaguetile-points-max", points);
				}
			}

			m_ImgPrize.SetActive(isCurrent && data.Prizes.Count > 0);
			m_TxtName.text = data.Name;

			ResizeToIndex(data.Index);
		}

		/// <summary>
		/// Locked tiles also hide their summary text.
		/// </summary>
		public override void ToggleLocked(bool state)
		{
			base.ToggleLocked(state);

			m_TxtSummary.SetActive(!state);
		}

		private void ResizeToIndex(int index)
		{
			float rootHeight, elementHeight, y;

			rootHeight = m_Root.rect.height;
			// Height grows by 80 per index: index 0 gives 120 and index 4 gives 440. With a root
			// height of 600, index 2 gives height 280 and y = 300 - 140 = 160, so the tile is
			// placed at -160.
			elementHeight = 120 + (index * 80);

			y = (rootHeight * 0.5f) - (elementHeight * 0.5f);

			m_Transform.SetAnchorPos(null, -y);
			m_Transform.SetHeight(elementHeight);

			m_Button.ResizeToRect();
		}
	}
}

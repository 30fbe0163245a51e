/*
 * Drives the rankings board for three modes: leagues, friends and tournament. Show waits for both
 * the panel transition and PopulateLeaderboard before it plays any pending league or rank effects.
 * PopulateLeaderboard sets the titles and fetches rows through a per-mode request from
 * GetLeaderboardTypeHandler. Switching mode with the buttons reloads the board while input is
 * blocked. Tournament mode always reads the first entry of m_Tournaments.
 */
namespace LanbeTia.Unity.Mmaf
{
	using System;
	using System.Collections.Generic;
	using LanbeTia.Unity;
	using UnityEngine;
	using UnityEngine.UI;

	public class LeaderboardPanel : RankingsPanel
	{
		[SerializeField]
		private UiEffect m_FxLeagues;

		[SerializeField]
		private UiEffect m_FxBtnLeagues;

		[SerializeField]
		private UiEffect m_FxBtnFriends;

		[SerializeField]
		private LeaderboardSprites m_BoardTitles;

		[SerializeField]
		private LeaderboardSprites m_ScoreTitles;

		private LeaderboardTilePanel m_LeaderboardPanel;
		private LeaderboardTile m_PlayerTile;
		private TournamentTimer m_TournamentTimer;

		private Image m_ImgScoreTitle;
		private Image m_ImgBoardTitle;

		private Text m_TxtScoreSummary;
		private Text m_TxtScoreTitle;
		private Text m_TxtBoardTitle;
		private Text m_TxtInfo;

		private RectButton m_BtnFight;
		private TournamentRewardItem m_Reward;

		private List<TournamentCostItem> m_Costs;
		private List<RectTransform> m_CostsRect;

		public event Action TournamentFight = delegate { };
		public event Action LobbyFight = delegate { };
		public event Action ShowLeaguesPanel = delegate { };

		public LeaderboardType Type { get; private set; }
		/// <summary>
		/// Static copy of the mode, shared by all instances. Only SetType updates it.
		/// </summary>
		public static LeaderboardType CurrentType { get; private set; }

		protected override void Awake()
		{
			base.Awake();

			m_BtnFight = m_Transform.FindComponent<RectButton>("BtnFight");

			//Leaderboard Panels
			m_LeaderboardPanel = GetComponentInChildren<LeaderboardTilePanel>();
			m_PlayerTile = m_Transform.FindComponent<LeaderboardTile>("Board/Player");

			//Tournaments
			m_TournamentTimer = m_Transform.FindComponent<TournamentTimer>("Board/BoardTitle/Timer");
			m_CostsRect = m_Transform.FindComponents<RectTransform>("Cost");

			//Titles
			m_ImgScoreTitle = m_Transform.FindComponent<Image>("Board/ScoreTitle/ImgBg");
			m_ImgBoardTitle = m_Transform.FindComponent<Image>("Board/BoardTitle/ImgBg");
			m_TxtScoreSummary= m_Transform.FindComponent<Text>("Board/ScoreTitle/TxtSummary");
			m_TxtScoreTitle = m_Transform.FindComponent<Text>("Board/ScoreTitle/TxtTitle");
			m_TxtBoardTitle = m_Transform.FindComponent<Text>("Board/BoardTitle/TxtTitle");

			m_TxtInfo = m_Transform.FindComponent<Text>("Board/TxtInfo");

			m_Reward = m_Transform.FindComponent<TournamentRewardItem>("Reward");

			m_LeaderboardPanel.Selected += OnLeaderboardTileSelected;
			m_PlayerTile.SetSelectedHandler(OnPlayerTileSelected);

			// The panel starts in Leagues mode until SetType or a mode button changes it.
			Type = LeaderboardType.Leagues;
		}

		public void SetType(LeaderboardType type)
		{
			Type = type;
			CurrentType = type;
		}

		public override void Show(TransitionDirection direction, Action callback)
		{
			// Every cost row is shown here. PopulateTitles later hides the rows that do not match
			// the fight cost count. The fight button is enabled only when the first tournament can
			// be afforded.
			if (Type == LeaderboardType.Tournament)
			{
				m_CostsRect.SetAllActive(true);
				m_BtnFight.Toggle(m_Tournaments[0].CanAffordFight());
			}
			else
			{
				m_CostsRect.SetAllActive(false);
				m_BtnFight.Toggle(true);
			}

			m_TxtInfo.text = string.Empty;
			m_Reward.SetActive(false);

			// The task fires after two increments, one from the transition and one from the board
			// fill. Effects and the callback therefore wait for whichever finishes last.
			var task = new Task(2, () =>
			{
				OnPanelShown();
				callback.AttemptInvoke();
			});

			base.Show(direction, () => task.Increment());
			PopulateLeaderboard(() => task.Increment());
		}

		private void OnPanelShown()
		{
			var leaderboard = GameState.User.Leaderboard;
            // A league change takes priority over a rank change. When it is handled, both deltas
            // are cleared after the dialog closes, so no rank effect plays that time.
            if (leaderboard.LeagueDelta != 0)
			{
				var dialog = CanvasSingleton<Dialogger>.Instance.RankingLeague();
				dialog.Initialise(leaderboard.LeagueDelta > 0);
				dialog.Closed +=delegate 
				{
					// The league effect plays only on promotion. It deactivates itself when it
					// finishes.
					if (leaderboard.LeagueDelta > 0)
						m_FxLeagues.Play(() => m_FxLeagues.SetActive(false));

					// Clearing the deltas makes each change show only once, on the first display
					// after it happens.
					leaderboard.LeagueDelta = 0;
					leaderboard.RankDelta = 0;
				};
			}
			else if (leaderboard.RankDelta != 0)
			{
				// The player can appear both in the scrolling list and in the pinned tile. The
				// list row gets the effect only if it has been loaded.
				var otherTile = m_LeaderboardPanel.Tiles.Find(t => t.Id == m_PlayerTile.Id);
				if (otherTile != null)
				{
					otherTile.PlayFxRank();
				}

				m_PlayerTile.PlayFxRank();
				leaderboard.RankDelta = 0;
			}
		}

		/// <summary>
		/// The callback runs after the league icon has loaded in Leagues mode, and at once in the
		/// other modes.
		/// </summary>
		private void PopulateTitles(Action callback)
		{
			m_ImgBoardTitle.sprite = m_BoardTitles.GetImage(Type);

			m_TxtScoreSummary.SetActive(Type == LeaderboardType.Tournament);
			m_TxtScoreTitle.SetActive(Type != LeaderboardType.Tournament);
			m_TxtBoardTitle.SetActive(Type != LeaderboardType.Tournament);

			// Cost rows are child objects of "Cost" named by how many currencies they hold. With
			// two costs, only row "2" stays visible and its cost items are filled in order. The
			// row therefore needs at least as many items as there are costs.
			if (m_Tournaments.Count > 0 && Type == LeaderboardType.Tournament)
			{
				m_TournamentTimer.SetActive(true);
				m_TournamentTimer.Initialise(m_Tournaments[0]);

				if (m_Tournaments[0].FightCost.Count > 0)
				{
					var currencyNum = m_Tournaments[0].FightCost.Count;
					m_CostsRect.FindAll(item => item.name != currencyNum.ToString()).SetAllActive(false);
					m_Costs = m_Transform.FindComponents<TournamentCostItem>("Cost/" + currencyNum);
				
					for (int i = 0; i < m_Tournaments[0].FightCost.Count; ++i)
						m_Costs[i].Initialise(m_Tournaments[0].FightCost[i]);
				}
				else
				{
					m_CostsRect.SetAllActive(false);
				}
			}
			else
			{
				m_TournamentTimer.SetActive(false);
			}

			// The league comes from the player's league id, so the title shows the player's own
			// league whatever rows are listed.
			if (Type == LeaderboardType.Leagues)
			{
				var league = LeaderboardLeague.Current();
				m_ImgScoreTitle.LoadAndApplyIcon(league.SpriteId, league.LoadImage, callback, "Title");
				m_TxtScoreTitle.text = league.Name;
				m_TxtBoardTitle.LocaliseText("rankings-leagues-title");
			}
			else
			{
				m_ImgScoreTitle.sprite = m_ScoreTitles.GetImage(Type);

				// Friends and Tournament both use the friends title keys. In Tournament mode these
				// texts are hidden above.
				m_TxtScoreTitle.LocaliseText("rankings-scores-title-friends");
				m_TxtBoardTitle.LocaliseText("rankings-scores-title-friends");
				
				callback.AttemptInvoke();
			}
		}

		private void PopulateLeaderboard(Action callback)
		{
			// The task needs the titles and the list population to finish. A failed request also
			// increments the task, so the callback still runs and the panel can finish showing.
			var task = new Task(2, callback);
			PopulateTitles(() => task.Increment());

			// Old rows are cleared and the pinned tile is hidden before the request, so stale data
			// never shows while loading.
			m_LeaderboardPanel.DestroyTiles();
			m_PlayerTile.SetActive(false);

			var getLeaderboard = GetLeaderboardTypeHandler(Type);
			getLeaderboard((LeaderboardUser player, List<LeaderboardUser> users) =>
			{
				m_LeaderboardPanel.Populate(users, TransitionDirection.Forward, () => task.Increment());
				m_PlayerTile.Initialise(player, 0);

				// When the only row in Friends mode is the player themself, a no-friends message
				// is shown instead of an empty board.
				if (users.Count == 1 && users[0].Id == GameState.User.Id && Type == LeaderboardType.Friends)
				{
					m_TxtInfo.LocaliseText("friend-no-friends");
				}
				else
				{
					m_TxtInfo.text = string.Empty;

				}

				if (Type == LeaderboardType.Tournament)
				{
					var tournament = m_Tournaments[0];
					// No reward is shown when the player's percentile earns no prize, or no currency
					// prize.
					var rewardPrize = tournament.GetReward(player.PercentRank);

					// Only the first currency prize is shown. CurrencyListSprites indices are
					// cleared before the reward item is set up.
					if (rewardPrize != null && rewardPrize.Prizes.Exists(p => p.Reward.IsCurrency()))
					{
						CurrencyListSprites.ClearIndices();
						m_Reward.SetActive(true);
						var currencyPrize = rewardPrize.Prizes.Find(p => p.Reward.IsCurrency());
						m_Reward.Initialise(currencyPrize.Reward, player.PercentRank, false);
					}
				}
			},
			() => task.Increment());
		}

		private void RepopulateLeaderboard(LeaderboardType type)
		{
			// Nothing reloads when the mode is unchanged. Unlike SetType, this path leaves
			// CurrentType as it was.
			if (Type != type)
			{
				Type = type;

				// Input stays off until PopulateLeaderboard's callback, so mode buttons cannot
				// start overlapping reloads.
				PrefabSingleton<ButtonManager>.Instance.ToggleInput(false);
				PopulateLeaderboard(() => PrefabSingleton<ButtonManager>.Instance.ToggleInput(true));
			}
		}

		public void OnBtnFight(Interaction eventData)
		{
			// The analytics event is logged on every press, even when a tournament fight cannot be
			// afforded.
			Singleton<MMAFAnalytics>.Instance.Button("lobby:rankings");

			if (Type == LeaderboardType.Tournament)
			{
				// The cost is paid before the event is raised. When the player cannot afford it,
				// the press does nothing.
				if (m_Tournaments[0].CanAffordFight())
				{
					m_Tournaments[0].PayToFight();
					TournamentFight.AttemptInvoke();
				}
			}
			else
			{
				LobbyFight.AttemptInvoke();
			}
		}

		public void OnBtnScoreTitle(Interaction eventData)
		{
			if (Type == LeaderboardType.Leagues)
				ShowLeaguesPanel.AttemptInvoke();
		}

		public void OnBtnLeagues(Interaction eventData)
		{
			RepopulateLeaderboard(LeaderboardType.Leagues);
		}

		public void OnBtnFriends(Interaction eventData)
		{
			RepopulateLeaderboard(LeaderboardType.Friends);
		}

		/// <summary>
		/// Tapping another player's row offers a friend request. Tapping the player's own row does
		/// nothing. A player already on the friend list, or a full list, gets an info dialog
		/// instead.
		/// </summary>
		private void OnLeaderboardTileSelected(LeaderboardTile tile)
		{
			if (tile.Item.Id == GameState.User.Id)
				return;

			if (!GameState.User.Friends.Contains(tile.Item.Id))
			{
				if (!GameState.User.Friends.IsMax)
				{
					var dialog = CanvasSingleton<Dialogger>.Instance.Confirm();
					dialog.SetTitle("rankings-add-friend");
					dialog.SetText("rankings-add-friend",tile.Item.Username);
					dialog.BtnPrimary += () => {
						// The player is added to the pending list before the request is sent. If
						// the request fails, the entry is removed again.
						GameState.User.Friends.Add(FriendList.Pending, tile.Item.Id, true);

						var request = new FriendMessage(GameState.User.Id, GameState.User.Name, tile.Item.Id, FriendRequestState.Request);
						MonoSingleton<Kimura>.Instance.SendFriendRequest(request, () => {}, () => GameState.User.Friends.Remove(FriendList.Pending, tile.Item.Id, true) );

						dialog.Close();

						var userName = tile.Item.Username;
						SpawnInfos("friend-sent", "friend-sent", "friend-continue", null, userName);
					};
					
				}
				else
				{
					SpawnInfos("friend-sent", "friend-limit-reached", "friend-continue", null);

				}
			}
			else
			{
				var userName = tile.Item.Username;
				SpawnInfos("rankings-add-exists", "rankings-add-exists", "friend-continue", null, userName);

			}
			
		}

		/// <summary>
		/// An empty optional value sets the body text without a format argument. Otherwise the
		/// optional value is passed to SetText as an argument. The callback is attached only when
		/// it is not null.
		/// </summary>
		private void SpawnInfos (string title, string body, string button, Action callback = null, string optional = "")
		{

			var dialog = CanvasSingleton<Dialogger>.Instance.Info();

			if (optional == string.Empty)
			{
				dialog.SetTitle(title);
				dialog.SetText(body);
			}
			else
			{
				dialog.SetTitle(title);
				dialog.SetText(body, optional);
			}
			
			dialog.SetBtnPrimaryText (button);
			

			if (callback != null)
				dialog.BtnPrimary += callback;
			
				
		}



		/// <summary>
		/// Tapping the pinned player tile scrolls the list to that player's row, with input blocked
		/// until the scroll ends.
		/// </summary>
		private void OnPlayerTileSelected(ITile iTile)
		{
			PrefabSingleton<ButtonManager>.Instance.ToggleInput(false);
			m_LeaderboardPanel.ScrollTo(iTile.Id, () => PrefabSingleton<ButtonManager>.Instance.ToggleInput(true));
		}

		/// <summary>
		/// Each handler takes a success callback, which receives the player and the rows, and a
		/// failure callback. Tournament mode queries the first tournament's id. Any other type
		/// returns null.
		/// </summary>
		private Action<GetLeaderboardHandler, Action> GetLeaderboardTypeHandler(LeaderboardType type)
		{
			switch(type)
			{
				case LeaderboardType.Leagues:
					return MonoSingleton<Kimura>.Instance.GetLeaderboardUsers;
				case LeaderboardType.Friends:
					return MonoSingleton<Kimura>.Instance.GetLeaderboardFriends;
				case LeaderboardType.Tournament:
					return (callback, fail) => MonoSingleton<Kimura>.Instance.GetTournamentUsers(m_Tournaments[0].Id, callback, fail);
				default:
					return null;
			}
		}
	}
}

/*
 * Lists the leagues and tournaments and forwards taps on them as events. Show completes only after
 * the transition, the league list and the tournament list have all finished. Leagues are fetched
 * once and then reused.
 */
namespace LanbeTia.Unity.Mmaf
{
	using System;
	using System.Collections.Generic;
	using LanbeTia.Unity;
	using LanbeTia.Unity.Json;

	public class LeaguesPanel : RankingsPanel
	{
		private TournamentTilePanel m_TournamentPanel;
		private LeagueTilePanel m_LeaguePanel;

		private List<LeaderboardLeague> m_Leagues;

		public event Action TournamentSelected = delegate {};
		public event Action LeagueSelected = delegate {};
		public event Action FriendSelected = delegate {};

		protected override void Awake()
		{
			base.Awake();
		    
			m_TournamentPanel = GetComponentInChildren<TournamentTilePanel>();
			m_TournamentPanel.Selected += OnTournamentSelected;

			m_LeaguePanel = GetComponentInChildren<LeagueTilePanel>();
			m_LeaguePanel.Selected += OnLeagueSelected;

			m_Leagues = new List<LeaderboardLeague>();
		}

	    public override void Show(TransitionDirection direction, Action callback)
		{
			// The task counts three increments: the transition, the leagues and the tournaments.
			var task = new Task(3, callback);
			base.Show(direction, () => task.Increment());

			//Populate Leagues
			PopulateLeagues(() => task.Increment());

			//Populate Tournaments
			PopulateTournament(() => task.Increment());
		}

		private void PopulateLeagues(Action callback)
		{
			// An empty list triggers a fetch. On failure the callback still runs and the list
			// stays empty, so the next Show tries again.
			if (m_Leagues.Count == 0)
			{
				MonoSingleton<Kimura>.Instance.GetLeaderboardLeagues(leagues =>
				{
					// League "a" is dropped and the fake league "e" (index 4) is appended after
					// the fetched ones.
					leagues.RemoveAll(l => l.Id == "a");
					m_Leagues = leagues;
					m_Leagues.Add(LeaderboardLeague.Fake());
					m_LeaguePanel.Populate(m_Leagues, TransitionDirection.Forward, callback);
				},
				callback);
			}
			else
			{
				m_LeaguePanel.Populate(m_Leagues, TransitionDirection.Forward, callback);
			}
		}

		private void PopulateTournament(Action callback)
		{
			GetTournaments(() =>
			{
				// Players who are still proving see no tournament tiles. The tiles are cleared and
				// the callback runs at once.
				if (!GameState.User.Leaderboard.IsProving)
				{
					m_TournamentPanel.Populate(m_Tournaments, TransitionDirection.Forward, callback);
				}
				else
				{
					m_TournamentPanel.DestroyTiles();
					callback.AttemptInvoke();
				}
			});
		}
		
		private void OnTournamentSelected(TournamentTile tile)
		{
			TournamentSelected.AttemptInvoke();
		}

		private void OnLeagueSelected(LeagueTile tile)
		{
			LeagueSelected.AttemptInvoke();
		}

		public void OnBtnFriends(Interaction eventData)
		{
			FriendSelected.AttemptInvoke();
		}
	}
}

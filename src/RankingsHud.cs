/*
 * Runs the rankings screen. Four panels are taken by index (leagues, leaderboard, proving grounds
 * and tournament overview), and their events are routed here into panel jumps, leaderboard type
 * changes or lobby joins. One tournament list is created here and shared with the three rankings
 * panels, which refill it in place, so the handlers that read its first entry see what was
 * fetched. Fight requests go through JoinLobby, which checks the login before spawning the lobby.
 * The tournament path also registers a one-shot hook on CombatInfo that tags the match when the
 * game starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    public class RankingsHud : PanelController
    {
        #region Constants and Enums

        #endregion

        #region Properties

        protected override bool AllowNetworkIcon { get { return true; } }

        #endregion

        #region Fields

        TournamentOverviewPanel m_TournamentOverviewPanel;
        ProvingGroundsPanel m_ProvingGroundsPanel;
        LeaderboardPanel m_LeaderboardPanel;
        LeaguesPanel m_LeaguesPanel;

        /// <summary>
        /// The first entry is taken as the current tournament, so handlers that read it need the
        /// list filled first.
        /// </summary>
        List<Tournament> m_Tournaments;
        /// <summary>
        /// Kept so the hook registered by OnTournamentFight can be removed again, either by itself
        /// or by a later request.
        /// </summary>
        Action m_OnStartTournamentGame;
        #endregion

        #region Methods

        #region Unity Methods

        protected override void Awake()
        {
            base.Awake();

            // Panels are looked up by position, so the panel order in the controller must match
            // these indexes.
            m_LeaguesPanel = GetPanelAtIndexAs<LeaguesPanel>(0);
            m_LeaderboardPanel = GetPanelAtIndexAs<LeaderboardPanel>(1);
            m_ProvingGroundsPanel = GetPanelAtIndexAs<ProvingGroundsPanel>(2);
            m_TournamentOverviewPanel = GetPanelAtIndexAs<TournamentOverviewPanel>(3);

            m_LeaguesPanel.TournamentSelected += OnTournamentSelected;
            m_LeaguesPanel.LeagueSelected += OnLeagueSelected;
            m_LeaguesPanel.FriendSelected += OnShowFriendsPanel;

            m_LeaderboardPanel.ShowLeaguesPanel += OnShowLeaguesPanel;
            m_LeaderboardPanel.TournamentFight += OnTournamentFight;
            // Leaderboard and proving panel fights both end in the same league lobby join.
            m_LeaderboardPanel.LobbyFight += OnLobbyFight;

            m_ProvingGroundsPanel.LobbyFight += OnLobbyFight;

            m_TournamentOverviewPanel.ShowLeaderboard += OnShowTournamentLeaderboard;
            m_TournamentOverviewPanel.LeaveTournament += OnLeaveTournament;

            m_Tournaments = new List<Tournament>();
            // The proving panel is not a RankingsPanel and gets no list. Each of the others
            // receives the same list object, not a copy, so a fetch by any of them updates what
            // this class reads.
            var panels = new List<RankingsPanel>() { m_LeaguesPanel, m_LeaderboardPanel, m_TournamentOverviewPanel };
            panels.ForEach((RankingsPanel r) => r.SetTournaments(m_Tournaments));

            if (GameState.User.Leaderboard.IsProving)
            {
                // Users still in proving are pointed at their proving panel, the same rule
                // OnLeagueSelected applies.
                m_PanelIndex = m_Panels.IndexOf(m_ProvingGroundsPanel);
            }
        }
        public override void BeginHud()
        {
            base.BeginHud();
            // The environment is hidden only after the transition ends; ToScreen shows it again
            // when this HUD moves away.
            BeginScreen(true, () => //do the actions that need to be done when the transition is finished
            {
                SceneController.Instance.Environment.SetActive(false);
            });
        }
        protected override void GoToPrevious()
        {
            // The proving panel goes straight back out of the screen. Other panels that are not
            // the leagues panel return to leagues, and back from leagues leaves as well.
            if (m_CurrentPanel == m_ProvingGroundsPanel)
            {
                LeaveScreen();
            }
            else if (m_CurrentPanel != m_LeaguesPanel)
            {
                JumpToPanel(m_LeaguesPanel);
            }
            else if (m_CurrentPanel == m_TournamentOverviewPanel)
            {
                OnShowTournamentLeaderboard();
            }
            else
            {
                LeaveScreen();
            }
        }
        protected override void Update()
        {
            base.Update();

            // Only once tournaments have been fetched.
            if (Input.GetKeyDown(KeyCode.Space) && m_Tournaments.Count > 0)
            {
                m_Tournaments[0].Test();
            }
        }

        #endregion

        protected override void LeaveScreen()
        {
            ToScreen<GymHud>(true, TransitionDirection.Forward);
        }
        protected override void ToScreen(string screen, string camera, TransitionDirection direction)
        {
            base.ToScreen(screen, camera, direction);
            // Undoes the hiding done in BeginHud, for whichever screen this HUD moves to.
            SceneController.Instance.Environment.SetActive(true);
        }

        void JoinLobby(Tournament tournament = null, string leagueId = null)
        {
            // There are two checks: the local flag first, then IsLoggedIn confirms through its
            // callback. Only a confirmed session spawns the lobby.
            if (GameState.User.Network.LoggedIn)
            {
                GameState.User.Network.IsLoggedIn((bool success) =>
                {
                    if (success)
                    {
                        // The screen change waits for SpawnLobby to call back; the tournament is
                        // null for league fights.
                        LobbyVersusHud.SpawnLobby(
                            () => ToScreen<LobbyVersusHud>(false, TransitionDirection.Forward),
                            tournament);
                    }
                    else
                    {
                        // A session that fails the check is logged out before the login menu
                        // opens, so the next sign-in starts from a logged-out state.
                        GameState.User.Network.Logout();
                        OnSideMenu(SideMenuBtn.Login);
                    }
                });
            }
            else
            {
                OnSideMenu(SideMenuBtn.Login);
            }
        }
    
        void OnTournamentSelected()
        {
            // Needs at least one tournament, because m_Tournaments[0] throws on an empty list. A
            // viewable tournament opens its leaderboard; any other opens the overview panel.
            var tournament = m_Tournaments[0];
            var isJoined = GameState.User.Tournaments.IsViewable(tournament);
            if (isJoined)
            {
                m_LeaderboardPanel.SetType(LeaderboardType.Tournament);
                JumpToPanel(m_LeaderboardPanel);
            }
            else
            {
                OnShowTournamentPanel();
            }
        }
        void OnLeagueSelected()
        {
            // Proving users see their proving bar instead of a league table.
            if (GameState.User.Leaderboard.IsProving)
            {
                JumpToPanel(m_ProvingGroundsPanel);
            }
            else
            {
                m_LeaderboardPanel.SetType(LeaderboardType.Leagues);
                JumpToPanel(m_LeaderboardPanel);
            }
        }

        void OnShowTournamentPanel()
        {
            JumpToPanel(m_TournamentOverviewPanel);
        }
        void OnShowLeaguesPanel()
        {
            JumpToPanel(m_LeaguesPanel);
        }
        void OnShowFriendsPanel()
        {
            m_LeaderboardPanel.SetType(LeaderboardType.Friends);
            JumpToPanel(m_LeaderboardPanel);
        }

        void OnLeaveTournament()
        {
            // Leaving a tournament also resets the leaderboard type, so the leaderboard doesn't
            // reopen on the tournament table.
            m_LeaderboardPanel.SetType(LeaderboardType.Leagues);
            JumpToPanel(m_LeaguesPanel);
        }
        void OnShowTournamentLeaderboard()
        {
            m_LeaderboardPanel.SetType(LeaderboardType.Tournament);
            JumpToPanel(m_LeaderboardPanel);
        }

        void OnFriendPressed(LeaderboardUser user)
        {
            // Shows an info dialog with its primary button hidden; the Closing handler drops the
            // local reference.
            var dialog = CanvasSingleton<Dialogger>.Instance.Info();
            dialog.SetText("rankings-fight-get-user");
            dialog.ToggleBtnPrimary(false);
            dialog.Closing += () => { dialog = null; };
        }

        void OnTournamentFight()
        {
            // Sets up CombatInfo before joining; the arena comes from GetArena, which supplies a
            // fallback for tournaments without one.
            var combatInfo = Singleton<CombatInfo>.Instance;
            var tournament = m_Tournaments[0];
            combatInfo.ArenaType = tournament.GetArena();
            // One handler a request: it replaces an earlier request's and runs for one game.
            combatInfo.onStartTournamentGame -= m_OnStartTournamentGame;
            // The handler removes itself through the field, which still holds it when it runs. It
            // then marks the match as a tournament game and copies the sponsored flag captured
            // from this tournament.
            m_OnStartTournamentGame = () => 
            {
                combatInfo.onStartTournamentGame -= m_OnStartTournamentGame;
                combatInfo.Match.SetLocation(GameLocation.Tournament);
                combatInfo.Match.SetIsSponsoredTournament(tournament.IsSponsored);
            };
            combatInfo.onStartTournamentGame += m_OnStartTournamentGame;
            JoinLobby(tournament);
        }
        void OnLobbyFight()
        {
            // League fights pass no tournament, so no start hook is registered and the arena is
            // not changed here.
            var leagueId = GameState.User.Leaderboard.LeagueId;
            JoinLobby(null, leagueId);
        }

        #endregion
    }
}

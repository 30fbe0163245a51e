/*
 * Base behaviour for hub screens. It keeps the message, quest and sale-pack widgets in step with
 * game state, runs first-visit prompts, and sends the player on to combat, lobbies, dialogs and
 * other screens. Awake subscribes the message counters and arms a two-step task. That task runs
 * SpawnSponsor only after OnGottenDay (the server day reply requested in BeginHud) and
 * DoFirstTimeChecks (when the tutorial is complete) have each incremented it. ToScreen removes the
 * message subscriptions that Awake added. Screen entry and transitions wait for both the base HUD
 * and the friend panel before running their callbacks.
 */
namespace LanbeTia.Unity.Mmaf
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public abstract class HubHud : HudController
    {
        [SerializeField]
        protected NotificationButton m_BtnMessages;
        [SerializeField]
        protected NotificationButton m_BtnQuests;
        
        /// <summary>
        /// Found among the children in Awake, so the hierarchy must contain a SalePackTile;
        /// UpdateSalePack and OnSalePackSelected both rely on it.
        /// </summary>
        SalePackTile m_SalePack;
        /// <summary>
        /// Shared two-step gate: one step comes from OnGottenDay and one from DoFirstTimeChecks, in
        /// either order, and SpawnSponsor follows.
        /// </summary>
        Task m_LoadedAndGottenDayTask;

        protected override void Awake()
        {
            base.Awake();

            // These subscriptions are removed in ToScreen; each Awake without a matching ToScreen
            // would add another handler and recount unread messages once more per update.
            GameState.Fighter.Messages.MessagesUpdated += UpdateMessageHighlight;
            GameState.User.Messages.MessagesUpdated += UpdateMessageHighlight;
            
            m_SalePack = GetComponentInChildren<SalePackTile>();
            m_SalePack.SetSelectedHandler(OnSalePackSelected);
            // Closing the currency view can change which sale packs apply, so the tile is
            // refreshed then.
            m_TopBar.ClosingCurrency += UpdateSalePack;

            m_LoadedAndGottenDayTask = new Task(2, () =>
            {
                SpawnSponsor();
            });
        }

        protected override void Update()
        {
            base.Update();
            
            // Keyboard shortcuts open the Memphis challenge (Space) or the lobby-bot prompt
            // (Keypad8) directly, skipping the checks in DoFirstTimeChecks.
            if (Input.GetKeyDown(KeyCode.Space))
            {
            	SpawnMemphis();
            }
            if (Input.GetKeyDown(KeyCode.Keypad8))
            {
                SpawnBot();
            }
        }

        public override void BeginHud()
        {
            base.BeginHud();
            
            // The server reply arrives asynchronously; only success advances
            // m_LoadedAndGottenDayTask, so a failed request just logs a warning and the sponsor
            // prompt never fires.
            MonoSingleton<Kimura>.Instance.GetDay(OnGottenDay, ()=>
            {
                Debug.LogWarning("Could not Get the Day from the Server!\n");
            });

            // Quest state is refreshed before UpdateQuestHighlight reads the progress count below.
            QuestTracker.UpdateGameState();
            ToggleTutorialButtons();
            UpdateMessageHighlight();
            UpdateQuestHighlight();
            UpdateSalePack();
        }

        protected void UnloadAndBeginScreen(Action callback)
        {
            // The friend panel is hidden first, and after a 0.1 s wait all assets owned by this
            // HUD are unloaded before the screen is begun again with input enabled.
            HideScreenForLoading();

            this.WaitFor(0.1f, () =>
            {
                Assets.UnloadAll(this, () =>
                {
                    BeginScreen(true, callback);
                });
            });
        }

        protected virtual void HideScreenForLoading()
        {
            m_FriendPanel.SetActive(false);
        }

        protected override void BeginScreen(bool enableInput = true, Action callback = null)
        {
            // The callback waits for two steps: the friend panel's show animation and the base
            // screen entry.
            var task = new Task(2, callback);

            if (PrefabSingleton<TutorialManager>.Instance.IsComplete())
            {
                m_FriendPanel.SetActive(true);
                m_FriendPanel.Show(GetEntranceDirection(), task.Increment);
            }
            else
            {
                // With the tutorial unfinished the friend panel is not shown, so its step is
                // counted at once to keep the callback from stalling at one of two.
                task.Increment();
            }

            base.BeginScreen(enableInput, task.Increment);
        }

        public override void Transition(TransitionType type, TransitionDirection direction, Action callback)
        {
            // Transition completes only when both the base HUD and the friend panel have finished
            // theirs.
            var task = new Task(2, callback);
            base.Transition(type, direction, task.Increment);
            m_FriendPanel.Transition(type, direction, task.Increment);
        }

        protected override void ToScreen(string screen, string camera = null, TransitionDirection direction = TransitionDirection.Forward)
        {
            base.ToScreen(screen, camera, direction);
            
            // Fighter or User may already be null when leaving, so each unsubscribe is guarded.
            if (GameState.Fighter != null)
            {
                GameState.Fighter.Messages.MessagesUpdated -= UpdateMessageHighlight;
            }
            if (GameState.User != null)
            {
                GameState.User.Messages.MessagesUpdated -= UpdateMessageHighlight;
            }
        }

        protected void DoFirstTimeChecks()
        {
            if (PrefabSingleton<TutorialManager>.Instance.IsComplete())
            {
                // The gate only advances once the tutorial is complete, so the sponsor prompt
                // never appears during the tutorial.
                m_LoadedAndGottenDayTask.Increment();

                // Prompts are only chained when no dialog is open, so nothing here stacks on top
                // of an existing dialog.
                if (CanvasSingleton<Dialogger>.Instance.HasDialog == false)
                {
                    bool memphisShown = GameState.User.FirstTime.Has(FirstTime.MemphisShown);
                    bool isLoggedIn = GameState.User.Network.LoggedIn;

                    // Priority order: Memphis challenge (first time and logged in), then a review
                    // prompt, then the lobby bot, then any onboarding, then QuickFight onboarding,
                    // and finally TournamentFight onboarding.
                    if (memphisShown == false && isLoggedIn)
                    {
                        SpawnMemphis();
                    }
                    else
                    {
                        Device.CheckForReview(shown =>
                        {
                            if (shown)
                            {
                                // When the review prompt was shown, nothing else is spawned on
                                // this pass; only the sale tile is refreshed.
                                UpdateSalePack();
                            }
                            else if (GameState.User.Leaderboard.ShowBot)
                            {
                                SpawnBot();
                            }
                            else if (PrefabSingleton<OnboardingManager>.Instance.TrySpawnAny() == null )
                            {
                                // A null result from either onboarding call means nothing was
                                // spawned, which lets the chain fall through to the next option.
                                if (PrefabSingleton<TutorialManager>.Instance.Onboarding(TutorialArea.QuickFight, null) == null)
                                {
                                    PrefabSingleton<TutorialManager>.Instance.Onboarding(TutorialArea.TournamentFight);
                                }
                            }

                        });
                    }
                }
            }
        }

        protected void UpdateSalePack()
        {
            // The tile stays hidden until the tutorial is complete, and also when the stock has no
            // sale packs.
            if (PrefabSingleton<TutorialManager>.Instance.IsComplete() == false)
            {
                m_SalePack.SetActive(false);
            }
            else
            {
                var packs = Singleton<Data>.Instance.Stock.GetSalePacks(true);

                if (packs.Count > 0)
                {
                    // Only the first pack returned is shown; for example, with three packs only
                    // packs[0] is displayed.
                    m_SalePack.Initialise(packs[0]);
                }
                else
                {
                    m_SalePack.SetActive(false);
                }
            }
        }

        protected virtual void OnQuestClaimed()
        {

        }

        protected void SpawnSponsor()
        {
            // The sponsor menu opens only when no dialog is up and the user has not claimed today
            // but is able to.
            if (CanvasSingleton<Dialogger>.Instance.HasDialog == false)
            {
                var sponsors = GameState.User.Sponsors;

                if (sponsors.HasClaimedToday() == false
                    && sponsors.CanClaimToday())
                {
                    OnSideMenu(SideMenuBtn.Sponsors);
                }
            }
        }

        protected void ToggleTutorialButtons()
        {
            // The messages button and the friend panel share one rule: visible only after the
            // tutorial.
            bool show = PrefabSingleton<TutorialManager>.Instance.IsComplete();

            m_BtnMessages.SetActive(show);
            m_FriendPanel.SetActive(show);
        }

        void UpdateMessageHighlight()
        {
            // Unread counts from the fighter and the user are summed; for example, 2 fighter and 3
            // user messages show a badge of 5.
            int notifications = GameState.Fighter.Messages.UnreadCount();
            notifications += GameState.User.Messages.UnreadCount();
            m_BtnMessages.SetNotificationCount(notifications);
        }

        void UpdateQuestHighlight()
        {
            int count = GameState.User.Quests.GetQuestProgressCount();
            m_BtnQuests.SetNotificationCount(count);
        }

        void SpawnMemphis()
        {
            // The flag is set before the dialog opens, so the challenge is offered at most once
            // even if the player declines.
            GameState.User.FirstTime.Finish(FirstTime.MemphisShown);
            var memphis = Singleton<Data>.Instance.Fighter.GetInfo("fig933");

            var dialog = CanvasSingleton<Dialogger>.Instance.Confirm();
            dialog.SetTitle("server-challenge");
            dialog.SetText("server-challenge-request", "Memphis");
            dialog.SetBtnPrimaryText("server-challenge-accept");
            dialog.SetBtnSecondaryText("server-challenge-decline");
            // Only the accept button has a handler here; declining just closes the dialog without
            // starting anything.
            dialog.BtnPrimary += () =>
            {
                Singleton<MMAFAnalytics>.Instance.Memphis();
                // Both buttons are disabled first so further presses can't start a second game
                // while the scene change runs.
                dialog.ToggleBtnPrimary(false);
                dialog.ToggleBtnSecondary(false);
                
                var memphisProfile = new FighterProfile(memphis);
                var user = new UserProfile();
                user.SetName("Memphis", false);
                memphisProfile.Initialise(user);
                // The opponent profile is built locally with the display name Memphis and goes
                // into CombatInfo before the offline bot game starts, so the arena loads with it
                // already set.
                Singleton<CombatInfo>.Instance.Opponent = memphisProfile;
                Singleton<CombatInfo>.Instance.StartOfflineBotGame(AiType.EasyThoughtful);
                
                // The challenger is also added to the NPC friend list, with a server check
                // requested.
                GameState.User.Friends.Add(FriendList.Npc, "fig933", checkServer: true);
                dialog.Close();
                ToEnvironment(Singleton<CombatInfo>.Instance.ArenaScene, TransitionDirection.Backward, () =>
                {
                    ToScreen<CombatHud>();
                }, true);

            };
        }

        void SpawnBot()
        {
            // The leaderboard bot is reset before the prompt; accepting joins the lobby for the
            // user's current league.
            GameState.User.Leaderboard.ResetBot(true);

            var dialog = CanvasSingleton<Dialogger>.Instance.Confirm();
            dialog.SetTitle("server-lobbywait");
            dialog.SetText("server-lobbywait");
            dialog.SetBtnPrimaryText("server-challenge-accept");
            dialog.SetBtnSecondaryText("server-challenge-decline");
            dialog.BtnPrimary += () =>
            {
                dialog.Close();
                string leagueId = GameState.User.Leaderboard.LeagueId;
                JoinLobby(leagueId: leagueId);
            };
        }

        void OnGottenDay(int serverDay, int secondsTillNextDay)
        {
            GameState.User.SetDay(serverDay, secondsTillNextDay);
            m_LoadedAndGottenDayTask.Increment();
        }

        void JoinLobby(Tournament tournament = null, string leagueId = null)
        {
            // A local logged-in flag is not enough: the server is asked again, and on failure the
            // user is logged out and sent to the login menu.
            if (GameState.User.Network.LoggedIn)
            {
                GameState.User.Network.IsLoggedIn((bool success) =>
                {
                    if (success)
                    {
                        LobbyVersusHud.SpawnLobby(() =>
                        {
                            // The lobby is spawned first; the screen switches to LobbyVersusHud
                            // only once spawning reports back.
                            ToScreen<LobbyVersusHud>(false);
                        }, tournament);
                    }
                    else
                    {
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

        public void OnBtnMessages(Interaction eventData)
        {
            var dialog = CanvasSingleton<Dialogger>.Instance.Message();
            // While the message dialog is open, each refresh updates the unread badge and the top
            // bar.
            dialog.Refresh += UpdateMessageHighlight;
            dialog.Refresh += UpdateTopBar;
            dialog.Closed += PlayHudMusic;
            dialog.ToScreen += (environment, screen) => 
            {
                // PlayHudMusic is detached before closing, so jumping to another screen does not
                // restart the hub music on the way out.
                dialog.Closed -= PlayHudMusic;
                dialog.Close();

                // The current environment's type name is compared with the requested environment;
                // a different one loads its scene before showing the screen, otherwise the screen
                // is shown in place.
                if (MonoSingleton<SceneController>.Instance.Environment.GetType().Name != environment)
                {
	                string scene = EnvironmentController.GetSceneName(environment);
	                ToEnvironment(scene, TransitionDirection.Forward, () =>
	                {
	                	ToScreen(screen);	
	                }, true);
                }
                else
                {
                	ToScreen(screen);
                }
                
            };
        }

        public void OnBtnQuests(Interaction eventData)
        {
            var dialog = CanvasSingleton<Dialogger>.Instance.Quest();
            // Claiming a quest runs the overridable OnQuestClaimed hook and refreshes the top bar;
            // the quest badge is recounted as the dialog closes.
            dialog.QuestClaimed += OnQuestClaimed;
            dialog.QuestClaimed += UpdateTopBar;
            dialog.Closing += UpdateQuestHighlight;
            dialog.Closed += PlayHudMusic;
        }

        void PlayHudMusic()
        {
            PrefabSingleton<MusicMan>.Instance.ToScreen();
        }
        
        void OnSalePackSelected(ITile iTile)
        {
            // The handler is only registered on SalePackTile, so the cast takes the pack from the
            // selected tile.
            var pack = (iTile as SalePackTile).Item;

            // Incentive packs grant free currency of their main type directly; other packs open a
            // purchase dialog that refreshes the sale tile and the top bar as it closes.
            if (pack.IsIncentive)
            {
                IncentiveManager.OnFreeCurrency(pack.GetMainType(), UpdateTopBar);
            }
            else
            {
                var dialog = CanvasSingleton<Dialogger>.Instance.SalePackDialog();
                dialog.Closing += UpdateSalePack;
                dialog.Closing += UpdateTopBar;
                dialog.Initialise(pack);
            }
        }
    }
}

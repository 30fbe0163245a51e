using System;
using System.Collections;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Base of a screen. The <see cref="SceneController"/> spawns it and calls
    /// <see cref="BeginHud"/>; <see cref="BeginScreen"/> plays it in, and <see cref="ToScreen"/>
    /// plays it out and hands over to the next screen. Its top bar's back button goes to the
    /// previous screen and its side menu opens the matching dialog.
    /// </summary>
    public abstract class HudController : MonoBehaviour, ITransitionable
    {
        #region Fields
        [SerializeField] protected HudPanel m_FriendPanel;

        protected RectTransform m_Transform;
        protected TopBar m_TopBar;

        private AnimationPlayer m_Animation;
        private TransitionDirection m_EntranceDirection = TransitionDirection.Forward;
        private bool m_IsLeaving;
        #endregion

        #region Properties
        /// <summary>Whether pending toasts pop up on this screen.</summary>
        protected virtual bool AllowToast { get { return true; } }

        /// <summary>Whether entering this screen is recorded as a crash-report breadcrumb.</summary>
        protected virtual bool LeaveBreadcrumb { get { return true; } }

        /// <summary>Whether this screen acts on the campaigns and redirects pushed by the server, and reads the player's inbox while it is up.</summary>
        protected virtual bool HandleServerMessages { get { return true; } }

        /// <summary>Whether the network activity icon may show on this screen.</summary>
        protected virtual bool AllowNetworkIcon { get { return false; } }
        #endregion

        #region Unity
        protected virtual void Awake()
        {
            m_Transform = transform.ToRect();
            m_Animation = GetComponent<AnimationPlayer>();
            m_TopBar = GetComponentInChildren<TopBar>(true);

            if (m_TopBar != null)
            {
                m_TopBar.GoBack += GoToPrevious;
                m_TopBar.SideMenu += OnSideMenu;
            }
        }

        /// <summary>The device's back key closes the open dialog, or else goes back a screen.</summary>
        protected virtual void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                var dialogger = CanvasSingleton<Dialogger>.Instance;
                if (dialogger.HasCloseableDialog())
                    dialogger.CloseDialog();
                else if (!dialogger.HasDialog && !m_IsLeaving)
                    GoToPrevious();
            }
        }
        #endregion

        #region Methods/Public
        /// <summary>Sets the screen up once it is spawned.</summary>
        public virtual void BeginHud()
        {
            if (LeaveBreadcrumb)
                Debugger.LeaveBreadcrumb(GetType().Name);

            CanvasSingleton<Server>.Instance.ToggleIconAllowed(AllowNetworkIcon);

            if (HandleServerMessages)
            {
                HandlePushedMessages();
                StartCoroutine(PollServerMessages());
            }

            UpdateTopBar();
        }

        /// <summary>Plays the top bar and the screen's own animation, calling back when both are done.</summary>
        public virtual void Transition(TransitionType type, TransitionDirection direction, Action callback)
        {
            var task = new Task(2, callback);

            if (m_TopBar != null)
                m_TopBar.Transition(type, direction, task.Increment);
            else
                task.Increment();

            if (m_Animation != null)
                m_Animation.Play(type, direction, task.Increment);
            else
                task.Increment();
        }

        public void PopupToast()
        {
            if (AllowToast)
                CanvasSingleton<Toaster>.Instance.PopupToast();
        }
        #endregion

        #region Methods/Protected
        /// <summary>Plays the screen in from the side it was entered, then lets input through and pops any toast.</summary>
        protected virtual void BeginScreen(bool enableInput = true, Action callback = null)
        {
            PrefabSingleton<ButtonManager>.Instance.ToggleInput(false);
            Transition(TransitionType.Enter, m_EntranceDirection, () =>
            {
                if (enableInput)
                    PrefabSingleton<ButtonManager>.Instance.ToggleInput(true);
                PopupToast();
                callback.AttemptInvoke();
            });
        }

        protected TransitionDirection GetEntranceDirection()
        {
            return m_EntranceDirection;
        }

        /// <summary>Plays the screen out and replaces it with the screen of that name, moving the scene camera to the camera point of that name.</summary>
        protected virtual void ToScreen(string screen, string camera = null, TransitionDirection direction = TransitionDirection.Forward)
        {
            if (m_IsLeaving)
                return;

            m_IsLeaving = true;
            PrefabSingleton<ButtonManager>.Instance.ToggleInput(false);
            Transition(TransitionType.Exit, direction, () => MonoSingleton<SceneController>.Instance.ToScreen(screen, camera, direction));
        }

        /// <summary>Goes to the screen of type T, moving the scene camera to its camera point unless told not to.</summary>
        protected void ToScreen<T>(bool moveCamera = true, TransitionDirection direction = TransitionDirection.Forward) where T : HudController
        {
            ToScreen(typeof(T).Name, moveCamera ? typeof(T).Name : null, direction);
        }

        /// <summary>Plays the screen out, then loads the environment scene behind the loading dialog and calls back.</summary>
        protected void ToEnvironment(string scene, TransitionDirection direction, Action callback, bool fadeLoading)
        {
            PrefabSingleton<ButtonManager>.Instance.ToggleInput(false);
            Transition(TransitionType.Exit, direction, () =>
                CanvasSingleton<Dialogger>.Instance.Loading(fadeLoading, () =>
                    MonoSingleton<SceneController>.Instance.LoadEnvironment(scene, callback)));
        }

        /// <summary>Goes back to the previous screen.</summary>
        protected virtual void LeaveScreen()
        {
            string previous = MonoSingleton<SceneController>.Instance.PreviousHud;
            if (previous != null)
                ToScreen(previous, previous, TransitionDirection.Backward);
        }

        /// <summary>What the back button does.</summary>
        protected virtual void GoToPrevious()
        {
            LeaveScreen();
        }

        protected void UpdateTopBar()
        {
            if (m_TopBar != null)
                m_TopBar.UpdateFields();
        }

        /// <summary>Opens what the side menu entry stands for.</summary>
        protected virtual void OnSideMenu(SideMenuBtn btn)
        {
            var dialogger = CanvasSingleton<Dialogger>.Instance;
            switch (btn)
            {
                case SideMenuBtn.Switch:
                    ToScreen<FighterManagementHud>();
                    break;
                case SideMenuBtn.Sponsors:
                    dialogger.Sponsors().Closed += UpdateTopBar;
                    break;
                case SideMenuBtn.History:
                    dialogger.MatchHistory();
                    break;
                case SideMenuBtn.Login:
                    dialogger.Login(UpdateTopBar);
                    break;
                case SideMenuBtn.Logout:
                    GameState.User.Network.Logout();
                    UpdateTopBar();
                    break;
                case SideMenuBtn.Settings:
                    dialogger.Settings();
                    break;
                case SideMenuBtn.Help:
                    dialogger.Help();
                    break;
                case SideMenuBtn.Credits:
                    dialogger.Credits();
                    break;
            }
        }
        #endregion

        #region Methods/Private
        internal void SetEntranceDirection(TransitionDirection direction)
        {
            m_EntranceDirection = direction;
        }

        /// <summary>Fetches the campaigns pushed meanwhile and follows a pushed redirect to its screen.</summary>
        private void HandlePushedMessages()
        {
            if (PushHandler.CampaignPending)
                PushHandler.GetCampaigns(UpdateTopBar, null);

            if (PushHandler.Redirect)
            {
                string location = PushHandler.RedirectLocation;
                PushHandler.ResetRedirect();
                if (location != GetType().Name && Resources.Load<GameObject>(location) != null)
                    ToScreen(location);
            }
        }

        /// <summary>Reads the player's inbox at the server's poll interval, one poll at a time, while the screen is up.</summary>
        private IEnumerator PollServerMessages()
        {
            Kimura.Instance.GetConfig();
            while (true)
            {
                yield return new WaitForSeconds(Kimura.FightPollTime);
                bool done = false;
                Kimura.Instance.PollMessages(OnChallengeOpened, () => done = true);
                while (!done)
                    yield return null;
            }
        }

        /// <summary>A challenge that came in: once its match is found, the screen goes to the fight.</summary>
        private void OnChallengeOpened(ChallengeDialog dialog)
        {
            dialog.FoundMatch += () =>
            {
                dialog.Close();
                ToEnvironment(Singleton<CombatInfo>.Instance.ArenaScene, TransitionDirection.Backward, () => ToScreen<CombatHud>(), true);
            };
        }
        #endregion
    }
}

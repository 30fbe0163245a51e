/*
 * Start scene that sets up the game's services and data in stages, then moves to the title screen.
 * Awake picks the UI language from the device, and that language is used for the asset database
 * and the localiser. BeginHud does the synchronous setup and starts the BeginLoading coroutine
 * once the asset database is ready. The coroutine spaces its steps with short waits and counts
 * three steps (video ads, offer wall and its own end) before OnInitialSetupComplete. That method
 * waits on plugin setup and sound preloading before LeaveScreen opens the breakout environment and
 * TitleHud.
 */
namespace LanbeTia.Unity.Mmaf
{
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    using GameAnalyticsSDK;

    public class StartHud : HudController
    {
        /// <summary>
        /// Static and public, so other screens can read the language chosen here; it defaults to
        /// English.
        /// </summary>
        public static LanguageType Language = LanguageType.English;
        
        [SerializeField]
        LocalisationData m_Localisation;
        [SerializeField]
        DataHolder m_Data;
        Text m_TxtLegal;

        protected override bool AllowToast
        {
            get { return false; }
        }

        protected override bool LeaveBreadcrumb
        {
            get { return false; }
        }

        protected override bool HandleServerMessages
        {
            get { return false; }
        }


        protected override void Awake()
        {
            base.Awake();

            DefineLanguageByDevice();
            m_TxtLegal = m_Transform.FindComponent<Text>("TxtLegal");
        }

        static void DefineLanguageByDevice()
        {
            // Portuguese maps to Brazilian Portuguese and Spanish to Spanish; every other system
            // language falls back to English.
            if (Application.systemLanguage == SystemLanguage.Portuguese)
            {
                Language = LanguageType.BrazilianPortuguese;
            }
            else if (Application.systemLanguage == SystemLanguage.Spanish)
            {
                Language = LanguageType.Spanish;
            }
            else
            {
                Language = LanguageType.English;
            }
        }

        void Start()
        {
            BeginHud();
        }

        public override void BeginHud()
        {
            Debug.Log("Unbiased time: " + Game.Time.ToUniversalTime() + "\n");

            // Each of these objects must already be in the scene, since FindObjectOfType's result
            // is used directly and moved under the shared singleton parent.
            SetParentOfMono<GameAnalytics>();
            SetParentOfMono<com.adjust.sdk.Adjust>();
            SetParentOfMono<UnbiasedTime>();
            SetParentOfMono<Bugsnag>();
            
            Transition(TransitionType.Enter, TransitionDirection.Forward, null);

            Device.Initialise();
            MonoSingleton<Game>.Instance.ComputeDeviceScale();

            MonoSingleton<CameraMan>.Instance.Initialise();
            MonoSingleton<SceneController>.Instance.Initialise();
            Assets.InitialiseDatabase(Language, () =>
            {
                StartCoroutine(BeginLoading());
            });
        }

        IEnumerator BeginLoading()
        {
            // The three steps are the VideoAds and OfferWall initialise callbacks plus the final
            // Increment at the end of this coroutine.
            var task = new Task(3, OnInitialSetupComplete);

            //load assets used during game
            MonoSingleton<SceneController>.Instance.Initialise(this);

            //Load Dependancies for fast fetching
            Singleton<Localiser>.Instance.Initialise(Language, m_Localisation);
            
            // Each 0.1 s wait between groups spreads the setup over several frames instead of
            // doing it all in one.
            yield return GetLoadDelay();
            m_TxtLegal.LocaliseText("legal-text");
            
            // Data loading is awaited, so game state, the play session and preferences are only
            // set up once it has finished.
            yield return StartCoroutine(Singleton<Data>.Instance.Initialise(m_Data));
            MonoSingleton<GameState>.Instance.Initialise();
            GameState.User.OnNewPlaySession();
            Prefs.LoadFromPrefs();
            
            yield return GetLoadDelay();
            DependantSingleton<VideoAds>.Instance.Initialise(task.Increment);
            DependantSingleton<OfferWall>.Instance.Initialise(task.Increment);
            Singleton<InterstitialAdManager>.Instance.Initialise();
            PrefabSingleton<ButtonManager>.Instance.Initialise();
            // Buttons are initialised with input switched off for the rest of loading.
            PrefabSingleton<ButtonManager>.Instance.ToggleInput(false);
            
            yield return GetLoadDelay();
            CanvasSingleton<MinigameManager>.Instance.Initialise();
            CanvasSingleton<Dialogger>.Instance.Initialise();
            CanvasSingleton<Toaster>.Instance.Initialise();
            CanvasSingleton<Server>.Instance.Initialise();

            yield return GetLoadDelay();
            MonoSingleton<Debugging.DebugMenu>.Instance.Hide();

            task.Increment();
        }

        void OnInitialSetupComplete()
        {
            // LeaveScreen runs only after both plugin setup and common sound loading have reported
            // back.
            var task = new Task(2, LeaveScreen);
            InitialisePlugins(task.Increment);
            LoadCommonAssets(task.Increment);
        }
        
        void InitialisePlugins(Action callback)
        {
            var task = new Task(1, callback);

            //initialise Billing
            DependantSingleton<Billing>.Instance.Initialise(task.Increment);

            //initialise Ad Providers
            DependantSingleton<VideoAds>.Instance.Initialise(task.Increment);
            DependantSingleton<OfferWall>.Instance.Initialise(task.Increment);
        }

        void LoadCommonAssets(Action callback)
        {
            var task = new Task(2, callback);
            // Each preloaded button sound is one of the two steps that must finish before the
            // callback runs.
            PrefabSingleton<SFXManager>.Instance.PreloadClip(ButtonSfx.Primary, ()=>
            {
                task.Increment();
            });
            PrefabSingleton<SFXManager>.Instance.PreloadClip(ButtonSfx.Secondary,()=>
            {
                task.Increment();
            });
        }

        protected override void LeaveScreen()
        {
            Singleton<NotificationManager>.Instance.CheckForNotificationData();

            // Any dialog left from loading is destroyed after the environment loads and before the
            // title screen is shown.
            ToEnvironment("BreakoutEnvironment", TransitionDirection.None, () =>
            {
                CanvasSingleton<Dialogger>.Instance.DestroyDialog();
                ToScreen<TitleHud>();
            }, false);
        }

        public static YieldInstruction GetLoadDelay()
        {
            // A new 0.1 s wait is created on each call, so every yield in BeginLoading waits its
            // full duration.
            return new WaitForSeconds(0.1f);
        }

        static void SetParentOfMono<T>() where T : MonoBehaviour
        {
            T mono = FindObjectOfType<T>();
            mono.transform.SetParent(SingletonParent.GetParent());
        }
    }
}

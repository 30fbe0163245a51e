/*
 * Holds app-wide state in a Unity singleton. It turns Unity's pause callbacks into
 * ApplicationPaused and ApplicationResumed events, creates a disabled EventSystem at start, and
 * measures the screen to scale UI and input against a 1280x720 design size. Scale is computed
 * lazily in Update, and ScaleCanvas and GetInputPosition read the values it produces.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    public class Game : MonoSingleton<Game>
    {
        public const string BlankTag = "Untagged";
        public const double TargetAspect = 1280d/720d;
        public const int TargetHeight = 720;
        public const int TargetWidth = 1280;
        private GameObject m_EventSystem;

        /// <summary>
        /// Both events start with an empty handler, so raising them needs no null check.
        /// </summary>
        public event Action ApplicationResumed = () => { };
        public event Action ApplicationPaused = () => { };

        public static DateTime Time
        {
            get { return GetTimeNow(); }
        }

        public static DateTime ServerReset { get; set; }

        public static int VersionInt
        {
            get { return Version.GetVersionInt(); }
        }

        public static string Version
        {
            get { return Application.version; }
        }

        public static string ServerVersion { get; set; }

        public static int ServerVersionInt { get; set; }

        public bool BatterySaving { get; private set; }

        public double Aspect { get; private set; }
        public double Scale { get; private set; }
        public double Height { get; private set; }
        public double Width { get; private set; }

        private void OnApplicationQuit()
        {
            Debugger.LeaveBreadcrumb("Application Quit");
            if (Kimura.Instance.Challenge != null)
            {
                if (CombatInfo.Instance.Match != null)
                {
                    if (CombatInfo.Instance.Match.Type != MatchType.Spectate)
                    {
                        Debug.Log("Quit In a match!!");
                        Kimura.Instance.QuitMatch();
                    }
                }
            }
        }

        private void OnApplicationPause(bool paused)
        {
            Debugger.LeaveBreadcrumb("Application Paused");
            // Nothing is raised while the loading scene is current, not even IronSource's pause
            // call.
            if (SceneController.GetCurrentSceneIndex() != SceneController.Index.LOADING)
            {
                if (paused)
                {
                    ApplicationPaused.AttemptInvoke();
                }
                
                else
                {
                    ApplicationResumed.AttemptInvoke();
                }

                IronSource.Agent.onApplicationPause(paused);
            }
        }

        private void Start()
        {
            Debugger.LeaveBreadcrumb("Application Start");
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            m_EventSystem = new GameObject("EventSystem");
            m_EventSystem.AddComponent<EventSystem>();
            m_EventSystem.AddComponent<StandaloneInputModule>();
            m_EventSystem.transform.SetParent(transform, false);
            // UI input is ignored until ToggleEventSystem(true) is called. That call needs Start
            // to have run first, since m_EventSystem is null before it.
            ToggleEventSystem(false);
        }

        private void Update()
        {
            // Scale stays zero until the first Update measures the screen. After that it is
            // recomputed only when ComputeDeviceScale is called again.
            if (Scale == 0)
            {
                ComputeDeviceScale();
            }
        }

        public void ToggleEventSystem(bool state)
        {
            m_EventSystem.SetActive(state);
        }

        public void ToggleBatteryMode(bool state)
        {
            BatterySaving = state;
        }

        public void ComputeDeviceScale()
        {
            Height = Screen.height;
            Width = Screen.width;
            Aspect = Width/Height;
            // On a 1920x1080 screen, Aspect is about 1.78 and Scale is 1080/720 = 1.5.
            Scale = Height/TargetHeight;
        }

        public void ScaleCanvas(Canvas canvas)
        {
            var scaler = canvas.GetComponent<CanvasScaler>();

            // Only screens wider than 16:9 use Expand. A 2340x1080 screen (Aspect about 2.17)
            // expands, while a screen at exactly 16:9, or a 4:3 screen (1.33), shrinks.
            if (Aspect > TargetAspect)
            {
                scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
                return;
            }

            scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Shrink;
        }

        public Vector3 GetInputPosition()
        {
            // Converts screen pixels to design units: with Scale 1.5, a touch at (960, 540)
            // becomes (640, 360).
            return Input.mousePosition/(float) Scale;
        }

        public static void Quit()
        {
            Application.Quit();
        }

        private static DateTime GetTimeNow()
        {
            return UnbiasedTime.Instance.Now();
        }
    }
}

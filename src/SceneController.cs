using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Keeps track of the current screen (<see cref="Hud"/>) and of the environment shown
    /// behind it, spawns the next screen from its prefab (named after it) and loads environment
    /// scenes.
    /// </summary>
    public class SceneController : MonoSingleton<SceneController>
    {
        #region Types
        /// <summary>Build indices of the scenes.</summary>
        public enum Index
        {
            LOADING = 0,
        }
        #endregion

        #region Fields
        private readonly List<string> m_History = new List<string>();
        #endregion

        #region Properties
        public HudController Hud { get; private set; }

        public EnvironmentController Environment { get; private set; }

        /// <summary>The name of the screen the current one was reached from (null at the first).</summary>
        public string PreviousHud
        {
            get { return m_History.Count > 0 ? m_History[m_History.Count - 1] : null; }
        }
        #endregion

        #region Methods
        public static Index GetCurrentSceneIndex()
        {
            return (Index)SceneManager.GetActiveScene().buildIndex;
        }

        /// <summary>Finds the environment the first scene holds.</summary>
        public void Initialise()
        {
            if (Environment == null)
                Environment = FindObjectOfType<EnvironmentController>();
        }

        /// <summary>Takes the screen the first scene holds as the current one.</summary>
        public void Initialise(HudController hud)
        {
            Hud = hud;
        }

        public T GetEnvironment<T>() where T : EnvironmentController
        {
            return Environment as T;
        }

        /// <summary>Shows or hides the current screen's canvases.</summary>
        public void ToggleHud(bool state)
        {
            if (Hud != null)
            {
                foreach (Canvas canvas in Hud.GetComponentsInChildren<Canvas>(true))
                    canvas.enabled = state;
            }
        }

        /// <summary>
        /// Replaces the current screen with a new one from the prefab of that name and begins it:
        /// the dialogs of the screen before go (a loading dialog stays up until the new screen
        /// has begun).
        /// </summary>
        internal void ToScreen(string screen, string camera, TransitionDirection direction)
        {
            GameObject prefab = Resources.Load<GameObject>(screen);
            if (prefab == null)
            {
                Debug.LogError("No screen named " + screen);
                return;
            }

            var dialogger = CanvasSingleton<Dialogger>.Instance;
            dialogger.PurgeDialogs();

            if (Hud != null)
            {
                // Going back to the screen before drops it from the history.
                if (direction == TransitionDirection.Backward && screen == PreviousHud)
                    m_History.RemoveAt(m_History.Count - 1);
                else
                    m_History.Add(Hud.GetType().Name);
                Destroy(Hud.gameObject);
            }

            var hud = Utilities.Clone<HudController>(prefab);
            hud.name = prefab.name;
            hud.SetEntranceDirection(direction);
            Hud = hud;

            if (camera != null && Environment != null)
            {
                Transform point = Environment.transform.Find(camera);
                if (point != null)
                    MonoSingleton<CameraMan>.Instance.MoveTo(point);
            }

            PrefabSingleton<MusicMan>.Instance.ToScreen(screen);
            PrefabSingleton<AmbianceManager>.Instance.ToScreen(screen);
            hud.BeginHud();

            if (dialogger.ActiveDialog is LoadingDialog)
                dialogger.CloseDialog();
        }

        /// <summary>
        /// Loads the environment scene beside the screens, in place of the environment before, and
        /// takes its environment (from the prefab of that name when the scene holds none); calls
        /// back the next frame.
        /// </summary>
        internal void LoadEnvironment(string scene, Action callback)
        {
            EnvironmentController previous = Environment;
            if (previous != null)
                Destroy(previous.gameObject);

            SceneManager.LoadScene(scene, LoadSceneMode.Additive);
            Environment = Array.Find(FindObjectsOfType<EnvironmentController>(), e => e != previous);

            if (Environment == null)
            {
                GameObject prefab = Resources.Load<GameObject>(scene);
                if (prefab != null)
                    Environment = Utilities.Clone<EnvironmentController>(prefab);
            }

            this.WaitForFrame(callback);
        }
        #endregion
    }
}

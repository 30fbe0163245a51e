/*
 * Loading screen that runs on Android while the expansion file is checked, downloaded and loaded,
 * and on other platforms passes straight to the start scene. It turns each ObbLoader progress
 * report into a localised message and a progress bar, then leaves for the StartHud scene shortly
 * after the loader reports completion.
 */
namespace LanbeTia.Unity.Mmaf
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.SceneManagement;

    public class LoadingHud : HudController
    {
        [SerializeField]
        LocalisationData m_Localisation;

        ObbLoader m_ObbLoader;
        ProgressBar m_LoadingBar;
        Text m_TxtMessage;
        string m_ExpansionPath;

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
            // Child lookups below need m_Transform, so it is assigned here before they run.
            m_Transform = transform.ToRect();
            m_LoadingBar = m_Transform.FindComponent<ProgressBar>("LoadingBar");
            m_TxtMessage = m_Transform.FindComponent<Text>("TxtMessage");
            m_ObbLoader = GetComponent<ObbLoader>();
            // Subscribed before BeginHud starts the loader, so no progress report is missed.
            m_ObbLoader.ProgressHandler += OnObbProgress;
        }

        void Start()
        {
            BeginHud();
        }

        public override void BeginHud()
        {
            Singleton<Localiser>.Instance.Initialise(StartHud.Language, m_Localisation);
            m_TxtMessage.text = string.Empty;
            m_LoadingBar.SetActive(false);
            m_LoadingBar.IncreaseTo(0.0f);

            // The 0.1 s wait lets the reset text and hidden bar show before Android loading
            // starts.
            if (m_ObbLoader.RunningAndroid())
            {
                this.WaitFor(0.1f, m_ObbLoader.BeginLoading);
            }
            else
            {
                LeaveScreen();
            }
        }

        protected override void LeaveScreen()
        {
            // The scene is loaded by the StartHud type name, so a scene with exactly that name
            // must exist.
            SceneManager.LoadScene(typeof(StartHud).Name);
        }

        void OnObbProgress(ObbStatus status, float progress, WWW www)
        {
            var args = new object[] { };
            if (status == ObbStatus.DownloadingObb)
            {
                // The total is fixed; progress 0.5 gives 112.70 formatted as "113", and the total
                // formats as "225".
                float size = 225.40561f;
                string downloaded = (progress * size).ToString("N0");
                string total = size.ToString("N0");
                args = new object[] { downloaded, total };
            }

            // The status name picks the text key; for example, ObbStatus.DownloadFailed becomes
            // "loading-obb-downloadfailed".
            string key = "loading-obb-" + status.ToString().ToLower();
            bool showBar = status == ObbStatus.DownloadingObb;
            m_TxtMessage.LocaliseText(key, args);
            m_LoadingBar.SetActive(showBar);
            m_LoadingBar.IncreaseTo(progress);

            if (status == ObbStatus.Complete)
            {
                // The short delay keeps the completion message visible briefly before the scene
                // changes.
                this.WaitFor(0.2f, LeaveScreen);
            }
        }
    }
}

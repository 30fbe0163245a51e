/*
 * Makes sure the Android expansion file is in place before the game loads. BeginLoading reads the
 * package name and version code, checks that external storage is mounted, and builds the expected
 * main file path. An existing file completes at once; otherwise it is downloaded, written to disk
 * and opened, and then a helper Android activity is launched. Completion is reported when the
 * application resumes after that launch. Every step reports through ProgressHandler.
 */
namespace LanbeTia.Unity.Mmaf
{
    using System;
    using System.IO;
    using UnityEngine;

    public class ObbLoader : MonoBehaviour
    {
        /// <summary>
        /// Starting with an empty handler lets the loader raise the event even when nobody has
        /// subscribed.
        /// </summary>
        public event ObbProgressHandler ProgressHandler = (status, progress, www) => { };

        const string MountedMediaState = "mounted";

        AndroidJavaClass m_AndroidEnvironment;
        string m_ObbRootPath;
        string m_ObbFilePath;
        string m_ObbPackageName;
        int m_ObbVersion;
        bool m_WaitingForResume;

        void OnApplicationPause(bool paused)
        {
            Debug.Log("Application Paused: " + paused);

            // Only a resume that follows RunDummyActivity counts; the flag is cleared so a later
            // resume does not report completion again.
            if (paused == false && m_WaitingForResume)
            {
                m_WaitingForResume = false;
                OnComplete();
            }
        }

        public bool RunningAndroid()
        {
            //This is probably the simplest way to check if running on android.
            AndroidJavaClass build = new AndroidJavaClass("android.os.Build");
            // A class lookup that fails leaves a zero raw pointer, which is treated as not running
            // on Android.
            return build.GetRawClass() != IntPtr.Zero;
        }

        public void BeginLoading()
        {
            // The Environment class is stored first because the storage checks and path building
            // below call into it.
            m_AndroidEnvironment = new AndroidJavaClass("android.os.Environment");
            GetVersionAndPackage();
            CheckExternalStorage();
        }

        void CheckExternalStorage()
        {
            // Storage that is not mounted stops the flow here; only the StorageUnavailable status
            // is reported.
            if (IsExternalStorageAvailable() == false)
            {
                ProgressHandler(ObbStatus.StorageUnavailable, 0.0f, null);
            }
            else
            {
                ProgressHandler(ObbStatus.CheckingObb, 0.0f, null);
                m_ObbRootPath = GetObbRootPath();
                // Only the main file path is used; with package com.example.game at version 12 it
                // is <storage>/Android/obb/com.example.game/main.12.com.example.game.obb.
                m_ObbFilePath = GetObbFilePath(isPatch: false);
                Debug.Log("ExpPath: " + m_ObbRootPath + "\nMain: " + m_ObbFilePath);
                
                if (File.Exists(m_ObbFilePath))
                {
                    //obb has already been downloaded
                    Debug.Log("Obb already available, main: " + m_ObbFilePath.Substring(m_ObbRootPath.Length) + "\n");
                    // An existing file skips both the download and the helper activity and
                    // completes at once.
                    OnComplete();
                }
                else
                {
                    DownloadObbFromServer();
                }
            }
        }

        void DownloadObbFromServer()
        {
            var www = new WWW(GetObbDownloadPath());
            this.LoopForWeb(www, OnDownloadUpdate);
        }

        void OnDownloadUpdate(WWW www)
        {
            // Zero progress is not forwarded, so the bar only appears once bytes have started
            // arriving.
            if (www.progress > 0)
            {
                ProgressHandler(ObbStatus.DownloadingObb, www.progress, www);
            }

            //Check if we have finished downloading the obb.
            if (www.isDone)
            {
                if (string.IsNullOrEmpty(www.error) == false)
                {
                    Debug.LogError("Failed to download obb at url: " + www.url + " with error: \n" + www.error);
                    ProgressHandler(ObbStatus.DownloadFailed, 0.0f, www);
                }
                else //if we completed the download with no errors
                {
                    // The whole file is held in memory before being written to disk; the expansion
                    // folder may not exist yet on a first install.
                    Directory.CreateDirectory(m_ObbRootPath);
                    File.WriteAllBytes(m_ObbFilePath, www.bytes);
                    LoadObbFromStorage();
                }
                // The request is disposed once it is done, after either the error or the write
                // branch.
                www.Dispose();
            }
        }

        void LoadObbFromStorage()
        {
            string obbPath = "file:///" + m_ObbFilePath;
            // The written file is reopened through a file URL with a fixed cache version of 0.
            WWW www = WWW.LoadFromCacheOrDownload(obbPath, version: 0);
            this.LoopForWeb(www, OnLoadingUpdate);
        }
        
        void OnLoadingUpdate(WWW www)
        {
            ProgressHandler(ObbStatus.LoadingObb, www.progress, www);
            
            //Check if we have finished reading the file.
            if (www.isDone)
            {
                if (string.IsNullOrEmpty(www.error) == false)
                {
                    Debug.LogError("Failed to open obb at path: " + www.url + " with error: \n" + www.error);
                    ProgressHandler(ObbStatus.LoadingFailed, 0.0f, www);
                }
                else
                {
                    // The flag is set before the activity launches, so the pause and resume it
                    // causes are caught by OnApplicationPause.
                    m_WaitingForResume = true;
                    RunDummyActivity();
                }
            }
        }
        
        void OnComplete()
        {
            ProgressHandler(ObbStatus.Complete, 1.0f, null);
        }

        void GetVersionAndPackage()
        {
            using (var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                var activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
                m_ObbPackageName = activity.Call<string>("getPackageName");

                var packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
                var packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", m_ObbPackageName, 0);
                m_ObbVersion = packageInfo.Get<int>("versionCode");
            }
        }

        bool IsExternalStorageAvailable()
        {
            string state = m_AndroidEnvironment.CallStatic<string>("getExternalStorageState");
            // Only the exact "mounted" state counts as usable storage.
            return state == MountedMediaState;
        }

        string GetObbRootPath()
        {
            using (var externalStorageDirectory = m_AndroidEnvironment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
            {
                string baseObbPath = externalStorageDirectory.Call<string>("getPath");
                return string.Format("{0}/{1}/{2}", baseObbPath, "Android/obb", m_ObbPackageName);
            }
        }

        string GetObbFilePath(bool isPatch)
        {
            string type = isPatch ? "patch" : "main";
            return string.Format("{0}/{1}.{2}.{3}.obb", m_ObbRootPath, type, m_ObbVersion, m_ObbPackageName);
        }

        string GetObbDownloadPath()
        {
            // The file name, including its leading slash, is cut from the local path and appended
            // to the download host, e.g. "/main.12.com.example.game.obb".
            string obbFileName = m_ObbFilePath.Substring(m_ObbRootPath.Length);
            return "https://obb.gamestudio.example" + obbFileName;
        }

        static void RunDummyActivity()
        {
            using (var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                var activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
                var dummyClass = new AndroidJavaClass("com.lanbetia.dummy.DummyActivity");
                dummyClass.CallStatic("launch", activity);
            }
        }
    }
}

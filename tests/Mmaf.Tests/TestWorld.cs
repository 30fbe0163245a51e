using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using BestHTTP;
using GameServer;
using LanbeTia.Unity;
using LanbeTia.Unity.Mmaf;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mmaf.Tests
{
    /// <summary>
    /// Starts each test from a clean engine (no objects, time zero, empty player prefs in a new
    /// folder) and, when asked, with the game server stand-in on a free loopback port that the
    /// game's fixed hosts are mapped to.
    /// </summary>
    public abstract class TestWorld : IDisposable
    {
        private RunningServer m_Server;

        /// <summary>The errors and exceptions the game logged during the test.</summary>
        protected readonly List<string> m_Errors = new List<string>();

        protected TestWorld()
        {
            Engine.Reset();
            string folder = Path.Combine(Path.GetTempPath(), "mmaf-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
            PlayerPrefs.DeleteAll();
            Application.logMessageReceived += OnLog;
            LoadTexts(LanguageType.English);
        }

        /// <summary>Loads the shipped texts (Localisation/English) for the language, as the boot does.</summary>
        protected static void LoadTexts(LanguageType language)
        {
            var data = new LocalisationData();
            typeof(LocalisationData).GetField("m_English", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(data, Resources.Load<TextAsset>("Localisation/English"));
            Singleton<Localiser>.Instance.Initialise(language, data);
        }

        /// <summary>The game server stand-in, started on first use.</summary>
        protected RunningServer Server
        {
            get
            {
                if (m_Server == null)
                {
                    m_Server = ServerHost.Start(0);
                    Environment.SetEnvironmentVariable("MMAF_HOST_MAP", m_Server.HostMap);
                }
                return m_Server;
            }
        }

        /// <summary>A loopback port with nothing listening on it.</summary>
        protected static int ClosedPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Sends the game's server host to a port of this machine (the reachability probe stays on the stand-in).</summary>
        protected void MapApi(int port)
        {
            Environment.SetEnvironmentVariable(HTTPRequest.HostMapVariable,
                "api.fight-server.example=127.0.0.1:" + port + ",www.google.com=127.0.0.1:" + Server.Port);
        }

        /// <summary>Runs frames until the condition holds; past maxFrames it goes on, paced slower, until a generous real-time bound, so that a late reply on a busy machine still arrives (false after both).</summary>
        protected static bool RunUntil(Func<bool> condition, int maxFrames = 600)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (int i = 0; i < maxFrames || clock.ElapsedMilliseconds < 20000; i++)
            {
                if (condition())
                {
                    return true;
                }
                Engine.Step();
                System.Threading.Thread.Sleep(i < maxFrames ? 2 : 20);
            }
            return condition();
        }

        /// <summary>Runs the frames, pacing real time a little as RunUntil does: a wait on the frame loop alone, or to see that something does not happen.</summary>
        protected static void RunFrames(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Engine.Step();
                System.Threading.Thread.Sleep(2);
            }
        }

        /// <summary>Presses and releases the pointer at the button's place on the screen, a frame each, as the player taps it.</summary>
        protected static void Tap(Component button)
        {
            TapAt(Engine.ScreenPointOf((RectTransform)button.transform));
        }

        /// <summary>Presses and releases the pointer at the screen point, a frame each.</summary>
        protected static void TapAt(Vector2 point)
        {
            Engine.SetMouse(point, true);
            Engine.Step();
            Engine.SetMouse(point, false);
            Engine.Step();
        }

        /// <summary>The device's back key, once, then a second of frames.</summary>
        protected static void Back()
        {
            Engine.SetKey(KeyCode.Escape, true);
            Engine.Step();
            Engine.SetKey(KeyCode.Escape, false);
            RunFrames(30);
        }

        protected void AssertNoErrors()
        {
            Assert.True(m_Errors.Count == 0, string.Join("\n", m_Errors));
        }

        private void OnLog(string text, string stack, LogType type)
        {
            if (type == LogType.Exception || type == LogType.Error)
            {
                m_Errors.Add(text + " " + stack);
            }
        }

        public virtual void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            Engine.Reset();
            if (m_Server != null)
            {
                m_Server.Dispose();
                Environment.SetEnvironmentVariable("MMAF_HOST_MAP", null);
            }
        }
    }
}

// Part of a plain stand-in for the Unity engine: Debug, Application, PlayerPrefs, Screen and SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>The kind of a log message.</summary>
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    /// <summary>An error raised by the engine.</summary>
    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>An engine object was used after it was destroyed.</summary>
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }

    /// <summary>
    /// Logging: prints to Console.Out ("[Warning] "/"[Error] " before warnings and errors) and
    /// raises Application.logMessageReceived and logMessageReceivedThreaded.
    /// </summary>
    public static class Debug
    {
        private static readonly object s_Lock = new object();

        /// <summary>
        /// Fixed at true here; in Unity it is true only in the editor and in development builds,
        /// and false in a release player.
        /// </summary>
        public static bool isDebugBuild => true;

        public static bool developerConsoleVisible { get; set; }

        public static void Log(object message) => Write(LogType.Log, message, null);
        /// <summary>
        /// Every overload that takes a context object ignores it, as do LogException and Assert;
        /// Unity uses the context to link the message to that object in the editor console.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, message, null);
        public static void LogWarning(object message) => Write(LogType.Warning, message, null);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message, null);
        public static void LogError(object message) => Write(LogType.Error, message, null);
        public static void LogError(object message, Object context) => Write(LogType.Error, message, null);
        public static void LogAssertion(object message) => Write(LogType.Assert, message, null);
        public static void LogAssertion(object message, Object context) => Write(LogType.Assert, message, null);

        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
        public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), null);
        public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), null);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args), null);
        public static void LogErrorFormat(Object context, string format, params object[] args) => Write(LogType.Error, string.Format(format, args), null);

        public static void LogException(Exception exception) => LogException(exception, null);

        public static void LogException(Exception exception, Object context)
        {
            if (exception == null) return;
            Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message, exception.StackTrace ?? string.Empty);
        }

        public static void Assert(bool condition)
        {
            if (!condition) Write(LogType.Assert, "Assertion failed", null);
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) Write(LogType.Assert, message, null);
        }

        public static void Assert(bool condition, string message)
        {
            if (!condition) Write(LogType.Assert, message, null);
        }

        public static void Assert(bool condition, object message, Object context)
        {
            if (!condition) Write(LogType.Assert, message, null);
        }

        public static void AssertFormat(bool condition, string format, params object[] args)
        {
            if (!condition) Write(LogType.Assert, string.Format(format, args), null);
        }

        /// <summary>
        /// Does nothing here; in Unity it pauses the editor's play mode.
        /// </summary>
        public static void Break() { }

        /// <summary>
        /// DrawLine and DrawRay draw nothing here; in Unity they draw in the Scene view, and in the
        /// Game view when gizmos are on, for the given duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true) { }

        private static void Write(LogType type, object message, string stackTrace)
        {
            string condition = message == null ? "Null" : message.ToString();
            string prefix = type == LogType.Log ? string.Empty : type == LogType.Warning ? "[Warning] " : "[Error] ";
            lock (s_Lock)
            {
                if (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace))
                    Console.Out.WriteLine(prefix + condition + Environment.NewLine + stackTrace);
                else
                    Console.Out.WriteLine(prefix + condition);
            }
            if (stackTrace == null)
                stackTrace = Application.HasLogListeners ? new System.Diagnostics.StackTrace(2, false).ToString() : string.Empty;
            Application.RaiseLog(condition, stackTrace, type);
        }
    }

    /// <summary>The language of the system.</summary>
    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hugarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42,
        Hungarian = 18,
    }

    /// <summary>The platform the application runs on.</summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
    }

    /// <summary>How the internet can be reached.</summary>
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2,
    }

    /// <summary>
    /// Facts about the application. Settings come from environment variables read on each access:
    /// UNITY_PERSISTENT_DATA_PATH, UNITY_DATA_PATH, UNITY_VERSION, UNITY_SYSTEM_LANGUAGE.
    /// </summary>
    public static class Application
    {
        /// <summary>Receives a log message: its text, its stack trace and its kind.</summary>
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static LogCallback s_Log;
        private static LogCallback s_LogThreaded;
        internal static bool s_IsFocused = true;

        /// <summary>Raised for every log message.</summary>
        public static event LogCallback logMessageReceived
        {
            add { s_Log += value; }
            remove { s_Log -= value; }
        }

        /// <summary>Raised for every log message, from whatever thread logs it.</summary>
        public static event LogCallback logMessageReceivedThreaded
        {
            add { s_LogThreaded += value; }
            remove { s_LogThreaded -= value; }
        }

        /// <summary>Raised by Engine.Quit after OnApplicationQuit.</summary>
        public static event Action quitting;

        /// <summary>Raised on low memory (never here).</summary>
        public static event Action lowMemory;

        internal static bool HasLogListeners => s_Log != null || s_LogThreaded != null;

        /// <summary>
        /// Both delegates are invoked straight away on the thread that logged, the main one first,
        /// each handler inside its own try so one that throws is printed and the rest still run;
        /// Unity calls logMessageReceived only for messages logged on the main thread.
        /// </summary>
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback main = s_Log;
            LogCallback threaded = s_LogThreaded;
            if (main != null)
            {
                foreach (LogCallback cb in main.GetInvocationList())
                {
                    try { cb(condition, stackTrace, type); }
                    catch (Exception e) { Console.Out.WriteLine("[Error] log handler failed: " + e); }
                }
            }
            if (threaded != null)
            {
                foreach (LogCallback cb in threaded.GetInvocationList())
                {
                    try { cb(condition, stackTrace, type); }
                    catch (Exception e) { Console.Out.WriteLine("[Error] log handler failed: " + e); }
                }
            }
        }

        internal static void RaiseQuitting() => quitting?.Invoke();

        internal static void ResetState()
        {
            s_IsFocused = true;
            targetFrameRate = -1;
            runInBackground = false;
            Engine.LastOpenedUrl = null;
            lowMemory?.GetType();
        }

        private static string Env(string name)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? null : v;
        }

        /// <summary>The application version: UNITY_VERSION, default "1.0.0".</summary>
        public static string version => Env("UNITY_VERSION") ?? "1.0.0";

        public static string unityVersion => "2017.4.40f1";

        /// <summary>The system language: UNITY_SYSTEM_LANGUAGE (a SystemLanguage name), default English.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string v = Env("UNITY_SYSTEM_LANGUAGE");
                if (v != null && Enum.TryParse(v, true, out SystemLanguage lang)) return lang;
                return SystemLanguage.English;
            }
        }

        /// <summary>Always LinuxPlayer: this is not Android.</summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static bool isEditor => false;

        public static bool isMobilePlatform => false;

        public static bool isConsolePlatform => false;

        public static bool isPlaying => true;

        public static bool isFocused => s_IsFocused;

        /// <summary>Reachable by LAN unless Engine.InternetReachability says otherwise.</summary>
        public static NetworkReachability internetReachability => Engine.InternetReachability;

        /// <summary>UNITY_DATA_PATH, default BaseDirectory/Assets (the folder of Resources, as in the editor).</summary>
        public static string dataPath => Env("UNITY_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "Assets");

        /// <summary>UNITY_PERSISTENT_DATA_PATH, default TEMP/mmaf/persistent; created on access.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Env("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "mmaf", "persistent");
                try { Directory.CreateDirectory(p); } catch (Exception) { }
                return p;
            }
        }

        /// <summary>TEMP/mmaf/cache; created on access.</summary>
        public static string temporaryCachePath
        {
            get
            {
                string p = Path.Combine(Path.GetTempPath(), "mmaf", "cache");
                try { Directory.CreateDirectory(p); } catch (Exception) { }
                return p;
            }
        }

        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        public static string identifier => "com.lanbetia.mmaf";

        public static string bundleIdentifier => identifier;

        public static string productName => "MMAF";

        public static string companyName => "LanbeTia";

        public static string installerName => "stand-in";

        public static string cloudProjectId => string.Empty;

        public static bool genuine => true;

        public static bool genuineCheckAvailable => false;

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        /// <summary>Records the URL (Engine.LastOpenedUrl) and logs it; opens nothing.</summary>
        public static void OpenURL(string url)
        {
            Engine.LastOpenedUrl = url;
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>Calls Engine.Quit (OnApplicationQuit, quitting, PlayerPrefs saved).</summary>
        public static void Quit() => Engine.Quit();

        /// <summary>
        /// The exit code is dropped; in Unity the player process ends with that code.
        /// </summary>
        public static void Quit(int exitCode) => Engine.Quit();
    }

    /// <summary>Priority of background loading (stored only).</summary>
    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4,
    }

    /// <summary>
    /// Small saved values: kept in memory, written as JSON to PlayerPrefs.json in
    /// Application.persistentDataPath by Save (and Engine.Quit), read from it on first use.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly object s_Lock = new object();
        private static Dictionary<string, object> s_Values;

        /// <summary>The file the values are saved to.</summary>
        public static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null) s_Values = Load();
                return s_Values;
            }
        }

        private static Dictionary<string, object> Load()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            string path = FilePath;
            if (!File.Exists(path)) return values;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    JsonElement root = doc.RootElement;
                    if (root.TryGetProperty("ints", out JsonElement ints))
                        foreach (JsonProperty p in ints.EnumerateObject()) values[p.Name] = p.Value.GetInt32();
                    if (root.TryGetProperty("floats", out JsonElement floats))
                        foreach (JsonProperty p in floats.EnumerateObject()) values[p.Name] = p.Value.GetSingle();
                    if (root.TryGetProperty("strings", out JsonElement strings))
                        foreach (JsonProperty p in strings.EnumerateObject()) values[p.Name] = p.Value.GetString();
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
            return values;
        }

        public static void SetInt(string key, int value) { lock (s_Lock) Values[key] = value; }

        public static void SetFloat(string key, float value) { lock (s_Lock) Values[key] = value; }

        public static void SetString(string key, string value) { lock (s_Lock) Values[key] = value ?? string.Empty; }

        public static int GetInt(string key, int defaultValue)
        {
            lock (s_Lock) return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static int GetInt(string key) => GetInt(key, 0);

        public static float GetFloat(string key, float defaultValue)
        {
            lock (s_Lock) return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static float GetFloat(string key) => GetFloat(key, 0f);

        public static string GetString(string key, string defaultValue)
        {
            lock (s_Lock) return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static string GetString(string key) => GetString(key, string.Empty);

        public static bool HasKey(string key)
        {
            lock (s_Lock) return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock) Values.Remove(key);
        }

        public static void DeleteAll()
        {
            lock (s_Lock) Values.Clear();
        }

        /// <summary>Writes every value to the file.</summary>
        public static void Save()
        {
            lock (s_Lock)
            {
                Dictionary<string, int> ints = new Dictionary<string, int>();
                Dictionary<string, float> floats = new Dictionary<string, float>();
                Dictionary<string, string> strings = new Dictionary<string, string>();
                foreach (KeyValuePair<string, object> kv in Values)
                {
                    if (kv.Value is int i) ints[kv.Key] = i;
                    else if (kv.Value is float f) floats[kv.Key] = f;
                    else strings[kv.Key] = (string)kv.Value;
                }
                var doc = new Dictionary<string, object> { ["ints"] = ints, ["floats"] = floats, ["strings"] = strings };
                try
                {
                    File.WriteAllText(FilePath, JsonSerializer.Serialize(doc, new JsonSerializerOptions { WriteIndented = true }));
                }
                catch (Exception e)
                {
                    Debug.LogWarning("PlayerPrefs: could not save: " + e.Message);
                }
            }
        }

        /// <summary>Drops the values in memory; the next use reads the file again.</summary>
        internal static void ResetMemory()
        {
            lock (s_Lock) s_Values = null;
        }
    }

    /// <summary>Orientation of the screen.</summary>
    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3,
    }

    /// <summary>Values of Screen.sleepTimeout.</summary>
    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>A fixed screen: 1280 x 720 at 320 dpi.</summary>
    public static class Screen
    {
        public static int width => 1280;

        public static int height => 720;

        public static float dpi => 320f;

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static bool fullScreen { get; set; } = true;

        public static bool autorotateToPortrait { get; set; }

        public static bool autorotateToPortraitUpsideDown { get; set; }

        public static bool autorotateToLandscapeLeft { get; set; } = true;

        public static bool autorotateToLandscapeRight { get; set; } = true;

        public static Rect safeArea => new Rect(0f, 0f, width, height);

        /// <summary>
        /// Ignores its arguments, so width and height stay 1280 x 720 and fullScreen is unchanged;
        /// in Unity the requested resolution takes effect and Screen reports it.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }

    /// <summary>Facts about the device. deviceUniqueIdentifier comes from UNITY_DEVICE_ID.</summary>
    public static class SystemInfo
    {
        /// <summary>UNITY_DEVICE_ID, default "standin-device-0000".</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string v = Environment.GetEnvironmentVariable("UNITY_DEVICE_ID");
                return string.IsNullOrEmpty(v) ? "standin-device-0000" : v;
            }
        }

        public static string deviceModel => "Stand-in Device";

        public static string deviceName => "stand-in";

        public static string operatingSystem => "Linux (engine stand-in)";

        /// <summary>
        /// Fixed sizes in megabytes; Unity reports the device's actual system and graphics memory.
        /// </summary>
        public static int systemMemorySize => 4096;

        public static int graphicsMemorySize => 1024;

        public static string graphicsDeviceName => "None";

        public static int processorCount => Environment.ProcessorCount;

        public static bool supportsVibration => false;
    }
}

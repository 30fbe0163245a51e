// Part of a plain stand-in for the Unity engine: attributes, scenes, WWW/WWWForm, legacy Network and Social (the Android bridge is in Android.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>Serialises a private field (Instantiate copies it).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    /// <summary>Hides a field in the inspector (plain attribute).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    /// <summary>Base of inspector drawing attributes.</summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
        public int order { get; set; }
    }

    /// <summary>A header in the inspector (plain attribute).</summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;

        public HeaderAttribute(string header) { this.header = header; }
    }

    /// <summary>Space in the inspector (plain attribute).</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Struct, Inherited = true, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute
    {
        public readonly float height;

        public SpaceAttribute() { height = 8f; }

        public SpaceAttribute(float height) { this.height = height; }
    }

    /// <summary>A tooltip in the inspector (plain attribute).</summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    /// <summary>A slider range in the inspector (plain attribute).</summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    /// <summary>A multi-line text field in the inspector (plain attribute).</summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class TextAreaAttribute : PropertyAttribute
    {
        public TextAreaAttribute() { }

        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    /// <summary>A multi-line text field in the inspector (plain attribute).</summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class MultilineAttribute : PropertyAttribute
    {
        public MultilineAttribute() { }

        public MultilineAttribute(int lines) { }
    }

    /// <summary>Components that AddComponent adds with this one.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }
    }

    /// <summary>At most one component of this type per object: AddComponent returns the existing one.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class DisallowMultipleComponent : Attribute { }

    /// <summary>Runs in edit mode (plain attribute).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    /// <summary>A menu entry for the component (plain attribute).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { componentMenu = menuName; }

        public AddComponentMenu(string menuName, int order) { componentMenu = menuName; }

        public string componentMenu { get; }
    }

    /// <summary>A context menu entry (plain attribute).</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { menuItem = itemName; }

        public readonly string menuItem;
    }

    /// <summary>Marks a method to run on load (plain attribute; not called here).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}

namespace UnityEngine.Serialization
{
    /// <summary>The former name of a field (plain attribute).</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }

        public string oldName { get; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>How a scene is loaded.</summary>
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    /// <summary>A scene: a name and a build index (scenes have no content here).</summary>
    public struct Scene
    {
        internal string m_Name;
        internal int m_BuildIndex;
        internal bool m_Valid;

        public string name => m_Name;

        public int buildIndex => m_Valid ? m_BuildIndex : -1;

        public bool isLoaded => m_Valid;

        public bool IsValid() => m_Valid;

        public string path => m_Valid ? "Assets/Scenes/" + m_Name + ".unity" : string.Empty;

        public int rootCount => m_Valid ? Engine.RootObjects().Count : 0;

        /// <summary>The root objects of the scene (every live root object: there is one scene at a time).</summary>
        public GameObject[] GetRootGameObjects() => m_Valid ? Engine.RootObjects().ToArray() : new GameObject[0];

        public override bool Equals(object obj) => obj is Scene s && s.m_Name == m_Name && s.m_Valid == m_Valid;

        public override int GetHashCode() => (m_Name ?? string.Empty).GetHashCode();

        public static bool operator ==(Scene a, Scene b) => a.Equals(b);

        public static bool operator !=(Scene a, Scene b) => !a.Equals(b);
    }

    /// <summary>
    /// Scene loading: records the active scene, destroys the old scene's root objects that are not
    /// DontDestroyOnLoad and builds the root prefab of the scene's name when there is one (single
    /// mode), and raises the events. A scene name gets its index from SceneNames (the build list:
    /// LoadingHud 0, StartHud 1), else the next free index.
    /// </summary>
    public static class SceneManager
    {
        private static readonly string[] BuildList = { "LoadingHud", "StartHud" };
        private static Scene s_Active;

        /// <summary>The build list: a scene's index is its place here (names not listed are added).</summary>
        public static List<string> SceneNames { get; } = new List<string>(BuildList);

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static event Action<Scene> sceneUnloaded;

        public static event Action<Scene, Scene> activeSceneChanged;

        public static int sceneCount => s_Active.m_Valid ? 1 : 0;

        public static int sceneCountInBuildSettings => SceneNames.Count;

        public static Scene GetActiveScene() => s_Active;

        public static Scene GetSceneAt(int index) => s_Active;

        public static Scene GetSceneByName(string name) => s_Active.m_Name == name ? s_Active : default(Scene);

        public static bool SetActiveScene(Scene scene) => scene.m_Valid;

        internal static void ResetState()
        {
            s_Active = default(Scene);
            SceneNames.Clear();
            SceneNames.AddRange(BuildList);
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            string name = sceneBuildIndex >= 0 && sceneBuildIndex < SceneNames.Count ? SceneNames[sceneBuildIndex] : "Scene" + sceneBuildIndex;
            Load(name, sceneBuildIndex, mode);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            int index = SceneNames.IndexOf(sceneName);
            if (index < 0)
            {
                SceneNames.Add(sceneName);
                index = SceneNames.Count - 1;
            }
            Load(sceneName, index, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            LoadScene(sceneName, mode);
            return new AsyncOperation();
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(sceneBuildIndex, mode);
            return new AsyncOperation();
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => new AsyncOperation();

        private static void Load(string name, int index, LoadSceneMode mode)
        {
            Scene old = s_Active;
            Scene scene = new Scene { m_Name = name, m_BuildIndex = index, m_Valid = true };
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Engine.RootObjects())
                    if (!go.m_DontDestroyOnLoad) Engine.DestroyNow(go);
                if (old.m_Valid) Raise(() => sceneUnloaded?.Invoke(old));
                s_Active = scene;
                Time.MarkLevelLoad();
                GameObject root = Resources.Load<GameObject>(name);
                if (root != null) Object.Instantiate(root).name = root.name;
                Raise(() => activeSceneChanged?.Invoke(old, scene));
            }
            else if (!s_Active.m_Valid)
            {
                s_Active = scene;
            }
            Raise(() => sceneLoaded?.Invoke(scene, mode));
        }

        private static void Raise(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}

namespace UnityEngine
{
    /// <summary>Form fields for a web request: data is the URL-encoded body (multipart when binary data was added).</summary>
    public sealed class WWWForm
    {
        private readonly List<KeyValuePair<string, byte[]>> m_Fields = new List<KeyValuePair<string, byte[]>>();
        private readonly List<string> m_FileNames = new List<string>();
        private readonly List<string> m_Types = new List<string>();
        private readonly byte[] m_Boundary;
        private bool m_Multipart;

        public WWWForm()
        {
            m_Boundary = Encoding.ASCII.GetBytes("standin" + Guid.NewGuid().ToString("N").Substring(0, 24));
        }

        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);

        public void AddField(string fieldName, string value, Encoding e)
        {
            m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? string.Empty)));
            m_FileNames.Add(null);
            m_Types.Add("text/plain; charset=\"" + e.WebName + "\"");
        }

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));

        public void AddBinaryData(string fieldName, byte[] contents) => AddBinaryData(fieldName, contents, null, null);

        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => AddBinaryData(fieldName, contents, fileName, null);

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_Multipart = true;
            m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents ?? new byte[0]));
            m_FileNames.Add(fileName ?? fieldName + ".dat");
            m_Types.Add(mimeType ?? "application/octet-stream");
        }

        /// <summary>The Content-Type header of the body.</summary>
        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    ["Content-Type"] = m_Multipart
                        ? "multipart/form-data; boundary=\"" + Encoding.ASCII.GetString(m_Boundary) + "\""
                        : "application/x-www-form-urlencoded",
                };
            }
        }

        /// <summary>The encoded body.</summary>
        public byte[] data
        {
            get
            {
                MemoryStream s = new MemoryStream();
                if (!m_Multipart)
                {
                    for (int i = 0; i < m_Fields.Count; i++)
                    {
                        if (i > 0) s.WriteByte((byte)'&');
                        Write(s, WWW.EscapeURL(m_Fields[i].Key) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(m_Fields[i].Value)));
                    }
                    return s.ToArray();
                }
                string boundary = Encoding.ASCII.GetString(m_Boundary);
                for (int i = 0; i < m_Fields.Count; i++)
                {
                    Write(s, "--" + boundary + "\r\n");
                    string disposition = "Content-Disposition: form-data; name=\"" + m_Fields[i].Key + "\"";
                    if (m_FileNames[i] != null) disposition += "; filename=\"" + m_FileNames[i] + "\"";
                    Write(s, disposition + "\r\nContent-Type: " + m_Types[i] + "\r\n\r\n");
                    s.Write(m_Fields[i].Value, 0, m_Fields[i].Value.Length);
                    Write(s, "\r\n");
                }
                Write(s, "--" + boundary + "--\r\n");
                return s.ToArray();
            }
        }

        private static void Write(Stream s, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            s.Write(b, 0, b.Length);
        }
    }

    /// <summary>
    /// The legacy web request, as the expansion-file loader uses it: a GET over HTTP (a host that
    /// MMAF_HOST_MAP lists goes to its address on this machine over plain http, as in the BestHTTP
    /// replacement) or, for a file:/// URL, a read from disk. The work runs in the background;
    /// progress, isDone, error and bytes change only at the start of a frame.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();

        public WWW(string url)
        {
            this.url = url;
            Task.Run(Fetch);
        }

        /// <summary>There is no cache here: the URL is fetched or read.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        public string url { get; }

        public bool isDone { get; private set; }

        public float progress { get; private set; }

        /// <summary>Null on success; else the status line ("404 Not Found") or the failure's message.</summary>
        public string error { get; private set; }

        public byte[] bytes { get; private set; } = new byte[0];

        public string text => Encoding.UTF8.GetString(bytes);

        public override bool keepWaiting => !isDone;

        /// <summary>Stops the transfer (it then ends with an error).</summary>
        public void Dispose() => m_Cancel.Cancel();

        private async Task Fetch()
        {
            byte[] result = null;
            string failure = null;
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    result = await File.ReadAllBytesAsync(Uri.UnescapeDataString(url.Substring("file://".Length)), m_Cancel.Token);
                }
                else
                {
                    using (HttpResponseMessage response = await s_Client.GetAsync(Engine.MapHost(new Uri(url)), HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token))
                    {
                        if (response.IsSuccessStatusCode)
                            result = await Read(response);
                        else
                            failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            Engine.RunOnMainThread(() =>
            {
                bytes = result ?? new byte[0];
                error = failure;
                if (failure == null) progress = 1f;
                isDone = true;
            });
        }

        /// <summary>Reads the body, reporting the share received so far (when the length is known).</summary>
        private async Task<byte[]> Read(HttpResponseMessage response)
        {
            long length = response.Content.Headers.ContentLength ?? 0;
            MemoryStream into = new MemoryStream();
            using (Stream body = await response.Content.ReadAsStreamAsync(m_Cancel.Token))
            {
                byte[] buffer = new byte[65536];
                int read;
                while ((read = await body.ReadAsync(buffer, 0, buffer.Length, m_Cancel.Token)) > 0)
                {
                    into.Write(buffer, 0, read);
                    float share = length > 0 ? Math.Min(0.99f, (float)into.Length / length) : 0f;
                    Engine.RunOnMainThread(() => progress = share);
                }
            }
            return into.ToArray();
        }

        /// <summary>URL-encodes a string (spaces as '+').</summary>
        public static string EscapeURL(string s)
        {
            if (s == null) return null;
            return Uri.EscapeDataString(s).Replace("%20", "+");
        }

        public static string UnEscapeURL(string s) => s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' '));
    }

    /// <summary>Result of a legacy Network connection attempt.</summary>
    public enum NetworkConnectionError
    {
        NoError = 0,
        CreateSocketOrThreadFailure = -1,
        ConnectionFailed = 15,
    }

    /// <summary>A player of the legacy Network.</summary>
    public struct NetworkPlayer
    {
        public string ipAddress => "127.0.0.1";

        public int port => 0;
    }

    /// <summary>The legacy multiplayer Network (plain): nothing connects, there are no connections.</summary>
    public static class Network
    {
        public static NetworkPlayer[] connections => new NetworkPlayer[0];

        public static bool isClient => false;

        public static bool isServer => false;

        public static NetworkConnectionError Connect(string IP, int remotePort)
        {
            Debug.LogWarning("Network.Connect(" + IP + ", " + remotePort + "): the legacy Network is not available in the engine stand-in.");
            return NetworkConnectionError.ConnectionFailed;
        }

        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            Debug.LogWarning("Network.InitializeServer(" + listenPort + "): the legacy Network is not available in the engine stand-in.");
            return NetworkConnectionError.CreateSocketOrThreadFailure;
        }

        public static void Disconnect() { }
    }

    /// <summary>
    /// The social platform: Social.Active is the platform a sign-in plug-in sets (any
    /// ISocialPlatform); the default one answers every authentication with false.
    /// </summary>
    public static class Social
    {
        private static ISocialPlatform s_Active;

        public static ISocialPlatform Active
        {
            get { return s_Active ?? (s_Active = new DefaultSocialPlatform()); }
            set { s_Active = value; }
        }

        public static ILocalUser localUser => Active.localUser;

        internal static void ResetState() => s_Active = null;

        private sealed class DefaultSocialPlatform : ISocialPlatform
        {
            private readonly DefaultLocalUser m_User = new DefaultLocalUser();

            public ILocalUser localUser => m_User;

            public void Authenticate(ILocalUser user, Action<bool> callback) => callback?.Invoke(false);

            public void Authenticate(ILocalUser user, Action<bool, string> callback) => callback?.Invoke(false, "No social platform in the engine stand-in");
        }

        private sealed class DefaultLocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback) => callback?.Invoke(false);

            public void Authenticate(Action<bool, string> callback) => callback?.Invoke(false, "No social platform in the engine stand-in");

            public void LoadFriends(Action<bool> callback) => callback?.Invoke(false);

            public IUserProfile[] friends => new IUserProfile[0];

            public bool authenticated => false;

            public bool underage => false;

            public string userName => "Lerpz";

            public string id => "0";

            public bool isFriend => false;

            public UserState state => UserState.Offline;

            public Texture2D image => null;

            public override string ToString() => "Local user (not authenticated)";
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>Presence of a user.</summary>
    public enum UserState
    {
        Online = 0,
        OnlineAndAway = 1,
        OnlineAndBusy = 2,
        Offline = 3,
        Playing = 4,
    }

    /// <summary>A user of a social platform.</summary>
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        UserState state { get; }
        Texture2D image { get; }
    }

    /// <summary>The local user of a social platform.</summary>
    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
        void LoadFriends(Action<bool> callback);
        IUserProfile[] friends { get; }
        bool authenticated { get; }
        bool underage { get; }
    }

    /// <summary>A social platform (the members the game's sign-in uses).</summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void Authenticate(ILocalUser user, Action<bool> callback);
        void Authenticate(ILocalUser user, Action<bool, string> callback);
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Placeholder of the namespace that the game's files import (nothing of it is used).</summary>
    internal static class NetworkingNamespace
    {
    }
}

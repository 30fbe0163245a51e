// Part of a plain stand-in for the Unity engine: the frame loop, simulated time and the object life cycle.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The engine's frame loop, driven by the caller (a program or a test) instead of a player.
    /// <para>Step runs one frame: main-thread actions, pending Starts, FixedUpdate, Update,
    /// coroutines and Invokes that are due, LateUpdate, OnGUI, WaitForEndOfFrame coroutines, then
    /// the deferred destroys. Time is simulated: it only moves when Step is called.</para>
    /// </summary>
    public static class Engine
    {
        internal enum FramePhase { Idle, Start, Update, Coroutines, LateUpdate, EndOfFrame, Destroy }

        private struct PendingDestroy
        {
            public Object Target;
            public float Time;
        }

        private static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        private static readonly List<PendingDestroy> s_PendingDestroy = new List<PendingDestroy>();
        private static readonly ConcurrentQueue<Action> s_MainThread = new ConcurrentQueue<Action>();
        private static readonly List<KeyValuePair<int, Action>> s_Later = new List<KeyValuePair<int, Action>>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        internal static FramePhase s_Phase = FramePhase.Idle;
        internal static int s_Suspend;

        /// <summary>Whether Quit was called (Application.Quit calls it) since the last Reset.</summary>
        public static bool HasQuit { get; private set; }

        /// <summary>Whether the application is paused (the last Pause call).</summary>
        public static bool IsPaused { get; private set; }

        /// <summary>What Application.internetReachability answers (default ReachableViaLocalAreaNetwork).</summary>
        public static NetworkReachability InternetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>The last URL given to Application.OpenURL since the last Reset.</summary>
        public static string LastOpenedUrl { get; internal set; }

        /// <summary>The default length of a frame: 1/30 s.</summary>
        public const float DefaultFrameSeconds = 1f / 30f;

        // Public entries ------------------------------------------------------------------------

        /// <summary>Advances simulated time by the given seconds (scaled by Time.timeScale for Time.time) and runs one frame.</summary>
        public static void Step(float seconds = DefaultFrameSeconds)
        {
            if (s_Phase != FramePhase.Idle) throw new InvalidOperationException("Engine.Step cannot be called from inside a frame.");
            if (seconds < 0f || float.IsNaN(seconds)) seconds = 0f;
            Time.Advance(seconds);
            try
            {
                s_Phase = FramePhase.Start;
                foreach (KeyValuePair<int, Action> later in s_Later.FindAll(l => l.Key <= Time.frameCount))
                {
                    s_Later.Remove(later);
                    try { later.Value(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                while (s_MainThread.TryDequeue(out Action action))
                {
                    try { action(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                RunPendingStarts();
                // FixedUpdate runs exactly once per frame here, whatever the step length,
                // fixedDeltaTime or timeScale; Unity runs it zero or more times per frame so that
                // fixed time keeps pace with scaled time in steps of fixedDeltaTime, and not at
                // all while timeScale is 0.
                CallAll("FixedUpdate", true);
                s_Phase = FramePhase.Update;
                CallAll("Update", true);
                s_Phase = FramePhase.Coroutines;
                CoroutineRunner.RunDue(false);
                CoroutineRunner.RunInvokes();
                RunPendingStarts();
                s_Phase = FramePhase.LateUpdate;
                CallAll("LateUpdate", true);
                // OnGUI is called once per frame here, while Unity calls it once for each GUI
                // event, so at least a layout pass and a repaint pass every frame.
                CallAll("OnGUI", false);
                GUILayout.s_Clicks.Clear();
                foreach (Object canvas in FindObjects(typeof(Canvas), false)) ((Canvas)canvas).PlaceBeforeCamera();
                s_Phase = FramePhase.EndOfFrame;
                CoroutineRunner.RunDue(true);
                s_Phase = FramePhase.Destroy;
                ProcessDestroys();
                Input.s_MouseWasHeld = Input.s_MouseHeld;
                Input.s_KeysWere.Clear();
                Input.s_KeysWere.UnionWith(Input.s_Keys);
            }
            finally
            {
                s_Phase = FramePhase.Idle;
            }
        }

        /// <summary>Runs frames until the condition holds (checked before each frame) or maxFrames have run; returns whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames, float seconds = DefaultFrameSeconds)
        {
            if (condition()) return true;
            for (int i = 0; i < maxFrames; i++)
            {
                Step(seconds);
                if (condition()) return true;
            }
            return false;
        }

        /// <summary>Runs the given number of frames.</summary>
        public static void RunFrames(int frames, float seconds = DefaultFrameSeconds)
        {
            for (int i = 0; i < frames; i++) Step(seconds);
        }

        /// <summary>The setting that maps the game's fixed hosts to this machine: "host=address:port,...".</summary>
        public const string HostMapVariable = "MMAF_HOST_MAP";

        /// <summary>Applies MMAF_HOST_MAP for the network stand-ins (WWW, BestHTTP): a listed host goes over plain http to its address, same path and query.</summary>
        public static Uri MapHost(Uri uri)
        {
            var map = Environment.GetEnvironmentVariable(HostMapVariable);
            if (string.IsNullOrWhiteSpace(map)) return uri;
            foreach (var entry in map.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = entry.IndexOf('=');
                if (eq <= 0) continue;
                string host = entry.Substring(0, eq).Trim();
                string target = entry.Substring(eq + 1).Trim();
                if (target.Length == 0 || !string.Equals(host, uri.Host, StringComparison.OrdinalIgnoreCase)) continue;
                var builder = new UriBuilder("http://" + target);
                builder.Path = uri.AbsolutePath;
                builder.Query = uri.Query.StartsWith("?", StringComparison.Ordinal) ? uri.Query.Substring(1) : uri.Query;
                return builder.Uri;
            }
            return uri;
        }

        /// <summary>Moves the mouse to the screen point and holds or releases its button 0 (as the player would), for the next frames.</summary>
        public static void SetMouse(Vector2 position, bool held)
        {
            Input.s_MousePosition = position;
            Input.s_MouseHeld = held;
        }

        /// <summary>The screen point where the centre of the rectangle is drawn: through its root overlay canvas, which spans the screen, or else through the camera that draws its canvas (the main camera when none is set), as ButtonManager and the raycaster see it.</summary>
        public static Vector2 ScreenPointOf(RectTransform rect)
        {
            Vector3 centre = rect.TransformPoint(rect.rect.center);
            Canvas[] canvases = rect.GetComponentsInParent<Canvas>();
            Canvas canvas = canvases.Length > 0 ? canvases[canvases.Length - 1] : null;
            if (canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                RectTransform root = (RectTransform)canvas.transform;
                Vector3 local = root.InverseTransformPoint(centre);
                float scale = canvas.scaleFactor <= 0f ? 1f : canvas.scaleFactor;
                return new Vector2((local.x - root.rect.xMin) * scale, (local.y - root.rect.yMin) * scale);
            }
            Camera camera = canvas != null && canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
            return camera == null ? Vector2.zero : (Vector2)camera.WorldToScreenPoint(centre);
        }

        /// <summary>Clicks the immediate-GUI button of that label (as the player would) in the next frame.</summary>
        public static void ClickGui(string label)
        {
            GUILayout.s_Clicks.Add(label);
        }

        /// <summary>Holds or releases the key (as the player would), for the next frames.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held) Input.s_Keys.Add(key);
            else Input.s_Keys.Remove(key);
        }

        /// <summary>Queues an action to run at the start of the next frame, on the thread that calls Step. Thread-safe.</summary>
        public static void RunOnMainThread(Action action)
        {
            if (action != null) s_MainThread.Enqueue(action);
        }

        /// <summary>Runs the action at the start of the frame that many frames after this one (1 = the next).</summary>
        internal static void RunLater(int frames, Action action) => s_Later.Add(new KeyValuePair<int, Action>(Time.frameCount + frames, action));

        /// <summary>Raises OnApplicationPause(paused) on every live MonoBehaviour of an active object.</summary>
        public static void Pause(bool paused)
        {
            IsPaused = paused;
            Broadcast("OnApplicationPause", paused);
        }

        /// <summary>Raises OnApplicationFocus(focused) on every live MonoBehaviour of an active object.</summary>
        public static void Focus(bool focused)
        {
            Application.s_IsFocused = focused;
            Broadcast("OnApplicationFocus", focused);
        }

        /// <summary>Raises OnApplicationQuit on every live MonoBehaviour and Application.quitting, then saves PlayerPrefs.</summary>
        public static void Quit()
        {
            if (HasQuit) return;
            HasQuit = true;
            Broadcast("OnApplicationQuit", null);
            try { Application.RaiseQuitting(); }
            catch (Exception e) { Debug.LogException(e); }
            PlayerPrefs.Save();
        }

        /// <summary>
        /// For tests: destroys every object at once (running OnDisable/OnDestroy), clears the
        /// queues, coroutines and caches, resets Time to zero, clears the active scene, and drops
        /// PlayerPrefs from memory (the file stays and is read again on the next use, as after a
        /// restart).
        /// </summary>
        public static void Reset()
        {
            s_Phase = FramePhase.Idle;
            s_Suspend = 0;
            foreach (GameObject go in s_GameObjects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyGameObject(go);
            foreach (GameObject go in s_GameObjects.ToArray())
                if (!go.m_Destroyed) DestroyGameObject(go);
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_PendingStart.Clear();
            s_PendingDestroy.Clear();
            Input.s_MousePosition = Vector3.zero;
            Input.s_MouseHeld = Input.s_MouseWasHeld = false;
            Input.s_Keys.Clear();
            Input.s_KeysWere.Clear();
            while (s_MainThread.TryDequeue(out _)) { }
            s_Later.Clear();
            CoroutineRunner.Clear();
            Time.ResetTime();
            SceneManagement.SceneManager.ResetState();
            PlayerPrefs.ResetMemory();
            Resources.ClearCache();
            Application.ResetState();
            Social.ResetState();
            HasQuit = false;
            IsPaused = false;
            InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            AudioListener.volume = 1f;
            AudioListener.pause = false;
        }

        /// <summary>Number of live game objects in the scene (not prefab templates).</summary>
        public static int ObjectCount
        {
            get
            {
                int n = 0;
                foreach (GameObject go in s_GameObjects) if (!go.m_Destroyed) n++;
                return n;
            }
        }

        // Registry ------------------------------------------------------------------------------

        internal static void RegisterGameObject(GameObject go) => s_GameObjects.Add(go);

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
                if (!go.m_Destroyed) yield return go;
        }

        internal static List<GameObject> RootObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in s_GameObjects)
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) roots.Add(go);
            return roots;
        }

        internal static int RootIndex(Transform t) => RootObjects().IndexOf(t.gameObject);

        internal static void RegisterComponent(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.m_GameObject.m_IsTemplate) return;
            s_Behaviours.Add(mb);
            if (s_Suspend == 0) RefreshBehaviour(mb);
        }

        internal static void AddRequiredComponents(GameObject go, Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t == null || t == type) continue;
                    if (go.GetComponent(t) == null && !t.IsAbstract) go.AddComponent(t);
                }
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in LiveGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        private static bool ActiveChain(GameObject go)
        {
            for (Transform t = go.m_Transform; t != null; t = t.m_Parent)
                if (!t.m_GameObject.m_ActiveSelf) return false;
            return true;
        }

        internal static IEnumerable<Component> ComponentsInChildren(GameObject go, Type type, bool includeInactive)
        {
            if (go == null || (!includeInactive && !ActiveChain(go))) yield break;
            foreach (Component c in go.m_Components.ToArray())
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (!includeInactive && !child.m_GameObject.m_ActiveSelf) continue;
                foreach (Component c in ComponentsInChildren(child.m_GameObject, type, includeInactive)) yield return c;
            }
        }

        internal static IEnumerable<Component> ComponentsInParent(GameObject go, Type type, bool includeInactive)
        {
            for (Transform t = go?.m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !ActiveChain(t.m_GameObject)) continue;
                foreach (Component c in t.m_GameObject.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // Life cycle ----------------------------------------------------------------------------

        /// <summary>Brings every behaviour of the hierarchy in line with its active state.</summary>
        internal static void RefreshHierarchy(GameObject go)
        {
            if (s_Suspend > 0 || go == null || go.m_IsTemplate || go.m_Destroyed) return;
            if (go.activeInHierarchy)
            {
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed) RefreshBehaviour(mb);
            }
            else
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                    CoroutineRunner.StopAll(mb);
                    if (mb.m_EnabledState)
                    {
                        mb.m_EnabledState = false;
                        Call(mb, "OnDisable", null);
                    }
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                RefreshHierarchy(child.m_GameObject);
        }

        /// <summary>Runs Awake (once), OnEnable or OnDisable as the behaviour's state asks.</summary>
        internal static void RefreshBehaviour(MonoBehaviour mb)
        {
            if (s_Suspend > 0 || mb.m_Destroyed || mb.m_GameObject == null || mb.m_GameObject.m_IsTemplate) return;
            bool goActive = mb.m_GameObject.activeInHierarchy;
            if (goActive && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake", null);
                if (mb.m_Destroyed) return;
                goActive = mb.m_GameObject.activeInHierarchy;
            }
            bool should = goActive && mb.m_Enabled && !mb.m_Destroyed;
            if (should && !mb.m_EnabledState)
            {
                mb.m_EnabledState = true;
                if (!mb.m_Started && !mb.m_StartPending)
                {
                    mb.m_StartPending = true;
                    s_PendingStart.Add(mb);
                }
                Call(mb, "OnEnable", null);
            }
            else if (!should && mb.m_EnabledState)
            {
                mb.m_EnabledState = false;
                Call(mb, "OnDisable", null);
            }
        }

        private static void RunPendingStarts()
        {
            for (int guard = 0; s_PendingStart.Count > 0 && guard < 100; guard++)
            {
                MonoBehaviour[] list = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (MonoBehaviour mb in list)
                {
                    mb.m_StartPending = false;
                    if (mb.m_Destroyed || mb.m_Started) continue;
                    if (!mb.m_EnabledState) continue;
                    mb.m_Started = true;
                    MethodInfo m = FindMethod(mb.GetType(), "Start");
                    if (m == null) continue;
                    object result = Invoke(mb, m, null);
                    if (result is IEnumerator routine && !mb.m_Destroyed) mb.StartCoroutine(routine);
                }
            }
        }

        private static void CallAll(string method, bool needsStart)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_EnabledState || (needsStart && !mb.m_Started)) continue;
                MethodInfo m = FindMethod(mb.GetType(), method);
                if (m != null) Invoke(mb, m, null);
            }
        }

        private static void Broadcast(string method, object arg)
        {
            object[] args = arg == null ? null : new[] { arg };
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) continue;
                MethodInfo m = FindMethod(mb.GetType(), method, args == null ? 0 : 1);
                if (m != null) Invoke(mb, m, args);
            }
        }

        internal static void Call(MonoBehaviour mb, string method, object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), method, args == null ? 0 : args.Length);
            if (m != null) Invoke(mb, m, args);
        }

        private static object Invoke(Object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
            return null;
        }

        /// <summary>The engine message method of that name on the type or its bases (any access; none or one parameter).</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount = 0)
        {
            var key = (type, name + "/" + parameterCount);
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue(key, out MethodInfo cached)) return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length != parameterCount) continue;
                    if (parameterCount == 1 && m.GetParameters()[0].ParameterType != typeof(bool)) continue;
                    found = m;
                    break;
                }
                if (found != null) break;
            }
            lock (s_Methods) s_Methods[key] = found;
            return found;
        }

        /// <summary>Calls a method by name for SendMessage/Invoke; returns whether one was found.</summary>
        internal static bool InvokeMessage(Component target, string methodName, object value)
        {
            MethodInfo none = null, one = null;
            for (Type t = target.GetType(); t != null && none == null && one == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && none == null) none = m;
                    else if (ps.Length == 1 && one == null
                        && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) one = m;
                }
            }
            MethodInfo best = value == null ? (none ?? one) : (one ?? none);
            if (best == null) return false;
            object[] args = best.GetParameters().Length == 1 ? new[] { value } : null;
            object result = Invoke(target, best, args);
            if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            return true;
        }

        // Destruction ---------------------------------------------------------------------------

        private static bool IsAsset(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.m_GameObject;
            if (go == null || !go.m_IsTemplate) return false;
            Debug.LogError("Destroying assets is not permitted to avoid data loss (" + obj.name + " is a prefab).");
            return true;
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj.m_Destroyed || IsAsset(obj)) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            s_PendingDestroy.Add(new PendingDestroy { Target = obj, Time = Time.time + Math.Max(0f, t) });
        }

        private static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                List<Object> due = new List<Object>();
                for (int i = s_PendingDestroy.Count - 1; i >= 0; i--)
                {
                    if (s_PendingDestroy[i].Time <= Time.time)
                    {
                        due.Add(s_PendingDestroy[i].Target);
                        s_PendingDestroy.RemoveAt(i);
                    }
                }
                if (due.Count == 0) return;
                due.Reverse();
                foreach (Object o in due) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed || obj.m_Destroying || IsAsset(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        private static void CollectHierarchy(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (!child.m_GameObject.m_Destroyed) CollectHierarchy(child.m_GameObject, into);
        }

        private static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = new List<GameObject>();
            CollectHierarchy(go, all);
            foreach (GameObject g in all) g.m_Destroying = true;
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    CoroutineRunner.StopAll(mb);
                    if (mb.m_EnabledState)
                    {
                        mb.m_EnabledState = false;
                        Call(mb, "OnDisable", null);
                    }
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Call(mb, "OnDestroy", null);
            }
            go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components)
                {
                    c.m_Destroyed = true;
                    if (c is MonoBehaviour mb) Forget(mb);
                }
                g.m_Destroyed = true;
                s_GameObjects.Remove(g);
            }
        }

        private static void DestroyComponent(Component c)
        {
            c.m_Destroying = true;
            if (c is MonoBehaviour mb)
            {
                CoroutineRunner.StopAll(mb);
                if (mb.m_EnabledState)
                {
                    mb.m_EnabledState = false;
                    Call(mb, "OnDisable", null);
                }
                if (mb.m_Awoken) Call(mb, "OnDestroy", null);
                Forget(mb);
            }
            c.m_GameObject?.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        private static void Forget(MonoBehaviour mb)
        {
            s_Behaviours.Remove(mb);
            s_PendingStart.Remove(mb);
            CoroutineRunner.StopAll(mb);
            CoroutineRunner.CancelInvokes(mb, null);
        }
    }

    /// <summary>Simulated time: it moves only when Engine.Step runs a frame.</summary>
    public static class Time
    {
        private static float s_TimeScale = 1f;

        /// <summary>Scaled time since the start (or the last Engine.Reset).</summary>
        public static float time { get; private set; }

        /// <summary>Scaled length of the current frame.</summary>
        public static float deltaTime { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        /// <summary>Simulated, like every other value here: the sum of unscaled frame lengths.</summary>
        public static float realtimeSinceStartup { get; private set; }

        /// <summary>
        /// Widened from the float sum, so it has only float precision, unlike Unity, where this
        /// value is kept as a double.
        /// </summary>
        public static double realtimeSinceStartupAsDouble => realtimeSinceStartup;

        public static float timeSinceLevelLoad => time - s_LevelLoadTime;

        public static int frameCount { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        /// <summary>
        /// Equal to time here; in Unity fixedTime moves in whole steps of fixedDeltaTime as fixed
        /// updates run, not with each frame's deltaTime.
        /// </summary>
        public static float fixedTime => time;

        /// <summary>
        /// Equal to unscaledTime here, not stepped by fixed updates as it is in Unity.
        /// </summary>
        public static float fixedUnscaledTime => unscaledTime;

        /// <summary>
        /// Stored but never read: Advance does not clamp deltaTime to it, unlike Unity, where a
        /// long frame's deltaTime is capped at this value.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        /// <summary>
        /// Returns the raw deltaTime, while Unity returns a smoothed value over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;

        /// <summary>
        /// Stored but ignored: Step always advances by the seconds it is given, while Unity, when
        /// this is above zero, advances time by 1/captureFramerate each frame.
        /// </summary>
        public static int captureFramerate { get; set; }

        /// <summary>
        /// Always false here, even while Step is running FixedUpdate; in Unity it is true inside
        /// FixedUpdate.
        /// </summary>
        public static bool inFixedTimeStep => false;

        private static float s_LevelLoadTime;

        /// <summary>The factor applied to simulated time (0 pauses scaled time).</summary>
        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            // Inside FixedUpdate this still reads as the frame's scaled length; in Unity,
            // deltaTime gives fixedDeltaTime there.
            deltaTime = seconds * s_TimeScale;
            unscaledTime += seconds;
            realtimeSinceStartup += seconds;
            time += deltaTime;
        }

        internal static void MarkLevelLoad() => s_LevelLoadTime = time;

        internal static void ResetTime()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            frameCount = 0;
            s_TimeScale = 1f;
            s_LevelLoadTime = 0f;
            fixedDeltaTime = 0.02f;
        }
    }
}

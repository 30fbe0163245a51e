// Part of a plain stand-in for the Unity engine: game objects, components and behaviours.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Options of SendMessage.</summary>
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }

    /// <summary>
    /// An object of the scene (or of a prefab template): a name, an active flag, a transform and
    /// components.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsTemplate;
        internal bool m_DontDestroyOnLoad;
        private string m_Tag = "Untagged";

        /// <summary>When set, new game objects are prefab templates: not part of the scene.</summary>
        [ThreadStatic] internal static bool s_CreatingTemplate;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        /// <summary>A game object with the given components (a RectTransform among them replaces the Transform).</summary>
        public GameObject(string name, params Type[] components) : this(name, components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            if (components == null) return;
            foreach (Type t in components)
            {
                if (t == typeof(RectTransform) || t == typeof(Transform)) continue;
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            m_IsTemplate = s_CreatingTemplate;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!m_IsTemplate) Engine.RegisterGameObject(this);
        }

        /// <summary>The object itself.</summary>
        public GameObject gameObject => this;

        /// <summary>The transform (a RectTransform for UI objects).</summary>
        public Transform transform => m_Transform;

        /// <summary>The local active flag.</summary>
        public bool activeSelf => m_ActiveSelf;

        /// <summary>Whether the object and all its parents are active (a template never is).</summary>
        public bool activeInHierarchy
        {
            get
            {
                if (m_IsTemplate || m_Destroyed) return false;
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        /// <summary>Obsolete form of activeSelf/SetActive.</summary>
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        /// <summary>The tag (stored only; "Untagged" by default).</summary>
        public string tag
        {
            get { return m_Tag; }
            // Any string is stored here and null becomes "Untagged"; Unity throws instead when the
            // tag is not defined in the project's tag list.
            set { m_Tag = value ?? "Untagged"; }
        }

        /// <summary>The layer (stored only).</summary>
        public int layer { get; set; }

        /// <summary>Whether the object is static (stored only).</summary>
        public bool isStatic { get; set; }

        /// <summary>The scene the object belongs to.</summary>
        public SceneManagement.Scene scene => m_IsTemplate ? default(SceneManagement.Scene) : SceneManagement.SceneManager.GetActiveScene();

        /// <summary>Activates or deactivates the object, running OnEnable/OnDisable (and Awake the first time).</summary>
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Engine.RefreshHierarchy(this);
        }

        public bool CompareTag(string tag) => m_Tag == tag;

        // Components ----------------------------------------------------------------------------

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds a component of the type (and those its RequireComponent attributes name).</summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == null) throw new ArgumentNullException(nameof(componentType));
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType.FullName);
                return null;
            }
            if (componentType == typeof(Transform)) return m_Transform;
            if (componentType == typeof(RectTransform))
            {
                if (m_Transform is RectTransform) return m_Transform;
                Transform.ReplaceWithRect(this);
                return m_Transform;
            }
            if (componentType.GetCustomAttribute<DisallowMultipleComponent>(true) != null)
            {
                Component existing = GetComponent(componentType);
                if (existing != null) return existing;
            }
            Engine.AddRequiredComponents(this, componentType);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            Engine.RegisterComponent(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        /// <summary>The component whose type has the given short or full name.</summary>
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T t) results.Add(t);
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (Component c in Engine.ComponentsInChildren(this, type, includeInactive))
                return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            foreach (Component c in Engine.ComponentsInChildren(this, typeof(T), includeInactive)) list.Add((T)(object)c);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in Engine.ComponentsInChildren(this, type, includeInactive)) list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);

        public Component GetComponentInParent(Type type) => GetComponentInParent(type, false);

        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            foreach (Component c in Engine.ComponentsInParent(this, type, includeInactive))
                return c;
            return null;
        }

        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            foreach (Component c in Engine.ComponentsInParent(this, typeof(T), includeInactive)) list.Add((T)(object)c);
            return list.ToArray();
        }

        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in Engine.ComponentsInParent(this, type, includeInactive)) list.Add(c);
            return list.ToArray();
        }

        // Messages ------------------------------------------------------------------------------

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        /// <summary>Calls the method of that name (no argument or one) on every MonoBehaviour of the object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (c.m_Destroyed || !(c is MonoBehaviour)) continue;
                if (Engine.InvokeMessage(c, methodName, value)) received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component c in Engine.ComponentsInChildren(this, typeof(MonoBehaviour), false))
                if (Engine.InvokeMessage(c, methodName, parameter)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        // Finding -------------------------------------------------------------------------------

        /// <summary>The first active game object of that name (a name with '/' is a path from a root).</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.IndexOf('/') >= 0)
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                string rest = slash < 0 ? null : path.Substring(slash + 1);
                foreach (GameObject go in Engine.LiveGameObjects())
                {
                    if (go.m_Transform.m_Parent != null || go.name != rootName || !go.activeInHierarchy) continue;
                    if (rest == null) return go;
                    Transform t = go.m_Transform.Find(rest);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in Engine.LiveGameObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        /// <summary>
        /// An undefined tag just finds nothing here (null here, an empty array from
        /// FindGameObjectsWithTag); Unity throws for a tag that is missing from the project's tag
        /// list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.LiveGameObjects())
                if (go.m_Tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.LiveGameObjects())
                if (go.m_Tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }

    /// <summary>Base of everything attached to a game object.</summary>
    public class Component : Object
    {
        internal GameObject m_GameObject;

        /// <summary>The game object this component is attached to.</summary>
        public GameObject gameObject => m_GameObject;

        /// <summary>The transform of the game object.</summary>
        public Transform transform => m_GameObject?.m_Transform;

        /// <summary>The name of the game object.</summary>
        public override string name
        {
            get { return m_GameObject != null ? m_GameObject.name : base.name; }
            set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
        }

        /// <summary>The tag of the game object.</summary>
        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public Component GetComponent(string type) => m_GameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => m_GameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => m_GameObject.GetComponents(results);
        public Component[] GetComponents(Type type) => m_GameObject.GetComponents(type);
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => m_GameObject.GetComponentInChildren(type);
        public Component GetComponentInChildren(Type type, bool includeInactive) => m_GameObject.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => m_GameObject.GetComponentsInChildren(includeInactive, results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => m_GameObject.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type type) => m_GameObject.GetComponentInParent(type);
        public T[] GetComponentsInParent<T>() => m_GameObject.GetComponentsInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive) => m_GameObject.GetComponentsInParent<T>(includeInactive);
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false) => m_GameObject.GetComponentsInParent(type, includeInactive);

        public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => m_GameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => m_GameObject.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => m_GameObject.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => m_GameObject.BroadcastMessage(methodName, parameter, options);
    }

    /// <summary>A component that can be enabled or disabled.</summary>
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        /// <summary>Enabled behaviours are updated; changing it raises OnEnable/OnDisable.</summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) Engine.RefreshBehaviour(mb);
            }
        }

        /// <summary>Enabled and on an object active in the hierarchy.</summary>
        public bool isActiveAndEnabled => m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy;
    }
}

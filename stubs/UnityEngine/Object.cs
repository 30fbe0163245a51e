// Part of a plain stand-in for the Unity engine: the base of every engine object, with Unity's null rule.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base class of every object the engine keeps. A destroyed object compares equal to null,
    /// as in Unity.
    /// </summary>
    public class Object
    {
        private static int s_NextInstanceId;
        private int m_InstanceId;
        private string m_Name = string.Empty;
        internal bool m_Destroyed;
        internal bool m_Destroying;

        /// <summary>Hide flags (stored only).</summary>
        public HideFlags hideFlags { get; set; }

        public Object()
        {
            m_InstanceId = System.Threading.Interlocked.Increment(ref s_NextInstanceId);
        }

        /// <summary>The name of the object. A component shares the name of its game object.</summary>
        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value ?? string.Empty; }
        }

        /// <summary>A copy of this asset with a new instance id (Instantiate of a non-scene object).</summary>
        internal Object CloneAsset()
        {
            Object o = (Object)MemberwiseClone();
            o.m_InstanceId = System.Threading.Interlocked.Increment(ref s_NextInstanceId);
            o.m_Destroyed = false;
            o.m_Destroying = false;
            o.name = name + "(Clone)";
            return o;
        }

        /// <summary>A number unique to this object for the life of the process.</summary>
        public int GetInstanceID() => m_InstanceId;

        public override int GetHashCode() => m_InstanceId;

        public override bool Equals(object other)
        {
            if (!ReferenceEquals(other, null) && !(other is Object)) return false;
            return CompareBaseObjects(this, other as Object);
        }

        private static bool IsAlive(Object o) => !o.m_Destroyed;

        private static bool CompareBaseObjects(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null);
            bool bNull = ReferenceEquals(b, null);
            if (aNull && bNull) return true;
            if (bNull) return !IsAlive(a);
            if (aNull) return !IsAlive(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object x, Object y) => CompareBaseObjects(x, y);

        public static bool operator !=(Object x, Object y) => !CompareBaseObjects(x, y);

        /// <summary>True when the object exists and was not destroyed.</summary>
        public static implicit operator bool(Object exists) => !CompareBaseObjects(exists, null);

        public override string ToString()
        {
            if (m_Destroyed) return "null";
            return name + " (" + GetType().FullName + ")";
        }

        // Destruction ---------------------------------------------------------------------------

        /// <summary>Destroys the object at the end of the current frame (or after t seconds).</summary>
        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        /// <summary>Destroys the object at once.</summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (ReferenceEquals(obj, null)) return;
            Engine.DestroyNow(obj);
        }

        /// <summary>Destroys the object at once.</summary>
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        /// <summary>Keeps the root object of the target alive when another scene is loaded.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        // Instantiation -------------------------------------------------------------------------

        /// <summary>Makes a live copy of the original (a game object with its hierarchy, or a component's).</summary>
        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);

        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null, null);

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
            => Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
            => Cloner.Instantiate(original, null, true, position, rotation);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
            => Cloner.Instantiate(original, parent, true, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Instantiate((Object)original, parent, worldPositionStays);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Instantiate((Object)original, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Instantiate((Object)original, position, rotation, parent);

        // Finding -------------------------------------------------------------------------------

        /// <summary>The first live object of the type on an active game object, or null.</summary>
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        /// <summary>The first live object of the type on an active game object, or null.</summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindObjects(type, false))
                return o;
            return null;
        }

        /// <summary>Every live object of the type on active game objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Engine.FindObjects(typeof(T), false)) list.Add((T)o);
            return list.ToArray();
        }

        /// <summary>Every live object of the type on active game objects.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> list = new List<Object>();
            foreach (Object o in Engine.FindObjects(type, false)) list.Add(o);
            return list.ToArray();
        }
    }

    /// <summary>Hide flags (stored only).</summary>
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61,
    }
}

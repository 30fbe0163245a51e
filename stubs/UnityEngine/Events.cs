// Part of a plain stand-in for the Unity engine: UnityEvent and UnityAction.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>When a persistent listener is called (stored only; they are always called here).</summary>
    public enum UnityEventCallState
    {
        Off = 0,
        EditorAndRuntime = 1,
        RuntimeOnly = 2,
    }

    /// <summary>
    /// Base of UnityEvent: persistent listeners (from a prefab: a target, a method name, an
    /// optional constant argument), then runtime listeners added with AddListener.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        internal sealed class PersistentCall
        {
            public Object Target;
            public string MethodName;
            public bool HasArgument;
            public object Argument;
        }

        internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public int GetPersistentEventCount() => m_PersistentCalls.Count;

        public Object GetPersistentTarget(int index) => m_PersistentCalls[index].Target;

        public string GetPersistentMethodName(int index) => m_PersistentCalls[index].MethodName;

        /// <summary>
        /// The state is dropped here, so every persistent listener keeps being called; Unity stores
        /// it and skips a listener whose state is Off.
        /// </summary>
        public void SetPersistentListenerState(int index, UnityEventCallState state) { }

        /// <summary>Removes the runtime listeners (persistent ones stay, as in Unity).</summary>
        public abstract void RemoveAllListeners();

        internal void AddPersistent(Object target, string method, bool hasArgument, object argument)
        {
            m_PersistentCalls.Add(new PersistentCall { Target = target, MethodName = method, HasArgument = hasArgument, Argument = argument });
        }

        /// <summary>Calls the persistent listeners with the event's arguments (or their constant argument).</summary>
        protected void InvokePersistent(object[] eventArgs)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.Target == null || string.IsNullOrEmpty(call.MethodName)) continue;
                MethodInfo method = FindMethod(call.Target.GetType(), call.MethodName, call.HasArgument ? 1 : eventArgs.Length);
                if (method == null && !call.HasArgument) method = FindMethod(call.Target.GetType(), call.MethodName, 0);
                if (method == null)
                {
                    Debug.LogError("UnityEvent: no method " + call.MethodName + " on " + call.Target.GetType().FullName);
                    continue;
                }
                ParameterInfo[] ps = method.GetParameters();
                object[] args;
                if (ps.Length == 0) args = null;
                else if (call.HasArgument) args = new[] { ConvertArgument(call.Argument, ps[0].ParameterType) };
                else args = eventArgs;
                try
                {
                    method.Invoke(call.Target, args);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
                }
            }
        }

        private static object ConvertArgument(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, value);
            try { return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture); }
            catch (Exception) { return value; }
        }

        private static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameters) return m;
            }
            return null;
        }

        /// <summary>A copy with the persistent listeners' targets mapped (for Instantiate).</summary>
        internal void CopyPersistentFrom(UnityEventBase source, Func<Object, Object> remap)
        {
            m_PersistentCalls = new List<PersistentCall>();
            foreach (PersistentCall c in source.m_PersistentCalls)
                m_PersistentCalls.Add(new PersistentCall { Target = remap(c.Target), MethodName = c.MethodName, HasArgument = c.HasArgument, Argument = c.Argument });
        }
    }

    /// <summary>An event without arguments.</summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { if (call != null) m_Listeners.Add(call); }

        public void RemoveListener(UnityAction call) => m_Listeners.Remove(call);

        public override void RemoveAllListeners() => m_Listeners.Clear();

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction a in m_Listeners.ToArray()) a();
        }
    }

    /// <summary>An event with one argument.</summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { if (call != null) m_Listeners.Add(call); }

        public void RemoveListener(UnityAction<T0> call) => m_Listeners.Remove(call);

        public override void RemoveAllListeners() => m_Listeners.Clear();

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> a in m_Listeners.ToArray()) a(arg0);
        }
    }

    /// <summary>An event with two arguments.</summary>
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        private readonly List<UnityAction<T0, T1>> m_Listeners = new List<UnityAction<T0, T1>>();

        public void AddListener(UnityAction<T0, T1> call) { if (call != null) m_Listeners.Add(call); }

        public void RemoveListener(UnityAction<T0, T1> call) => m_Listeners.Remove(call);

        public override void RemoveAllListeners() => m_Listeners.Clear();

        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistent(new object[] { arg0, arg1 });
            foreach (UnityAction<T0, T1> a in m_Listeners.ToArray()) a(arg0, arg1);
        }
    }

    /// <summary>An event with three arguments.</summary>
    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        private readonly List<UnityAction<T0, T1, T2>> m_Listeners = new List<UnityAction<T0, T1, T2>>();

        public void AddListener(UnityAction<T0, T1, T2> call) { if (call != null) m_Listeners.Add(call); }

        public void RemoveListener(UnityAction<T0, T1, T2> call) => m_Listeners.Remove(call);

        public override void RemoveAllListeners() => m_Listeners.Clear();

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            InvokePersistent(new object[] { arg0, arg1, arg2 });
            foreach (UnityAction<T0, T1, T2> a in m_Listeners.ToArray()) a(arg0, arg1, arg2);
        }
    }

    /// <summary>An event with four arguments.</summary>
    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        private readonly List<UnityAction<T0, T1, T2, T3>> m_Listeners = new List<UnityAction<T0, T1, T2, T3>>();

        public void AddListener(UnityAction<T0, T1, T2, T3> call) { if (call != null) m_Listeners.Add(call); }

        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => m_Listeners.Remove(call);

        public override void RemoveAllListeners() => m_Listeners.Clear();

        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            InvokePersistent(new object[] { arg0, arg1, arg2, arg3 });
            foreach (UnityAction<T0, T1, T2, T3> a in m_Listeners.ToArray()) a(arg0, arg1, arg2, arg3);
        }
    }
}

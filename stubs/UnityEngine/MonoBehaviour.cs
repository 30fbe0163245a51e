// Part of a plain stand-in for the Unity engine: MonoBehaviour, coroutines, yield instructions and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base class of the game's scripts. The engine finds Awake, OnEnable, Start, Update,
    /// LateUpdate, OnDisable, OnDestroy and the OnApplication* methods by reflection, whatever
    /// their access.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_EnabledState;
        internal bool m_Started;
        internal bool m_StartPending;

        /// <summary>Whether OnGUI uses layout (stored only).</summary>
        public bool useGUILayout { get; set; } = true;

        /// <summary>Logs a message (as Debug.Log).</summary>
        public static void print(object message) => Debug.Log(message);

        // Coroutines ----------------------------------------------------------------------------

        /// <summary>Starts a coroutine: it runs at once to its first yield, then on later frames.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return CoroutineRunner.Start(this, routine, null, null);
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        /// <summary>Starts the coroutine method of that name (none or one argument); StopCoroutine(name) stops it.</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo found = null;
            for (Type t = GetType(); t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
                    int n = m.GetParameters().Length;
                    if ((value == null && n == 0) || n == 1) { found = m; break; }
                }
            }
            if (found == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this);
                return null;
            }
            IEnumerator routine;
            try
            {
                routine = (IEnumerator)found.Invoke(this, found.GetParameters().Length == 1 ? new[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, this);
                return null;
            }
            return CoroutineRunner.Start(this, routine, methodName, null);
        }

        public void StopCoroutine(IEnumerator routine) => CoroutineRunner.Stop(this, c => ReferenceEquals(c.m_Routine, routine));

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            CoroutineRunner.Stop(this, c => ReferenceEquals(c, routine));
        }

        public void StopCoroutine(string methodName) => CoroutineRunner.Stop(this, c => c.m_MethodName == methodName);

        public void StopAllCoroutines() => CoroutineRunner.StopAll(this);

        // Invoke --------------------------------------------------------------------------------

        /// <summary>Calls the method of that name after the given (scaled) seconds.</summary>
        public void Invoke(string methodName, float time) => CoroutineRunner.AddInvoke(this, methodName, time, -1f);

        /// <summary>Calls the method of that name after the given seconds, then every repeatRate seconds.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 0.00001f && repeatRate != 0f) throw new UnityException("Invoke repeat rate has to be larger than 0.00001F");
            CoroutineRunner.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke() => CoroutineRunner.CancelInvokes(this, null);

        public void CancelInvoke(string methodName) => CoroutineRunner.CancelInvokes(this, methodName);

        public bool IsInvoking() => CoroutineRunner.IsInvoking(this, null);

        public bool IsInvoking(string methodName) => CoroutineRunner.IsInvoking(this, methodName);
    }

    /// <summary>Base of the values a coroutine can yield to wait.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>Waits the given scaled seconds of simulated time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>Waits until the WaitForEndOfFrame phase of the frame.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>Waits for the next frame (there is no separate physics step here).</summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>A yield instruction that waits while keepWaiting is true (checked each frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset() { }
    }

    /// <summary>Waits the given unscaled seconds of simulated time.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float m_WaitUntil = -1f;

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f) m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntil;
                if (!wait) m_WaitUntil = -1f;
                return wait;
            }
        }

        public override void Reset() => m_WaitUntil = -1f;
    }

    /// <summary>Waits until the predicate is true.</summary>
    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }

        public override bool keepWaiting => !m_Predicate();
    }

    /// <summary>Waits while the predicate is true.</summary>
    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }

        public override bool keepWaiting => m_Predicate();
    }

    /// <summary>A running coroutine; yielding it waits for it to finish.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal Coroutine m_Parent;
        internal bool m_Done;

        // What the coroutine waits for.
        internal int m_ResumeFrame;
        internal float m_ResumeTime = -1f;
        internal bool m_EndOfFrame;
        internal Coroutine m_WaitingOn;
        internal Func<bool> m_KeepWaiting;
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();

        internal Coroutine() { }
    }

    /// <summary>An asynchronous operation; here every operation completes at once.</summary>
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> m_Completed;

        public bool isDone { get; internal set; } = true;

        public float progress => isDone ? 1f : 0f;

        /// <summary>
        /// Only stored here and nothing in this stub reads it. In Unity it sets the order in which
        /// pending asynchronous operations run, but these operations never wait.
        /// </summary>
        public int priority { get; set; }

        /// <summary>
        /// Only stored here and nothing in this stub reads it, so an operation stays done whatever
        /// the value. In Unity, setting it to false holds a scene load at progress 0.9 with isDone
        /// false until it is set back to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        /// <summary>Raised when the operation is done (at once if it already is).</summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) { value?.Invoke(this); return; }
                m_Completed += value;
            }
            remove { m_Completed -= value; }
        }

        internal void Complete()
        {
            isDone = true;
            Action<AsyncOperation> c = m_Completed;
            m_Completed = null;
            c?.Invoke(this);
        }
    }

    /// <summary>Runs coroutines and Invokes for the frame loop.</summary>
    internal static class CoroutineRunner
    {
        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Rate;
            public int Frame;
        }

        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();

        internal static void Clear()
        {
            foreach (Coroutine c in s_Coroutines) c.m_Done = true;
            s_Coroutines.Clear();
            s_Invokes.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName, Coroutine parent)
        {
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!", owner);
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName, m_Parent = parent };
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>Moves the coroutine on until it yields something to wait for, or ends.</summary>
        private static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                bool more;
                try
                {
                    more = co.m_Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, co.m_Owner);
                    more = false;
                }
                if (co.m_Done) return;
                if (!more)
                {
                    Finish(co);
                    return;
                }
                object y = co.m_Routine.Current;
                ClearWait(co);
                switch (y)
                {
                    case null:
                        co.m_ResumeFrame = Time.frameCount + 1;
                        return;
                    case WaitForSeconds ws:
                        co.m_ResumeFrame = Time.frameCount + 1;
                        co.m_ResumeTime = Time.time + ws.m_Seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co.m_EndOfFrame = true;
                        co.m_ResumeFrame = Engine.s_Phase == Engine.FramePhase.EndOfFrame || Engine.s_Phase == Engine.FramePhase.Destroy
                            || Engine.s_Phase == Engine.FramePhase.Idle ? Time.frameCount + 1 : Time.frameCount;
                        return;
                    case Coroutine other:
                        if (other.m_Done) continue;
                        co.m_WaitingOn = other;
                        other.m_Waiters.Add(co);
                        return;
                    case CustomYieldInstruction custom:
                        co.m_ResumeFrame = Time.frameCount + 1;
                        co.m_KeepWaiting = () => custom.keepWaiting;
                        return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        co.m_ResumeFrame = Time.frameCount + 1;
                        co.m_KeepWaiting = () => !op.isDone;
                        return;
                    case IEnumerator nested:
                        Coroutine child = Start(co.m_Owner, nested, null, co);
                        if (child == null || child.m_Done) continue;
                        co.m_WaitingOn = child;
                        child.m_Waiters.Add(co);
                        return;
                    default:
                        co.m_ResumeFrame = Time.frameCount + 1;
                        return;
                }
            }
        }

        private static void ClearWait(Coroutine co)
        {
            co.m_ResumeFrame = 0;
            co.m_ResumeTime = -1f;
            co.m_EndOfFrame = false;
            co.m_WaitingOn = null;
            co.m_KeepWaiting = null;
        }

        private static void Finish(Coroutine co)
        {
            if (co.m_Done) return;
            co.m_Done = true;
            s_Coroutines.Remove(co);
            Coroutine[] waiters = co.m_Waiters.ToArray();
            co.m_Waiters.Clear();
            foreach (Coroutine w in waiters)
            {
                if (w.m_Done || !ReferenceEquals(w.m_WaitingOn, co)) continue;
                w.m_WaitingOn = null;
                Advance(w);
            }
        }

        private static bool IsReady(Coroutine co, bool endOfFrame)
        {
            if (co.m_Done || co.m_EndOfFrame != endOfFrame) return false;
            if (Time.frameCount < co.m_ResumeFrame) return false;
            if (co.m_WaitingOn != null) return false;
            if (co.m_ResumeTime >= 0f && Time.time < co.m_ResumeTime) return false;
            if (co.m_KeepWaiting != null)
            {
                try
                {
                    if (co.m_KeepWaiting()) return false;
                }
                catch (Exception e)
                {
                    Debug.LogException(e, co.m_Owner);
                    Stop(co);
                    return false;
                }
            }
            return true;
        }

        /// <summary>Resumes the coroutines that are due in this phase of the frame.</summary>
        internal static void RunDue(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy)
                {
                    Stop(co);
                    continue;
                }
                if (IsReady(co, endOfFrame)) Advance(co);
            }
        }

        private static void Stop(Coroutine co)
        {
            if (co.m_Done) return;
            co.m_Done = true;
            s_Coroutines.Remove(co);
            // A nested routine started by a yield belongs to its parent and stops with it.
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (ReferenceEquals(c.m_Parent, co)) Stop(c);
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (!c.m_Done && ReferenceEquals(c.m_Owner, owner) && match(c)) Stop(c);
        }

        internal static void StopAll(MonoBehaviour owner) => Stop(owner, c => true);

        // Invoke --------------------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.time + Math.Max(0f, delay), Rate = rate, Frame = Time.frameCount });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(e => ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_Invokes.Exists(e => ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method));
        }

        internal static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(e)) continue;
                if (e.Owner.m_Destroyed)
                {
                    s_Invokes.Remove(e);
                    continue;
                }
                if (e.Frame >= Time.frameCount || Time.time < e.Time) continue;
                if (e.Rate > 0f) e.Time += e.Rate;
                else if (e.Rate == 0f) e.Frame = Time.frameCount;
                else s_Invokes.Remove(e);
                if (!e.Owner.m_GameObject.activeInHierarchy) continue;
                if (!Engine.InvokeMessage(e.Owner, e.Method, null))
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.", e.Owner);
            }
        }
    }
}

using System;
using LanbeTia.Unity.Mmaf;
using UnityEngine;

namespace LanbeTia.Unity
{
    /// <summary>
    /// The curves a <see cref="Tween"/> eases its progress by.
    /// </summary>
    public enum EaseType
    {
        Linear,
        QuadIn,
        QuadOut,
        QuadInOut,
        SineInOut
    }

    /// <summary>
    /// A component that runs for a duration, steps its subclass with the eased progress from 0 to 1
    /// each frame, then calls back and removes itself.
    /// </summary>
    public abstract class Tween : MonoBehaviour
    {
        #region Fields
        private float m_Duration;
        private float m_Elapsed;
        private EaseType m_Ease;
        private Action m_Callback;
        private bool m_Stopped;
        #endregion

        #region Methods
        /// <summary>Adds a tween of type T to the object.</summary>
        public static T Create<T>(GameObject go, float duration, EaseType ease, Action callback) where T : Tween
        {
            T tween = go.AddComponent<T>();
            tween.m_Duration = duration;
            tween.m_Ease = ease;
            tween.m_Callback = callback;
            return tween;
        }

        /// <summary>Moves the subject to the eased progress t, from 0 to 1.</summary>
        protected abstract void Step(float t);

        /// <summary>Stops the tween where it is, without calling back.</summary>
        public void Stop()
        {
            m_Stopped = true;
            Destroy(this);
        }

        protected virtual void Update()
        {
            if (m_Stopped)
            {
                return;
            }
            m_Elapsed += Time.deltaTime;
            float progress = m_Duration <= 0 ? 1 : Mathf.Clamp01(m_Elapsed / m_Duration);
            Step(Ease(m_Ease, progress));
            if (progress >= 1)
            {
                m_Stopped = true;
                Destroy(this);
                m_Callback.AttemptInvoke();
            }
        }

        /// <summary>The eased value of the progress t.</summary>
        public static float Ease(EaseType ease, float t)
        {
            switch (ease)
            {
                case EaseType.QuadIn: return t * t;
                case EaseType.QuadOut: return t * (2 - t);
                case EaseType.QuadInOut: return t < 0.5f ? 2 * t * t : -1 + ((4 - (2 * t)) * t);
                case EaseType.SineInOut: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1);
                default: return t;
            }
        }
        #endregion
    }

    /// <summary>
    /// Eases a number from a start to an end, handing each value to a setter.
    /// </summary>
    public class ValueTween : Tween
    {
        #region Fields
        private float m_Start;
        private float m_End;
        private Action<float> m_Setter;
        #endregion

        #region Methods
        public void Initialise(float start, float end, Action<float> setter)
        {
            m_Start = start;
            m_End = end;
            m_Setter = setter;
        }

        protected override void Step(float t)
        {
            m_Setter.AttemptInvoke(Mathf.LerpUnclamped(m_Start, m_End, t));
        }
        #endregion
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Plays the named animation states of its <see cref="Animator"/> and calls back when
    /// the state has run its length. A transition plays the state named after its type ("Enter",
    /// "Exit"); with no direction it snaps there at once. A state the player does not hold ends at
    /// once.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class AnimationPlayer : MonoBehaviour
    {
        #region Fields
        [SerializeField] private List<string> m_Clips = new List<string>();
        [SerializeField] private float m_Length = 0.25f;

        private Animator m_Animator;
        private Coroutine m_Routine;
        private Action m_Callback;
        #endregion

        #region Properties
        public Animator Animator
        {
            get { return m_Animator ?? (m_Animator = GetComponent<Animator>()); }
        }

        public bool IsPlaying { get; private set; }

        /// <summary>Whether the player holds no animation at all.</summary>
        public bool IsEmpty
        {
            get { return m_Clips.Count == 0; }
        }
        #endregion

        #region Methods
        public void Play(TransitionType type, TransitionDirection direction, Action callback)
        {
            if (direction == TransitionDirection.None)
            {
                SnapToStart(type.ToString());
                callback.AttemptInvoke();
                return;
            }

            Play(type.ToString(), callback);
        }

        /// <summary>Plays the state, cutting short the one playing (whose callback is dropped).</summary>
        public void Play(string name, Action callback = null)
        {
            StopAnimations();
            Animator.Play(name);

            if (!m_Clips.Contains(name) || !isActiveAndEnabled)
            {
                callback.AttemptInvoke();
                return;
            }

            IsPlaying = true;
            m_Callback = callback;
            m_Routine = StartCoroutine(Run());
        }

        public void SetUpdateMode(AnimatorUpdateMode mode)
        {
            Animator.updateMode = mode;
        }

        /// <summary>Stops the state playing; its callback is dropped.</summary>
        public void StopAnimations()
        {
            if (m_Routine != null)
            {
                StopCoroutine(m_Routine);
            }
            m_Routine = null;
            m_Callback = null;
            IsPlaying = false;
        }

        /// <summary>Jumps to the end of the state playing, which still calls back.</summary>
        public void SnapToEnd()
        {
            Action callback = m_Callback;
            StopAnimations();
            callback.AttemptInvoke();
        }

        /// <summary>Holds the first frame of the state without playing it.</summary>
        public void SnapToStart(string name)
        {
            StopAnimations();
            Animator.Play(name, 0, 0f);
        }

        private IEnumerator Run()
        {
            if (Animator.updateMode == AnimatorUpdateMode.UnscaledTime)
                yield return new WaitForSecondsRealtime(m_Length);
            else
                yield return new WaitForSeconds(m_Length);

            Action callback = m_Callback;
            m_Routine = null;
            m_Callback = null;
            IsPlaying = false;
            callback.AttemptInvoke();
        }
        #endregion
    }
}

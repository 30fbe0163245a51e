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
            get { return this.m_Animator ?? (this.m_Animator = this.GetComponent<Animator>()); }
        }

        public bool IsPlaying { get; private set; }

        /// <summary>Whether the player holds no animation at all.</summary>
        public bool IsEmpty
        {
            get { return this.m_Clips.Count == 0; }
        }
        #endregion

        #region Methods
        public void Play(TransitionType type, TransitionDirection direction, Action callback)
        {
            if (direction == TransitionDirection.None)
            {
                this.SnapToStart(type.ToString());
                callback.AttemptInvoke();
                return;
            }

            this.Play(type.ToString(), callback);
        }

        /// <summary>Plays the state, cutting short the one playing (whose callback is dropped).</summary>
        public void Play(string name, Action callback = null)
        {
            this.StopAnimations();
            this.Animator.Play(name);

            if (!this.m_Clips.Contains(name) || !this.isActiveAndEnabled)
            {
                callback.AttemptInvoke();
                return;
            }

            this.IsPlaying = true;
            this.m_Callback = callback;
            this.m_Routine = this.StartCoroutine(this.Run());
        }

        public void SetUpdateMode(AnimatorUpdateMode mode)
        {
            this.Animator.updateMode = mode;
        }

        /// <summary>Stops the state playing; its callback is dropped.</summary>
        public void StopAnimations()
        {
            if (this.m_Routine != null)
            {
                this.StopCoroutine(this.m_Routine);
            }
            this.m_Routine = null;
            this.m_Callback = null;
            this.IsPlaying = false;
        }

        /// <summary>Jumps to the end of the state playing, which still calls back.</summary>
        public void SnapToEnd()
        {
            Action callback = this.m_Callback;
            this.StopAnimations();
            callback.AttemptInvoke();
        }

        /// <summary>Holds the first frame of the state without playing it.</summary>
        public void SnapToStart(string name)
        {
            this.StopAnimations();
            this.Animator.Play(name, 0, 0f);
        }

        private IEnumerator Run()
        {
            if (this.Animator.updateMode == AnimatorUpdateMode.UnscaledTime)
                yield return new WaitForSecondsRealtime(this.m_Length);
            else
                yield return new WaitForSeconds(this.m_Length);

            Action callback = this.m_Callback;
            this.m_Routine = null;
            this.m_Callback = null;
            this.IsPlaying = false;
            callback.AttemptInvoke();
        }
        #endregion
    }
}

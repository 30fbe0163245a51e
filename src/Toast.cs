/*
 * A toast popup driven by its AnimationPlayer. Pop plays the pop clip and, after CookTime seconds,
 * asks the Toaster to dismiss its current toast; Close plays the dismiss clip with Closed as its
 * completion. Taps and right swipes also ask the Toaster to dismiss, after disabling the button.
 */
using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf {
    [RequireComponent(typeof(AnimationPlayer))]
    public class Toast : MonoBehaviour {
        public event Action Closed = delegate { };

        /// <summary>
        /// Seconds a popped toast stays before its automatic dismiss request.
        /// </summary>
        public const float CookTime = 4f;

        private AnimationPlayer m_Animation;
        private bool m_Dismissing;

        protected virtual void Awake() {
            m_Animation = GetComponent<AnimationPlayer>();
        }

        public virtual void Initialise(ToastData data) {
            // handled by sub-classes
        }

        public void Pop() {
            m_Animation.Play("Pop");
            this.WaitFor(CookTime, CanvasSingleton<Toaster>.Instance.DismissToast);
        }

        public void Close() {
            // m_Dismissing lets the dismiss clip start only once, so further dismiss requests
            // during it are ignored.
            if(!m_Dismissing) {
                m_Animation.Play("Dismiss", Closed);
                m_Dismissing = true;
            }
        }

        public void OnBtnDrag(Interaction eventData) {
            // dismiss on right swipe
            if(ScrollUtility.GetDirection(eventData.TotalDeltaPos) == Direction.Right) {
                eventData.Button.ToggleInteractable(false);
                CanvasSingleton<Toaster>.Instance.DismissToast();
            }
        }

        public virtual void OnBtnTap(Interaction eventData) {
            // block interactions until destroyed
            eventData.Button.ToggleInteractable(false);
            CanvasSingleton<Toaster>.Instance.DismissToast();
        }
    }
}

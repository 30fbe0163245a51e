using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A part of a screen that enters and leaves with its own animation, taking its direct
    /// sub-panels (the panels below it that no other panel holds) along.
    /// </summary>
    public class HudPanel : MonoBehaviour, ITransitionable
    {
        #region Fields
        protected RectTransform m_Transform;
        protected AnimationPlayer m_Animation;
        protected List<HudPanel> m_SubPanels;
        #endregion

        #region Methods
        protected virtual void Awake()
        {
            m_Transform = transform.ToRect();
            m_Animation = GetComponent<AnimationPlayer>();
            m_SubPanels = new List<HudPanel>(GetComponentsInChildren<HudPanel>(true));
            m_SubPanels.RemoveAll(p => p == this || p.transform.parent.GetComponentInParent<HudPanel>() != this);
        }

        /// <summary>Activates the panel and plays it in.</summary>
        public virtual void Show(TransitionDirection direction, Action callback)
        {
            gameObject.SetActive(true);
            Transition(TransitionType.Enter, direction, callback);
        }

        public virtual void Transition(TransitionType type, TransitionDirection direction, Action callback)
        {
            TransitionInternal(type, direction, callback);
        }

        /// <summary>Plays the panel's animation and those of its sub-panels, calling back once all are done.</summary>
        protected virtual void TransitionInternal(TransitionType type, TransitionDirection direction, Action callback)
        {
            var task = new Task(m_SubPanels.Count + 1, callback);

            if (m_Animation != null)
                m_Animation.Play(type, direction, task.Increment);
            else
                task.Increment();

            m_SubPanels.ForEach(p => p.Transition(type, direction, task.Increment));
        }
        #endregion
    }
}

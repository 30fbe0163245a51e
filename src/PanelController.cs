using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A screen that shows one of its panels at a time: it enters on the panel at
    /// <see cref="m_PanelIndex"/>, jumps between panels, and its back button steps back a panel
    /// before it leaves the screen.
    /// </summary>
    public abstract class PanelController : HudController
    {
        #region Fields
        [SerializeField] protected List<HudPanel> m_Panels = new List<HudPanel>();

        protected int m_PanelIndex;
        protected HudPanel m_CurrentPanel;
        #endregion

        #region Methods
        protected T GetPanelAtIndexAs<T>(int index) where T : HudPanel
        {
            return m_Panels[index] as T;
        }

        protected override void BeginScreen(bool enableInput = true, Action callback = null)
        {
            m_CurrentPanel = m_Panels[m_PanelIndex];
            m_Panels.ForEach(p => p.SetActive(false));

            var task = new Task(2, callback);
            m_CurrentPanel.Show(GetEntranceDirection(), task.Increment);
            base.BeginScreen(enableInput, task.Increment);
        }

        /// <summary>On leaving, the current panel plays out with the screen.</summary>
        public override void Transition(TransitionType type, TransitionDirection direction, Action callback)
        {
            if (type == TransitionType.Exit && m_CurrentPanel != null)
            {
                var task = new Task(2, callback);
                base.Transition(type, direction, task.Increment);
                m_CurrentPanel.Transition(type, direction, task.Increment);
            }
            else
            {
                base.Transition(type, direction, callback);
            }
        }

        /// <summary>Plays the current panel out and the given one in, forward or back by their order.</summary>
        protected void JumpToPanel(HudPanel panel)
        {
            HudPanel previous = m_CurrentPanel;
            int index = m_Panels.IndexOf(panel);
            var direction = index < m_PanelIndex ? TransitionDirection.Backward : TransitionDirection.Forward;

            m_PanelIndex = index;
            m_CurrentPanel = panel;
            PrefabSingleton<ButtonManager>.Instance.ToggleInput(false);

            previous.Transition(TransitionType.Exit, direction, () =>
            {
                previous.SetActive(false);
                panel.Show(direction, () => PrefabSingleton<ButtonManager>.Instance.ToggleInput(true));
            });
        }

        /// <summary>Steps back to the panel before the current one, or leaves the screen from the first.</summary>
        protected override void GoToPrevious()
        {
            if (m_PanelIndex > 0)
                JumpToPanel(m_Panels[m_PanelIndex - 1]);
            else
                LeaveScreen();
        }
        #endregion
    }
}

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
            return this.m_Panels[index] as T;
        }

        protected override void BeginScreen(bool enableInput = true, Action callback = null)
        {
            this.m_CurrentPanel = this.m_Panels[this.m_PanelIndex];
            this.m_Panels.ForEach(p => p.SetActive(false));

            var task = new Task(2, callback);
            this.m_CurrentPanel.Show(this.GetEntranceDirection(), task.Increment);
            base.BeginScreen(enableInput, task.Increment);
        }

        /// <summary>On leaving, the current panel plays out with the screen.</summary>
        public override void Transition(TransitionType type, TransitionDirection direction, Action callback)
        {
            if (type == TransitionType.Exit && this.m_CurrentPanel != null)
            {
                var task = new Task(2, callback);
                base.Transition(type, direction, task.Increment);
                this.m_CurrentPanel.Transition(type, direction, task.Increment);
            }
            else
            {
                base.Transition(type, direction, callback);
            }
        }

        /// <summary>Plays the current panel out and the given one in, forward or back by their order.</summary>
        protected void JumpToPanel(HudPanel panel)
        {
            HudPanel previous = this.m_CurrentPanel;
            int index = this.m_Panels.IndexOf(panel);
            var direction = index < this.m_PanelIndex ? TransitionDirection.Backward : TransitionDirection.Forward;

            this.m_PanelIndex = index;
            this.m_CurrentPanel = panel;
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
            if (this.m_PanelIndex > 0)
                this.JumpToPanel(this.m_Panels[this.m_PanelIndex - 1]);
            else
                this.LeaveScreen();
        }
        #endregion
    }
}

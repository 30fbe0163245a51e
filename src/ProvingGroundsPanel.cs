/*
 * Panel showing proving progress with a fight button; each Show reloads the bar from the user's
 * stored progress, and the button raises LobbyFight for the hosting controller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    public class ProvingGroundsPanel : HudPanel
    {
        ProvingGroundsBar m_Bar;

        /// <summary>
        /// Starts with an empty handler, so the event is never null.
        /// </summary>
        public event Action LobbyFight = () => { };

        protected override void Awake()
        {
            base.Awake();
            m_Bar = GetComponentInChildren<ProvingGroundsBar>();
        }

        public override void Show(TransitionDirection direction, Action callback)
        {
            base.Show(direction, callback);
            m_Bar.Initialise(GameState.User.Leaderboard.ProvingProgress);
        }

        public void OnBtnFight(Interaction eventData)
        {
            LobbyFight.AttemptInvoke();
        }
    }
}

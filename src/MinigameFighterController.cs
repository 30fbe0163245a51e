using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The player's fighter in a minigame: it plays the session's success and fail emotes, and
    /// calls back once one is over. Its partner (an opponent, or a prop such as a punchbag, which
    /// only reacts when hit) plays along.
    /// </summary>
    public class MinigameFighterController : FighterController
    {
        #region Constants
        private const float EmoteTime = 1f;
        #endregion

        #region Fields
        private Animator m_Partner;
        private bool m_PartnerIsProp;
        private string m_SuccessEmote;
        private string m_FailEmote;
        #endregion

        #region Properties
        public Avatar AverageAvatar { get; set; }
        #endregion

        #region Methods
        public void Initialise(Animator partner, bool isProp)
        {
            m_Partner = partner;
            m_PartnerIsProp = isProp;
        }

        public void SetSession(MinigameSession session)
        {
            m_SuccessEmote = session.SuccessEmote;
            m_FailEmote = session.FailEmote;
        }

        public void PlaySuccess(Action callback)
        {
            Play(m_SuccessEmote, true, callback);
        }

        public void PlayFail(Action callback)
        {
            Play(m_FailEmote, !m_PartnerIsProp, callback);
        }

        private void Play(string emote, bool partner, Action callback)
        {
            if (!string.IsNullOrEmpty(emote))
            {
                if (m_Animator != null)
                    m_Animator.SetTrigger(emote);
                if (partner && m_Partner != null)
                    m_Partner.SetTrigger(emote);
            }
            this.WaitFor(EmoteTime, callback);
        }
        #endregion
    }
}

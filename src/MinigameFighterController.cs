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
            this.m_Partner = partner;
            this.m_PartnerIsProp = isProp;
        }

        public void SetSession(MinigameSession session)
        {
            this.m_SuccessEmote = session.SuccessEmote;
            this.m_FailEmote = session.FailEmote;
        }

        public void PlaySuccess(Action callback)
        {
            this.Play(this.m_SuccessEmote, true, callback);
        }

        public void PlayFail(Action callback)
        {
            this.Play(this.m_FailEmote, !this.m_PartnerIsProp, callback);
        }

        private void Play(string emote, bool partner, Action callback)
        {
            if (!string.IsNullOrEmpty(emote))
            {
                if (this.m_Animator != null)
                    this.m_Animator.SetTrigger(emote);
                if (partner && this.m_Partner != null)
                    this.m_Partner.SetTrigger(emote);
            }
            this.WaitFor(EmoteTime, callback);
        }
        #endregion
    }
}

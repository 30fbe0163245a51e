using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Result dialog that lights the stars won, one by one, once it has opened (its
    /// children below "Stars", each with an <see cref="OnOffToggle"/>); the player may leave once
    /// the attempt is complete. A star count below zero shows no stars.
    /// </summary>
    public class ExpDialog : Dialog
    {
        #region Constants
        private const float StarDelay = 0.5f;
        #endregion

        #region Fields
        protected List<OnOffToggle> m_Stars;
        protected int m_StarCount;
        protected bool m_IsWinner;
        #endregion

        #region Methods
        protected override void Awake()
        {
            base.Awake();
            m_Stars = m_RectRoot.FindComponents<OnOffToggle>("Stars");
        }

        /// <summary>Fills the dialog from the result.</summary>
        public virtual void Initialise()
        {
        }

        public override void Begin()
        {
            base.Begin();
            BeginAnimations();
        }

        public override void Close()
        {
            StopAnimations();
            base.Close();
        }

        /// <summary>Holds the buttons back and lights the stars won.</summary>
        protected virtual void BeginAnimations()
        {
            if (m_BtnPrimary != null)
                m_BtnPrimary.Toggle(false);
            StartCoroutine(LightStars());
        }

        protected virtual void StopAnimations()
        {
            StopAllCoroutines();
        }

        protected virtual void OnStarsComplete()
        {
            AttemptComplete();
        }

        /// <summary>Lets the player leave.</summary>
        protected void AttemptComplete()
        {
            if (m_BtnPrimary != null)
                m_BtnPrimary.Toggle(true);
        }

        private IEnumerator LightStars()
        {
            m_Stars.ForEach(s => s.SetState(false));
            for (int i = 0; i < m_StarCount && i < m_Stars.Count; i++)
            {
                yield return new WaitForSeconds(StarDelay);
                m_Stars[i].SetState(true);
            }
            OnStarsComplete();
        }
        #endregion
    }
}

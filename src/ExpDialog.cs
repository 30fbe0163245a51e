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
            this.m_Stars = this.m_RectRoot.FindComponents<OnOffToggle>("Stars");
        }

        /// <summary>Fills the dialog from the result.</summary>
        public virtual void Initialise()
        {
        }

        public override void Begin()
        {
            base.Begin();
            this.BeginAnimations();
        }

        public override void Close()
        {
            this.StopAnimations();
            base.Close();
        }

        /// <summary>Holds the buttons back and lights the stars won.</summary>
        protected virtual void BeginAnimations()
        {
            if (this.m_BtnPrimary != null)
                this.m_BtnPrimary.Toggle(false);
            this.StartCoroutine(this.LightStars());
        }

        protected virtual void StopAnimations()
        {
            this.StopAllCoroutines();
        }

        protected virtual void OnStarsComplete()
        {
            this.AttemptComplete();
        }

        /// <summary>Lets the player leave.</summary>
        protected void AttemptComplete()
        {
            if (this.m_BtnPrimary != null)
                this.m_BtnPrimary.Toggle(true);
        }

        private IEnumerator LightStars()
        {
            this.m_Stars.ForEach(s => s.SetState(false));
            for (int i = 0; i < this.m_StarCount && i < this.m_Stars.Count; i++)
            {
                yield return new WaitForSeconds(StarDelay);
                this.m_Stars[i].SetState(true);
            }
            this.OnStarsComplete();
        }
        #endregion
    }
}

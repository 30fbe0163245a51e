using UnityEngine;

namespace LanbeTia.Unity
{
    /// <summary>
    /// A component whose set-up, <see cref="Awaken"/>, runs once: on Awake, or earlier when a
    /// caller needs it through <see cref="ForceAwake"/>.
    /// </summary>
    public abstract class ForceAwakeMono : MonoBehaviour
    {
        #region Fields
        private bool m_IsAwake;
        #endregion

        #region Methods
        protected void Awake()
        {
            ForceAwake();
        }

        /// <summary>Runs <see cref="Awaken"/> unless it has run.</summary>
        public void ForceAwake()
        {
            if (!m_IsAwake)
            {
                m_IsAwake = true;
                Awaken();
            }
        }

        protected virtual void Awaken()
        {
        }
        #endregion
    }
}

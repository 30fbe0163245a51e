using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 The state of one press on a <see cref="RectButton"/>: where and when it began, how
    /// far the pointer has moved since, and whether it is still over the button.
    /// </summary>
    public class Interaction
    {
        #region Fields
        private Vector3 m_StartPos;
        private Vector3 m_LastPos;
        private float m_StartTime;
        #endregion

        #region Properties
        public RectTransform Transform { get; private set; }
        public RectButton Button { get; private set; }

        /// <summary>Whether the current press began on the button (until it is released).</summary>
        public bool WasOnButton { get; private set; }

        /// <summary>Whether the pointer was over the button at the last update.</summary>
        public bool IsOnButton { get; private set; }

        /// <summary>Movement of the pointer since the last update.</summary>
        public Vector3 DeltaPos { get; private set; }

        /// <summary>Movement of the pointer since the press began.</summary>
        public Vector3 TotalDeltaPos { get; private set; }

        /// <summary>Seconds (real time) since the press began.</summary>
        public float TotalDeltaTime { get; private set; }
        #endregion

        #region Methods
        public Interaction(RectTransform transform, RectButton button)
        {
            Transform = transform;
            Button = button;
        }

        public void OnPointerDown()
        {
            OnRelease();
            m_StartPos = m_LastPos = ButtonManager.Instance.PointerPosition;
            m_StartTime = Time.unscaledTime;
            WasOnButton = true;
            IsOnButton = true;
        }

        public void OnPointerHold(bool hit)
        {
            Track(hit);
        }

        public void OnPointerUp(bool hit)
        {
            Track(hit);
        }

        /// <summary>Forgets the press, so the next one starts with fresh deltas and times.</summary>
        public void OnRelease()
        {
            WasOnButton = false;
            IsOnButton = false;
            DeltaPos = TotalDeltaPos = Vector3.zero;
            TotalDeltaTime = 0f;
        }

        private void Track(bool hit)
        {
            Vector3 pos = ButtonManager.Instance.PointerPosition;
            DeltaPos = pos - m_LastPos;
            TotalDeltaPos = pos - m_StartPos;
            TotalDeltaTime = Time.unscaledTime - m_StartTime;
            m_LastPos = pos;
            IsOnButton = hit;
        }
        #endregion
    }
}

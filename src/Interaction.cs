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
            this.Transform = transform;
            this.Button = button;
        }

        public void OnPointerDown()
        {
            this.OnRelease();
            this.m_StartPos = this.m_LastPos = ButtonManager.Instance.PointerPosition;
            this.m_StartTime = Time.unscaledTime;
            this.WasOnButton = true;
            this.IsOnButton = true;
        }

        public void OnPointerHold(bool hit)
        {
            this.Track(hit);
        }

        public void OnPointerUp(bool hit)
        {
            this.Track(hit);
        }

        /// <summary>Forgets the press, so the next one starts with fresh deltas and times.</summary>
        public void OnRelease()
        {
            this.WasOnButton = false;
            this.IsOnButton = false;
            this.DeltaPos = this.TotalDeltaPos = Vector3.zero;
            this.TotalDeltaTime = 0f;
        }

        private void Track(bool hit)
        {
            Vector3 pos = ButtonManager.Instance.PointerPosition;
            this.DeltaPos = pos - this.m_LastPos;
            this.TotalDeltaPos = pos - this.m_StartPos;
            this.TotalDeltaTime = Time.unscaledTime - this.m_StartTime;
            this.m_LastPos = pos;
            this.IsOnButton = hit;
        }
        #endregion
    }
}

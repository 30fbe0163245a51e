using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 The root of the scene camera: after the frame's updates it takes the position and
    /// looks at the point last given to it.
    /// </summary>
    public class SceneCam : MonoBehaviour, ILateUpdate
    {
        #region Fields
        private Vector3 m_Position;
        private Vector3 m_LookAt = Vector3.forward;
        #endregion

        #region Methods
        public void SetPosition(Vector3 position)
        {
            this.m_Position = position;
        }

        public void SetLookAt(Vector3 lookAt)
        {
            this.m_LookAt = lookAt;
        }

        private void LateUpdate()
        {
            this.transform.position = this.m_Position;
            if (this.m_LookAt != this.m_Position)
                this.transform.LookAt(this.m_LookAt);
        }
        #endregion
    }
}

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
            m_Position = position;
        }

        public void SetLookAt(Vector3 lookAt)
        {
            m_LookAt = lookAt;
        }

        private void LateUpdate()
        {
            transform.position = m_Position;
            if (m_LookAt != m_Position)
                transform.LookAt(m_LookAt);
        }
        #endregion
    }
}

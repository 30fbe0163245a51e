using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Owns the two cameras that live across scenes: the scene camera, which films the
    /// environment and moves between its camera points, and the camera of the screens.
    /// </summary>
    public class CameraMan : MonoSingleton<CameraMan>
    {
        #region Properties
        public SceneCam SceneCam { get; private set; }

        public Camera HudCam { get; private set; }
        #endregion

        #region Methods
        /// <summary>Builds the cameras once.</summary>
        public void Initialise()
        {
            if (SceneCam == null)
            {
                SceneCam = PrefabFactory.SceneCam();
                SceneCam.transform.SetParent(transform, false);
            }

            if (HudCam == null)
            {
                HudCam = PrefabFactory.HudCam();
                HudCam.transform.SetParent(transform, true);
            }
        }

        /// <summary>Puts the scene camera at the point, looking the way the point faces.</summary>
        public void MoveTo(Transform point)
        {
            Initialise();
            SceneCam.SetPosition(point.position);
            SceneCam.SetLookAt(point.position + point.forward);
        }
        #endregion
    }
}

using LanbeTia.Unity.Mmaf;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity
{
    /// <summary>
    /// A <see cref="PrefabSingleton{T}"/> that draws on a canvas of its own, in front of the
    /// canvases of lower <see cref="Order"/>. Its content goes under <see cref="m_Transform"/>,
    /// the canvas child named "Canvas" (made when the prefab has none; an overlay unless the prefab's
    /// canvas is drawn by a camera, which is then the camera of the screens).
    /// </summary>
    public abstract class CanvasSingleton<T> : PrefabSingleton<T> where T : CanvasSingleton<T>
    {
        #region Fields
        protected RectTransform m_Transform;
        #endregion

        #region Properties
        /// <summary>The sorting order of the canvas.</summary>
        protected virtual int Order { get { return 0; } }
        #endregion

        #region Methods
        protected override void OnCreated()
        {
            Transform canvas = transform.Find("Canvas");
            if (canvas == null)
            {
                var go = new GameObject("Canvas");
                canvas = go.AddComponent<RectTransform>();
                canvas.SetParent(transform, false);
            }
            m_Transform = (RectTransform)canvas;
            Canvas component = canvas.GetComponent<Canvas>();
            if (component == null)
            {
                component = canvas.gameObject.AddComponent<Canvas>();
                component.renderMode = RenderMode.ScreenSpaceOverlay;
            }
            else if (component.renderMode == RenderMode.ScreenSpaceCamera)
            {
                // A canvas the prefab has drawn by a camera is drawn by the camera of the screens.
                MonoSingleton<CameraMan>.Instance.Initialise();
                component.worldCamera = MonoSingleton<CameraMan>.Instance.HudCam;
            }
            component.sortingOrder = Order;
            if (canvas.GetComponent<CanvasScaler>() == null)
            {
                canvas.gameObject.AddComponent<CanvasScaler>();
            }
        }
        #endregion
    }
}

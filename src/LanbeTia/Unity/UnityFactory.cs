/*
 * Creates game objects in code and sets them up: a child carrying a requested component, a
 * perspective camera and a perspective projector. Each method makes a new object named by the
 * caller, and the camera and projector methods leave it at the scene root.
 */
using UnityEngine;

namespace LanbeTia.Unity
{
    /// <summary>
    /// Builds engine objects in code.
    /// </summary>
    public static class UnityFactory
    {
        /// <summary>A new child object of the parent holding a component of type T.</summary>
        public static T CreateChild<T>(Transform parent, string name) where T : Component
        {
            var go = new GameObject(name);
            // The RectTransform is added before parenting, either when T asks for one or when the
            // parent is a UI rectangle, so the new object joins the parent's layout as a
            // rectangle.
            if (typeof(RectTransform).IsAssignableFrom(typeof(T)) || parent is RectTransform)
            {
                go.AddComponent<RectTransform>();
            }
            go.transform.SetParent(parent, false);
            // GetComponent comes first, so a RectTransform already added above is returned instead
            // of adding a second one.
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>A new perspective camera.</summary>
        public static Camera CameraPerspective(float depth, float near, float far, float fieldOfView, CameraClearFlags clearFlags, Color background, string name)
        {
            var camera = new GameObject(name).AddComponent<Camera>();
            // Perspective is set explicitly so fieldOfView applies.
            camera.orthographic = false;
            camera.depth = depth;
            camera.nearClipPlane = near;
            camera.farClipPlane = far;
            camera.fieldOfView = fieldOfView;
            camera.clearFlags = clearFlags;
            camera.backgroundColor = background;
            return camera;
        }

        /// <summary>A new perspective projector.</summary>
        public static Projector ProjectorPerspective(Material material, float near, float far, float aspectRatio, float fieldOfView, string name)
        {
            var projector = new GameObject(name).AddComponent<Projector>();
            // Perspective is set explicitly so fieldOfView and aspectRatio shape the projection.
            projector.orthographic = false;
            projector.material = material;
            projector.nearClipPlane = near;
            projector.farClipPlane = far;
            projector.aspectRatio = aspectRatio;
            projector.fieldOfView = fieldOfView;
            return projector;
        }
    }
}

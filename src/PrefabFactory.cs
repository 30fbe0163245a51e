/*
 * Builds the two persistent cameras and projector-based blob shadows. The scene camera renders
 * only the layers in SceneLayers. The HUD camera renders only HudLayers and clears depth alone, so
 * it draws over the scene image.
 */
using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public static class PrefabFactory
    {
        private static readonly String[] SceneLayers = { "Button3d", "Scene", "Projector", "Fighter", "Right", "Left", "Projector_1", "Projector_2" };
        private static readonly String[] HudLayers = { "Button2d", "UI" };

        public static SceneCam SceneCam()
        {
            Camera camera = UnityFactory.CameraPerspective(-2f, 20f, 4000f, 60.0f, CameraClearFlags.Skybox, default(Color), "Camera");
            camera.cullingMask = LayerMask.GetMask(SceneLayers);
            // An event mask of zero stops this camera from sending mouse events to objects.
            camera.eventMask = 0;
            camera.gameObject.AddComponent<FlareLayer>();

            // The camera is parented under an empty "SceneCam" object that carries persistence and
            // the controller components, with ObjectDisabler and CageCam added disabled.
            GameObject empty = new GameObject("SceneCam");
            camera.transform.parent = empty.transform;
            empty.AddComponent<PersistentObject>();
            empty.AddComponent<ObjectDisabler>().enabled = false;
            empty.AddComponent<CageCam>().enabled = false;
            return empty.AddComponent<SceneCam>();
        }

        public static Camera HudCam()
        {
            Camera camera = UnityFactory.CameraPerspective(-1f, 2f, 50.0f, 60.0f, CameraClearFlags.Depth, default(Color), "HudCam");
            // The HUD camera is placed at y = -500, away from scene content.
            camera.transform.position = new Vector3(0, -500, 0);
            camera.gameObject.AddComponent<PersistentObject>();
            camera.cullingMask = LayerMask.GetMask(HudLayers);
            camera.eventMask = 0;
            return camera;
        }

        public static GameObject BlobShadow(Transform parent, Vector3 offset, Vector3 direction)
        {
            Material mat = Resources.Load<Material>("blob-shadow");
            Projector projector = UnityFactory.ProjectorPerspective(mat, 0.1f, 50.0f, 1.0f, 30.0f, "BlobShadow");
            projector.transform.parent = parent;
            // Forward is set in world space, while the offset is local to the parent.
            projector.transform.forward = direction;
            projector.transform.localPosition = offset;

            return projector.gameObject;
        }
    }
}

using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace LanbeTia.Unity
{
    /// <summary>
    /// Finds objects and components under a transform by path, and clones objects.
    /// </summary>
    public static class ComponentExtensions
    {
        /// <summary>The component of type T on the object at the path under this transform, or null.</summary>
        public static T FindComponent<T>(this Transform transform, string path) where T : Component
        {
            Transform child = transform.Find(path);
            return child == null ? null : child.GetComponent<T>();
        }

        /// <summary>The components of type T on the children of the object at the path (of this transform when no path is given).</summary>
        public static List<T> FindComponents<T>(this Transform transform, string path = null) where T : Component
        {
            var components = new List<T>();
            Transform parent = path == null ? transform : transform.Find(path);
            if (parent != null)
            {
                for (int i = 0; i < parent.childCount; i++)
                {
                    T component = parent.GetChild(i).GetComponent<T>();
                    if (component != null)
                    {
                        components.Add(component);
                    }
                }
            }
            return components;
        }

        /// <summary>The rect of the object at the path under this transform, or null.</summary>
        public static RectTransform FindRect(this Transform transform, string path)
        {
            return transform.FindComponent<RectTransform>(path);
        }

        /// <summary>The object at the path under this transform, or null.</summary>
        public static GameObject FindGameObject(this Transform transform, string path)
        {
            Transform child = transform.Find(path);
            return child == null ? null : child.gameObject;
        }

        /// <summary>The component of type T on this object, added when it has none.</summary>
        public static T GetSafeComponent<T>(this Component component) where T : Component
        {
            return component.gameObject.ForceComponent<T>();
        }

        /// <summary>The component of type T on this object, added when it has none.</summary>
        public static T ForceComponent<T>(this GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            return component != null ? component : go.AddComponent<T>();
        }

        /// <summary>A copy of the object, named like the original, under the parent when one is given.</summary>
        public static T Clone<T>(this T original, Transform parent = null) where T : Object
        {
            return Utilities.Clone(original, parent);
        }

        /// <summary>A copy of the prefab, named like it, under the parent, and its component of type T.</summary>
        public static T Clone<T>(this GameObject prefab, Transform parent) where T : Component
        {
            return Utilities.Clone<T>(prefab, parent);
        }
    }
}

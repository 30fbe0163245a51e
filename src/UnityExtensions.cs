using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace LanbeTia.Unity.Mmaf
{
    public static class UnityExtensions
    {
        /// <summary>
        /// An empty list gives an empty string; otherwise the trailing separator is removed, so
        /// three items with ", " give "a, b, c".
        /// </summary>
        public static string Stringify<T>(this List<T> list, Func<T, string> log, string separator)
        {
            if (list.Count > 0)
            {
                StringBuilder str = new StringBuilder();
				int length = separator.Length;
                list.ForEach(i => str.Append(log(i) + separator));
                return str.Remove(str.Length - length, length).ToString();
            }
            return string.Empty;
        }

        public static string Log<T>(this List<T> list)
        {
            return list.Stringify(i => i.ToString(), "\n");
        }

        public static void SetAllActive<T>(this List<T> list, bool isActive) where T : Component
        {
            foreach (var item in list)
            {
                // Goes through the component SetActive below, which skips objects already in the
                // requested state.
                item.SetActive(isActive);
            }
        }

        public static float GetSize(this Vector2 v, ScrollDirection direction)
        {
            return direction == ScrollDirection.Horizontal ? v.x : v.y;
        }

        public static void SetAlpha(this MaskableGraphic graphic, float alpha)
        {
            Color c = graphic.color;
            c.a = alpha;
            graphic.color = c;
        }

        public static void SetAlpha(this Renderer renderer, float alpha)
        {
            // Reading renderer.material gives this renderer its own material instance, so the
            // alpha change does not affect other renderers sharing the material.
            Color c = renderer.material.color;
            c.a = alpha;
            renderer.material.color = c;
        }

        /// <summary>
        /// Calculates the average of the Vector 3's x, y and z components
        /// </summary>
        public static float Average(this Vector3 v)
        {
            return ((v.x + v.y + v.z) / 3);
        }

        /// <summary>
        /// Determines the angle between two Vectors
        /// </summary>
        public static float GetAngle(this Vector3 v, Vector3 v2, Vector3 n)
        {
            // Signed angle in degrees within -180 to 180; the sign follows the normal n, positive
            // when v to v2 turns anticlockwise about n.
            return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v, v2)), Vector3.Dot(v, v2)) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Determines the angle between two 2D Vectors, using Vector3.forward as the axis
        /// </summary>
        public static float GetAngle(this Vector2 v, Vector2 v2)
        {
            return ((Vector3)v).GetAngle(v2, Vector3.forward);
        }

        /// <summary>
        /// Replaces specific Vector3 components
        /// <para>Use null to ignore specific Vector3 components</para>
        /// </summary>
        public static Vector3 With(this Vector3 original, float? x = null, float? y = null, float? z = null)
        {
            return new Vector3(x ?? original.x, y ?? original.y, z ?? original.z);
        }

        public static void MatchHeight(this Component component, RectTransform transform)
        {
            component.SetHeight(transform.rect.size.y);
        }

        public static void MatchWidth(this Component component, RectTransform transform)
        {
            component.SetWidth(transform.rect.size.x);
        }

        public static void SetHeight(this Component component, float size)
        {
            component.SetSize(RectTransform.Axis.Vertical, size);
        }

        public static void SetWidth(this Component component, float size)
        {
            component.SetSize(RectTransform.Axis.Horizontal, size);
        }

        private static void SetSize(this Component component, RectTransform.Axis axis, float size)
        {
            component.GetRect().SetSizeWithCurrentAnchors(axis, size);
        }

        public static void SetWorldPos(this Transform transform, float? x = null, float? y = null, float? z = null)
        {
            transform.position = new Vector3(x ?? transform.position.x, y ?? transform.position.y, z ?? transform.position.z);
        }

        public static void SetLocalPos(this Transform transform, float? x = null, float? y = null, float? z = null)
        {
            transform.localPosition = new Vector3(x ?? transform.localPosition.x, y ?? transform.localPosition.y, z ?? transform.localPosition.z);
        }

        public static void SetAnchorPos(this RectTransform rect, float? x = null, float? y = null)
        {
            rect.anchoredPosition = new Vector3(x ?? rect.anchoredPosition.x, y ?? rect.anchoredPosition.y);
        }

        public static void SetScale(this Transform transform, float? x = null, float? y = null, float? z = null)
        {
            transform.localScale = new Vector3(x ?? transform.localScale.x, y ?? transform.localScale.y, z ?? transform.localScale.z);
        }

        public static Tuple<float, float> GetRange(this AnimationCurve curve)
        {
            // An empty curve returns MaxValue as min and MinValue as max, so callers should check
            // the curve length first.
            float min = float.MaxValue;
            float max = float.MinValue;
            // Only key values are examined; parts of the curve between keys that overshoot the
            // keys are not counted.
            for (int i = 0; i < curve.length; i++)
            {
                float value = curve[i].value;
                min = MathsExtensions.Min(value, min);
                max = MathsExtensions.Max(value, max);
            }
            return Tuple.Create(min, max);
        }

        public static float GetDuration(this AnimationCurve curve)
        {
            // Taking the last key's time assumes the first key is at time zero.
            return curve.length > 0 ? curve[curve.length - 1].time : 0;
        }

        public static void ClearTagRecursively<T>(this T obj, string tag = null) where T : Component
        {
            obj.SetTagRecursively("Untagged", tag);
        }

        public static void ClearTag<T>(this T obj) where T : Component
        {
            obj.SetTag("Untagged");
        }

        public static void SetTagRecursively<T>(this T obj, string tag, string targetTag = null) where T : Component
        {
            // A null target tag retags every object; otherwise only objects currently carrying the
            // target tag change, though their children are still visited.
            if (targetTag == null || obj.CompareTag(targetTag))
            {
                obj.SetTag(tag);
            }
            foreach (Transform item in obj.transform)
            {
                item.SetTagRecursively(tag, targetTag);
            }
        }

        public static void SetTag<T>(this T obj, string tag) where T : Component
        {
            obj.tag = tag;
        }

        public static void SetLayerRecursively(this GameObject go, int layer)
        {
            go.transform.SetLayerRecursively(layer);
        }

        public static void SetLayerRecursively(this Transform transform, int layer)
        {
            transform.gameObject.layer = layer;
            foreach (Transform item in transform)
            {
                item.SetLayerRecursively(layer);
            }
        }

        public static void SetActive<T>(this T component, bool state) where T : Component
        {
            GameObject obj = component.gameObject;
            // Skips the call when nothing would change, so no redundant enable or disable happens.
            if (obj.activeSelf != state)
            {
                obj.SetActive(state);
            }
        }

        public static List<Transform> GetChildren(this Transform transform)
        {
            List<Transform> childTransforms = new List<Transform>();
            foreach (Transform item in transform)
            {
                childTransforms.Add(item);
            }
            return childTransforms;
        }

        public static Dictionary<string, Transform> SearchChildren(this Transform transform)
        {
            Dictionary<string, Transform> transforms = new Dictionary<string, Transform>();
            foreach (Transform item in transform)
            {
                // Names must be unique across the whole hierarchy; a repeated name anywhere below
                // makes Add throw.
                transforms.Add(item.name, item);
                var subTransforms = item.SearchChildren();
                foreach (var t in subTransforms)
                {
                    transforms.Add(t.Key, t.Value);
                }
            }
            return transforms;
        }

        public static void DestroyChildren(this Transform transform)
        {
            // Children are copied into a list first so unparenting does not change the collection
            // being iterated.
            transform.GetChildren().ForEach(t =>
            {
                // Destroy is deferred to the end of the frame, so unparenting removes the child
                // from childCount and searches immediately.
                t.SetParent(null);
                UnityEngine.Object.Destroy(t.gameObject);
            });
        }

        /// <summary>
        /// Waits for the specific amount of real-world seconds. Should not be affected by timescale
        /// </summary>
        public static void WaitForReal(this MonoBehaviour mono, float seconds, Action callback)
        {
            // The end time is fixed at call time, so a zero or negative duration fires on the
            // first check, which happens the same frame the coroutine starts.
            float endTime = Time.realtimeSinceStartup + seconds;
            mono.WaitUntil(() => Time.realtimeSinceStartup >= endTime, callback);
        }

        /// <summary>
        /// Waits for the specific amount of seconds, affected by timescale. Might be interrupted during loading, etc.
        /// <para>For actual time based waiting, use WaitForReal</para>
        /// </summary>
        public static void WaitFor(this MonoBehaviour mono, float seconds, Action callback)
        {
			mono.WaitForYield(new WaitForSeconds(seconds), callback);
        }

        /// <summary>
        /// Waits for WaitForEndOfFrame(). Useful for Canvas Rebuilds, or other things relying on complex re-rendering.
        /// Please note Input can appear to go unhandled in the WaitForEndOfFrame yield frame, so don't use this for Raycasting.
        /// </summary>
        public static void WaitForEndOfFrame(this MonoBehaviour mono, Action callback)
        {
            mono.WaitForYield(new WaitForEndOfFrame(), callback);
        }

        /// <summary>
        /// Waits for a single Update call.
        /// <para>This works regardless of timeScale</para>
        /// </summary>
        public static void WaitForFrame(this MonoBehaviour mono, Action callback)
        {
            // A null yield resumes on the next frame's Update, independent of timeScale.
            mono.StartCoroutine(WaitForYield(null, callback));
        }

        /// <summary>
        /// Waits for X amount of Update calls.
        /// <para>This works regardless of timeScale</para>
        /// </summary>
        public static void WaitForFrames(this MonoBehaviour mono, int frames, Action callback)
        {
            mono.StartCoroutine(WaitForFrames(frames, callback, mono));
        }

        /// <summary>
        /// Wait for an AsyncOperation, such as loading resources.
        /// </summary>
        public static void WaitForOp<U>(this MonoBehaviour mono, U operation, Action<U> callback) where U : AsyncOperation
        {
            mono.WaitUntil(() => operation.isDone, () => callback.AttemptInvoke(operation));
        }

        /// <summary>
        /// Waits for a WWW operation to be complete.
        /// </summary>
        public static void WaitForWeb(this MonoBehaviour mono, WWW www, Action<WWW> callback)
        {
            mono.WaitUntil(() => www.isDone, () => callback.AttemptInvoke(www));
        }

        /// <summary>
        /// Waits until the handler is true, and then runs the specified callback.
        /// </summary>
        public static void WaitUntil(this MonoBehaviour mono, Func<bool> handler, Action callback)
        {
            mono.StartCoroutine(WaitForHandler(handler, callback));
        }

        /// <summary>
        /// Loops for a WWW operation.
        /// </summary>
        public static void LoopForWeb(this MonoBehaviour mono, WWW www, Action<WWW> onFrame)
        {
            mono.StartCoroutine(LoopForHandler(www, onFrame));
        }

        /// <summary>
        /// Waits for a YieldInstruction, such as WaitForSeconds or WaitForEndOfFrame.
        /// </summary>
        public static void WaitForYield(this MonoBehaviour mono, YieldInstruction instruction, Action callback)
        {
            mono.StartCoroutine(WaitForYield(instruction, callback));
        }

        #region Private

        private static IEnumerator WaitForYield(YieldInstruction instruction, Action callback)
        {
            yield return instruction;
			// All coroutines here belong to the host, so disabling or destroying it stops them and
			// the callback never runs.
			callback.AttemptInvoke();
        }

        private static IEnumerator LoopForHandler(WWW www, Action<WWW> onFrame)
        {
            while (!www.isDone)
            {
                // onFrame runs every frame while loading and once more after completion, so it
                // sees the finished state exactly once at the end.
                onFrame.AttemptInvoke(www);
                yield return null;
            }
            onFrame.AttemptInvoke(www);
        }

        private static IEnumerator WaitForHandler(Func<bool> handler, Action callback)
        {
            // A null handler counts as already satisfied, so the callback runs without waiting.
            while (handler != null && !handler())
            {
                yield return null;
            }
			callback.AttemptInvoke();
        }

        private static IEnumerator WaitForFrames(int frames, Action callback, MonoBehaviour host)
        {
            // Zero or negative frame counts call back at once, within the same frame.
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }
			callback.AttemptInvoke();
        }

        #endregion

        public static void RefreshShader(this Material material)
        {
            // Looking the shader up again by name rebinds the material to the loaded shader; if
            // none is found, the shader becomes null.
            material.shader = Shader.Find(material.shader.name);
        }

        public static List<RaycastHit> RaycastAll(this Ray ray, float distance, int layermask)
        {
            // Trigger colliders are always included, regardless of the project's physics setting.
            const QueryTriggerInteraction QUERY = QueryTriggerInteraction.Collide;
            var hits = Physics.RaycastAll(ray, distance, layermask, QUERY).ToList();
            if (hits.Count > 1)
            {
                // Physics.RaycastAll returns hits in no guaranteed order, so they are sorted
                // nearest first.
                hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            }
            return hits;
        }

        /// <summary>
        /// The default colour is all zeros, so the ray is drawn fully transparent unless a colour
        /// is passed.
        /// </summary>
        public static void Draw(this Ray ray, float length, Color colour = new Color())
        {
            Debug.DrawRay(ray.origin, ray.direction * length, colour);
        }

        /// <summary>
        /// Draws a Ray Direction effect, for a specified amount of time
        /// </summary>
        public static void Draw(this Ray ray, float length, float duration, Color colour = new Color())
        {
            Debug.DrawRay(ray.origin, ray.direction * length, colour, duration);
        }

        /// <summary>
        /// Creates a random position bounded inside an of Rect, with optional Z
        /// </summary>
        public static Vector3 RandomInBounds(this Rect rect, float z = 0)
        {
            // Range on floats includes both ends, so points can fall on the rect's edges.
            float x = UnityEngine.Random.Range(rect.xMin, rect.xMax);
            float y = UnityEngine.Random.Range(rect.yMin, rect.yMax);
            return new Vector3(x, y, z);
        }

        /// <summary>
        /// Rotates a point around a pivot, using euler angles
        /// </summary>
        public static Vector3 RotatePointAroundPivot(this Vector3 point, Vector3 pivot, Vector3 angles)
        {
            Vector3 dir = point - pivot; // get point direction relative to pivot
            dir = Quaternion.Euler(angles) * dir; // rotate it
            return dir + pivot; // calculate rotated point
        }

        /// <summary>
        /// Applies a sinusoidal shake effect at the specified magnitude and type
        /// <para>Automatically resets when a new shake is applied</para>
        /// </summary>
        public static void Shake(this GameObject obj, float magnitude, ObjectShake.Type type)
        {
            // Adds an ObjectShake on first use and reuses it afterwards, so each object has at
            // most one added by these helpers.
            ObjectShake shake = obj.transform.GetComponent<ObjectShake>();
            if (shake == null)
            {
                shake = obj.gameObject.AddComponent<ObjectShake>();
            }
            shake.StartShake(magnitude, type);
        }

        /// <summary>
        /// Applies a sinusoidal shake effect at the specified magnitude and type
        /// <para>Automatically resets when a new shake is applied</para>
        /// </summary>
        public static void Shake(this GameObject obj, float magnitude, float duration, float speed)
        {
            ObjectShake shake = obj.transform.GetComponent<ObjectShake>();
            if (shake == null)
            {
                shake = obj.gameObject.AddComponent<ObjectShake>();
            }
            shake.StartShake(magnitude, ObjectShake.Type.All, duration, speed);
        }

        /// <summary>
        /// Applies a sinusoidal shake effect at the specified magnitude and direction.
        /// <para>The direction will override the shake type, limiting the effect to one axis</para>
        /// <para>Automatically resets when a new shake is applied</para>
        /// </summary>
        public static void Shake(this GameObject obj, float magnitude, ObjectShake.Type type, Vector3 direction)
        {
            ObjectShake shake = obj.transform.GetComponent<ObjectShake>();
            if (shake == null)
            {
                shake = obj.gameObject.AddComponent<ObjectShake>();
            }
            shake.StartShake(magnitude, type, direction);
        }

        /// <summary>
        /// Applies a sinusoidal shake effect at the specified magnitude and duration
        /// <para>Automatically resets when a new shake is applied</para>
        /// </summary>
        public static void Shake(this GameObject obj, float magnitude, ObjectShake.Type type, float duration, float speed)
        {
            ObjectShake shake = obj.transform.GetComponent<ObjectShake>();
            if (shake == null)
            {
                shake = obj.gameObject.AddComponent<ObjectShake>();
            }
            shake.StartShake(magnitude, type, duration, speed);
        }

        /// <summary>
        /// Resets an ongoing shake effect for the given GameObject
        /// </summary>
        public static void ResetShake(this GameObject obj)
        {
            // Calling this on an object that never shook still adds an ObjectShake before
            // resetting.
            ObjectShake shake = obj.transform.GetComponent<ObjectShake>();
            if (shake == null)
            {
                shake = obj.gameObject.AddComponent<ObjectShake>();
            }
            shake.ResetPos();
        }
    }
}

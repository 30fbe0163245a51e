/*
 * Extension methods for Unity UI objects: they cast transforms to RectTransform, move, reparent,
 * anchor and size rects, turn rect corners into screen positions, set localised or recoloured
 * Text, and put sprites into Images. GetTopLeft and GetCentre both go through WorldToScreen, which
 * uses the HUD camera. LoadAndApplyIcon cancels any earlier load on the host, hides the image,
 * then shows the sprite once the loader returns it. Its callback runs whether the icon was already
 * set, was loaded, or failed to load.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;


namespace LanbeTia.Unity.Mmaf
{
    public static class UiExtensions
    {
        /// <summary>
        /// The `as` cast gives null for a plain Transform, so GetRect also returns null for objects
        /// without a RectTransform.
        /// </summary>
        public static RectTransform ToRect(this Transform transform)
        {
            return transform as RectTransform;
        }

        public static RectTransform GetRect<T>(this T component) where T : Component
        {
            return component.transform.ToRect();
        }

        public static RectTransform GetRect(this GameObject go)
        {
            return go.transform.ToRect();
        }

        /// <summary>
        /// UI draws children in hierarchy order, so first puts the object behind its siblings and
        /// last puts it in front.
        /// </summary>
        public static void SetSibling(this Transform transform, bool first)
        {
            if (first)
            {
                transform.SetAsFirstSibling();
            }
            else
            {
                transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// Moves the rect relative to its anchors, for example (10,5) plus x=3, y=-5 gives (13,0).
        /// </summary>
        public static void TranslateRect(this RectTransform rect, float x, float y)
        {
            Vector2 pos = rect.anchoredPosition;
            pos.x += x;
            pos.y += y;
            rect.anchoredPosition = pos;
        }

        /// <summary>
        /// SetParent with false keeps the local values, which are then reset so the rect sits on
        /// its new anchors with no rotation and unit scale. Only sizeDelta is carried over.
        /// </summary>
        public static void ParentTo(this RectTransform rect, Transform parent)
        {
            var prevSize = rect.sizeDelta; // position and rotation already preserved, but things freak out if you mess with size
            rect.SetParent(parent, false);
            rect.anchoredPosition3D = Vector3.zero;
            rect.localRotation = Quaternion.identity;
            rect.localScale = Vector3.one;
            rect.sizeDelta = prevSize;
        }

        /// <summary>
        /// GetWorldCorners fills the corners clockwise from bottom-left, so index 1 is the top-left
        /// corner.
        /// </summary>
        public static Vector2 GetTopLeft(this RectTransform rect, bool fromTopLeft)
        {
            Vector3[] corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            return WorldToScreen(corners[1], fromTopLeft);
        }

        /// <summary>
        /// Averages the four corners, so corners (0,0), (0,10), (20,10), (20,0) give a centre of
        /// (10,5).
        /// </summary>
        public static Vector2 GetCentre(this RectTransform rect, bool fromTopLeft)
        {
            Vector3[] corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            Vector3 centre = Vector3.zero;
            for (int i = 0; i < corners.Length; i++)
            {
                centre += corners[i];
            }
            centre /= corners.Length;
            return WorldToScreen(centre, fromTopLeft);
        }

        private static Vector2 WorldToScreen(Vector3 worldPoint, bool fromTopLeft)
        {
			Vector3 screenPoint = CameraMan.Instance.HudCam.WorldToScreenPoint(worldPoint);
            // Measures y down from the top edge, so it is zero or negative: with a screen height
            // of 1080, y=1000 becomes -80.
            if (fromTopLeft) screenPoint.y -= Screen.height;
            return screenPoint;
        }

        /// <summary>
        /// Sets the width to the element's preferred width minus the element's own sizeDelta, plus
        /// padding. For example, preferred 200, element sizeDelta -20 and padding 10 give 230.
        /// </summary>
        public static void StretchToFitWidth<T>(this RectTransform rect, T element, float padding = 0) where T : MonoBehaviour, ILayoutElement
        {
            rect.sizeDelta = new Vector2(element.preferredWidth - element.GetRect().sizeDelta.x + padding, rect.sizeDelta.y);
        }

        public static void StretchToFitHeight<T>(this RectTransform rect, T element, float padding = 0) where T : MonoBehaviour, ILayoutElement
        {
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, element.preferredHeight - element.GetRect().sizeDelta.y + padding);
        }

        /// <summary>
        /// Each axis given puts anchorMin, anchorMax and pivot at the same value. An axis left null
        /// keeps its current values.
        /// </summary>
        public static void SetAnchor(this RectTransform rect, float? x = null, float? y = null)
        {
            rect.anchorMax = new Vector2(x ?? rect.anchorMax.x, y ?? rect.anchorMax.y);
            rect.anchorMin = new Vector2(x ?? rect.anchorMin.x, y ?? rect.anchorMin.y);
            rect.pivot = new Vector2(x ?? rect.pivot.x, y ?? rect.pivot.y);
        }

        /// <summary>
        /// Zeroing the position on each given axis pins the rect exactly to that anchor, so x=1
        /// lines the right edge up with the parent's. A null axis keeps its offset.
        /// </summary>
        public static void AnchorTo(this RectTransform rect, float? x = null, float? y = null)
        {
            rect.SetAnchor(x, y);

            float posX = !x.HasValue ? rect.anchoredPosition.x : 0;
            float posY = !y.HasValue ? rect.anchoredPosition.y : 0;
            rect.anchoredPosition = new Vector2(posX, posY);
        }

        public static void LocaliseText(this Text text, string key, params object[] args)
        {
            text.text = Singleton<Localiser>.Instance.Localise(key, args);
        }

        public static void LocaliseText(this Text text, string key, Color colour, params object[] args)
        {
            text.text = Singleton<Localiser>.Instance.Localise(key, args).Recolour(colour);
        }

        /// <summary>
        /// Turns the colour into hex and uses the string overload.
        /// </summary>
        public static void Recolour(this Text text, Color colour)
        {
            text.Recolour(Colours.ToHex(colour));
        }

        public static void Recolour(this Text text, string colour)
        {
            text.text = text.text.Recolour(colour);
        }

        public static void ToUpper(this Text text)
        {
            text.text = text.text.ToUpper();
        }

        /// <summary>
        /// The size is the sprite's pixel rect. A null sprite leaves the size unchanged.
        /// </summary>
        public static void SetNativeSize(this Image image)
        {
            if (image.sprite != null)
            {
                image.rectTransform.sizeDelta = image.sprite.rect.size;
            }
        }

        /// <summary>
        /// Uses the whole texture with a centred pivot. The filter mode is set on the texture
        /// itself, so every other user of tex gets it too.
        /// </summary>
        public static Sprite ToSprite(this Texture2D tex, FilterMode filter = FilterMode.Bilinear)
        {
            if (tex != null)
            {
                Vector2 pivot = new Vector2(0.5f, 0.5f);
                Rect rect = new Rect(0, 0, tex.width, tex.height);
                Sprite sprite = Sprite.Create(tex, rect, pivot);
                sprite.texture.filterMode = filter;
                sprite.texture.Apply();
                sprite.name = tex.name;
                return sprite;
            }
            return null;
        }

        public static void LoadAndApplyIcon(this Image image, string name, SpriteLoader loader, Action callback = null, string suffix = null, MonoBehaviour host = null)
        {
            // The match is by sprite name only. A matching sprite skips loading but still runs the
            // callback.
            if (image.sprite == null || image.sprite.name != name)
            {
                // Cancels any earlier load for this image (on the host that owns it, below) so a
                // slower, older result cannot overwrite the newer one.
                Assets.StopLoadingByHost(host ?? image);
                // Hides the image so nothing shows until the new sprite arrives.
                image.SetAlpha(0);
                image.sprite = null;
                // The same host is used for cancelling and loading, so the next call can cancel
                // this load.
                host = host ?? image;
                loader(host, sprite =>
                {
                    if (sprite)
                    {
                        image.SetAlpha(1);
                        image.sprite = sprite;
                    }
                    else
                    {
                        // Logs with the host as context, and the image stays hidden.
                        Debug.LogWarning("Failed to load sprite for: " + name + "\n", host);
                    }
                    callback.AttemptInvoke();
                }, suffix);
            }
            else
            {
                callback.AttemptInvoke();
            }
        }
    }
}

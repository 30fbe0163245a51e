using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Routes the pointer to the <see cref="RectButton"/>s under it. Only buttons carrying
    /// the current tag answer (untagged ones while no tag is set), so a dialog or the side menu
    /// takes the input from the screen below it; the top button (by sort layer, then the last
    /// drawn) takes the press, and a click-through button lets it on to the next one too.
    /// </summary>
    public class ButtonManager : PrefabSingleton<ButtonManager>
    {
        #region Constants
        public const string Untagged = "Untagged";
        #endregion

        #region Fields
        private readonly List<RectButton> m_Pressed = new List<RectButton>();
        private readonly Vector3[] m_Corners = new Vector3[4];
        private string m_CurrentTag = Untagged;
        private string m_PreviousTag = Untagged;
        private bool m_InputEnabled = true;
        #endregion

        #region Properties
        /// <summary>The pointer's position on the screen at the last frame.</summary>
        public Vector3 PointerPosition { get; private set; }

        public string CurrentTag { get { return m_CurrentTag; } }
        #endregion

        #region Methods
        /// <summary>Blocks new presses while off.</summary>
        public void ToggleInput(bool state)
        {
            m_InputEnabled = state;
        }

        /// <summary>Gives the input to the buttons tagged so; the tag it replaces is kept to go back to.</summary>
        public void SetCurrentTag(string tag)
        {
            if (tag != m_CurrentTag)
            {
                m_PreviousTag = m_CurrentTag;
                m_CurrentTag = tag;
            }
        }

        /// <summary>Gives the input back to the buttons of the previous tag.</summary>
        public void ClearCurrentTag()
        {
            m_CurrentTag = m_PreviousTag;
            m_PreviousTag = Untagged;
        }

        private void Update()
        {
            bool down, up, held;
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                PointerPosition = touch.position;
                down = touch.phase == TouchPhase.Began;
                up = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
                held = !down && !up;
            }
            else
            {
                PointerPosition = Input.mousePosition;
                down = Input.GetMouseButtonDown(0);
                up = Input.GetMouseButtonUp(0);
                held = !down && !up && Input.GetMouseButton(0);
            }

            if (down && m_InputEnabled)
            {
                m_Pressed.Clear();
                m_Pressed.AddRange(GetButtonsAt(PointerPosition));
                m_Pressed.ForEach(b => b.OnPointerDown());
            }
            else if (held || up)
            {
                foreach (RectButton button in m_Pressed.ToArray())
                {
                    if (button == null)
                        continue;
                    bool hit = IsOver(button, PointerPosition);
                    if (held)
                        button.OnPointerHold(hit);
                    else
                        button.OnPointerUp(hit);
                }
                if (up)
                    m_Pressed.Clear();
            }
        }

        private List<RectButton> GetButtonsAt(Vector3 point)
        {
            // Among equal sort layers the newest button is on top.
            List<RectButton> hits = FindObjectsOfType<RectButton>().Reverse()
                .Where(b => b.gameObject.activeInHierarchy && b.Interactable && b.CompareTag(m_CurrentTag) && IsOver(b, point))
                .OrderByDescending(b => b.SortLayer).ToList();

            int count = 0;
            while (count < hits.Count && (count == 0 || hits[count - 1].ClickThrough))
                count++;
            return hits.GetRange(0, count);
        }

        /// <summary>Whether the screen point falls on the screen and within the button's rectangle.</summary>
        private bool IsOver(RectButton button, Vector3 point)
        {
            // A point off the screen is over no button.
            if (point.x < 0f || point.y < 0f || point.x > Screen.width || point.y > Screen.height)
                return false;
            RectTransform rect = button.GetRect();
            Canvas[] canvases = button.GetComponentsInParent<Canvas>();
            Vector3 world;
            if (canvases.Length > 0 && canvases[canvases.Length - 1].renderMode == RenderMode.ScreenSpaceOverlay)
            {
                // An overlay canvas spans the screen, its lower left corner at the screen's origin.
                Canvas canvas = canvases[canvases.Length - 1];
                RectTransform root = canvas.GetRect();
                float scale = canvas.scaleFactor <= 0f ? 1f : canvas.scaleFactor;
                world = root.TransformPoint(new Vector3((point.x / scale) + root.rect.xMin, (point.y / scale) + root.rect.yMin, 0f));
            }
            else
            {
                // A canvas drawn by a camera is seen through that camera.
                Camera camera = canvases.Length > 0 && canvases[canvases.Length - 1].worldCamera != null ? canvases[canvases.Length - 1].worldCamera : Camera.main;
                if (camera == null)
                    return false;
                rect.GetWorldCorners(m_Corners);
                Vector3 min = camera.WorldToScreenPoint(m_Corners[0]);
                Vector3 max = camera.WorldToScreenPoint(m_Corners[2]);
                return point.x >= Mathf.Min(min.x, max.x) && point.x <= Mathf.Max(min.x, max.x) && point.y >= Mathf.Min(min.y, max.y) && point.y <= Mathf.Max(min.y, max.y);
            }
            return rect.rect.Contains(rect.InverseTransformPoint(world));
        }
        #endregion
    }
}

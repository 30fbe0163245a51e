using System;
using System.Collections.Generic;
using System.Linq;
using LanbeTia.Unity;
using LanbeTia.Unity.Mmaf;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The player's taps, one after the other: each waits until a button of that name (or in an
    /// object of that name, or showing that text) takes taps and has stood a second, then presses
    /// and releases the mouse at its place on the screen, a frame each, and prints where.
    /// </summary>
    public sealed class Taps
    {
        private const int SettleFrames = 30;

        private readonly Queue<string> m_Labels;
        private readonly bool m_Any;
        private Vector2? m_Pressed;
        private int m_Seen;

        public Taps(IEnumerable<string> labels)
        {
            m_Labels = new Queue<string>(labels);
            m_Any = m_Labels.Count > 0;
        }

        /// <summary>Sets the mouse for the next frame.</summary>
        public void Update()
        {
            if (m_Pressed.HasValue)
            {
                Engine.SetMouse(m_Pressed.Value, false);
                m_Pressed = null;
                m_Labels.Dequeue();
                return;
            }
            RectButton button = m_Labels.Count > 0 ? Find(m_Labels.Peek()) : null;
            m_Seen = button == null ? 0 : m_Seen + 1;
            if (m_Seen > SettleFrames)
            {
                m_Seen = 0;
                m_Pressed = Engine.ScreenPointOf((RectTransform)button.transform);
                Console.WriteLine("Tap " + m_Labels.Peek() + " at " + m_Pressed.Value + " on " + Shown());
                Engine.SetMouse(m_Pressed.Value, true);
            }
        }

        /// <summary>Prints what is shown at the end and the taps that found no button.</summary>
        public void Finish()
        {
            if (m_Any)
            {
                Console.WriteLine("Shown at the end: " + Shown() + (m_Labels.Count == 0 ? string.Empty : "; not tapped: " + string.Join(" ", m_Labels)));
            }
        }

        /// <summary>The screen and the dialog on top of it.</summary>
        public static string Shown()
        {
            HudController hud = MonoSingleton<SceneController>.IsAlive ? MonoSingleton<SceneController>.Instance.Hud : null;
            Dialog dialog = CanvasSingleton<Dialogger>.IsAlive ? CanvasSingleton<Dialogger>.Instance.ActiveDialog : null;
            return (hud == null ? "no screen" : hud.GetType().Name) + (dialog == null ? string.Empty : ", dialog " + dialog.GetType().Name);
        }

        private static RectButton Find(string label)
        {
            if (!ButtonManager.IsAlive)
            {
                return null;
            }
            string tag = ButtonManager.Instance.CurrentTag;
            List<RectButton> buttons = Object.FindObjectsOfType<RectButton>()
                .Where(b => b.gameObject.activeInHierarchy && b.Interactable && b.CompareTag(tag)).ToList();
            return buttons.LastOrDefault(b => b.name == label || (b.transform.parent != null && b.transform.parent.name == label))
                ?? buttons.LastOrDefault(b => b.GetComponentsInChildren<Text>().Any(t => t.text != null && t.text.IndexOf(label, StringComparison.OrdinalIgnoreCase) >= 0));
        }
    }
}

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
    /// The player's steps, one after the other: "tap:&lt;button&gt;" waits until a button of that
    /// name (or in an object of that name, or showing that text) takes taps and has stood a second,
    /// then presses and releases the mouse at its place on the screen; "key:&lt;key&gt;" (e.g.
    /// key:Escape, the phone's back key) presses a key a second after the step before;
    /// "type:&lt;text&gt;" types the text into the input field that the last tap focused, as the
    /// phone's keyboard does (change, then end of edit). Each is held one frame and printed with
    /// what is shown.
    /// </summary>
    public sealed class Taps
    {
        private const int SettleFrames = 30;

        private readonly Queue<string> m_Steps;
        private readonly bool m_Any;
        private Action m_Release;
        private int m_Seen;

        public Taps(IEnumerable<string> args)
        {
            m_Steps = new Queue<string>(args.Where(a => a.StartsWith("tap:") || a.StartsWith("key:") || a.StartsWith("type:")));
            m_Any = m_Steps.Count > 0;
        }

        /// <summary>Sets the mouse and the keys for the next frame.</summary>
        public void Update()
        {
            if (m_Release != null)
            {
                m_Release();
                m_Release = null;
                m_Steps.Dequeue();
                return;
            }
            if (m_Steps.Count == 0)
            {
                return;
            }
            string step = m_Steps.Peek();
            RectButton button = step.StartsWith("tap:") ? Find(step.Substring(4)) : null;
            m_Seen = button == null && step.StartsWith("tap:") ? 0 : m_Seen + 1;
            if (m_Seen <= SettleFrames)
            {
                return;
            }
            m_Seen = 0;
            if (button != null)
            {
                Vector2 point = Engine.ScreenPointOf((RectTransform)button.transform);
                bool off = point.x < 0f || point.y < 0f || point.x > Screen.width || point.y > Screen.height;
                Console.WriteLine("Tap " + step.Substring(4) + " at " + point + " on " + Shown() + (off ? ": off the screen, the tap reaches no button" : string.Empty));
                Engine.SetMouse(point, true);
                m_Release = () => Engine.SetMouse(point, false);
            }
            else if (step.StartsWith("type:"))
            {
                InputField field = Object.FindObjectsOfType<InputField>().LastOrDefault(f => f.isFocused && f.gameObject.activeInHierarchy);
                Console.WriteLine("Type \"" + step.Substring(5) + "\"" + (field == null ? ": no input field was tapped" : " into " + field.transform.parent.name) + " on " + Shown());
                if (field != null)
                {
                    field.text = step.Substring(5);
                    field.DeactivateInputField();
                }
                m_Release = () => { };
            }
            else
            {
                KeyCode key = Enum.Parse<KeyCode>(step.Substring(4));
                Console.WriteLine("Key " + key + " on " + Shown());
                Engine.SetKey(key, true);
                m_Release = () => Engine.SetKey(key, false);
            }
        }

        /// <summary>Prints what is shown at the end and the steps not made.</summary>
        public void Finish()
        {
            if (m_Any)
            {
                Console.WriteLine("Shown at the end: " + Shown() + (m_Steps.Count == 0 ? string.Empty : "; not made: " + string.Join(" ", m_Steps)));
            }
        }

        /// <summary>The screen and the dialog on top of it.</summary>
        public static string Shown()
        {
            HudController hud = MonoSingleton<SceneController>.IsAlive ? MonoSingleton<SceneController>.Instance.Hud : null;
            Dialog dialog = CanvasSingleton<Dialogger>.IsAlive ? CanvasSingleton<Dialogger>.Instance.ActiveDialog : null;
            string tag = ButtonManager.IsAlive ? ButtonManager.Instance.CurrentTag : ButtonManager.Untagged;
            return (hud == null ? "no screen" : hud.GetType().Name) + (dialog == null ? string.Empty : ", dialog " + dialog.GetType().Name)
                + (tag == ButtonManager.Untagged || dialog != null ? string.Empty : ", taps go to " + tag);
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

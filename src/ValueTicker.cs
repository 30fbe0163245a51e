/*
 * Animates an integer Text label counting toward a goal, moving m_Speed per step with m_TickSpeed
 * seconds between steps. Awake parses the label's starting text, so it must hold an integer. Each
 * step is a coroutine that starts the next one until the goal is reached.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    public class ValueTicker : MonoBehaviour
    {
        [SerializeField]
        private float m_TickSpeed;
        [SerializeField]
        private int m_Speed;

        private Text m_Text;
        private int m_Goal = 0;
        private int m_Current = 0;
        private int m_Direction = 1;

        public string Text
        {
            get { return m_Text.text; }
        }

        void Awake()
        {
            m_Text = GetComponent<Text>();
            m_Current = int.Parse(m_Text.text);
            // The label's value is also the goal, so the first count starts from it.
            m_Goal = m_Current;
        }

        public void ChangeValue(int goal, bool instant = false)
        {
            if (!instant)
            {
                // An unfinished count snaps to its previous goal, so the new count starts from the
                // last target rather than partway.
                if (m_Current != m_Goal)
                {
                    m_Current = m_Goal;
                    m_Text.text = m_Current.ToString();
                }

                StopAllCoroutines();

                m_Goal = goal;

                // A goal equal to the current value sets the direction to 1 but starts no
                // coroutine.
                if (m_Goal >= m_Current)
                {
                    m_Direction = 1;
                }
                else
                {
                    m_Direction = -1;
                }

                if (m_Current != m_Goal)
                {
                    StartCoroutine(UpdateValue());
                }
            }
            else
            {
                // Any count in progress stops. m_Current is left as is here; the next animated
                // call snaps it to m_Goal first.
                StopAllCoroutines();
                m_Goal = goal;
                m_Text.text = goal.ToString();
            }
        }

        private IEnumerator UpdateValue()
        {
            // From 10 toward 25 at speed 10, the label shows 20 and then 25, because 30 is clamped
            // to the goal.
            m_Current += m_Direction * m_Speed;

            if ((m_Direction > 0 && m_Current > m_Goal) || (m_Direction < 0 && m_Current < m_Goal))
            {
                m_Current = m_Goal;
            }

            m_Text.text = m_Current.ToString();

            yield return new WaitForSeconds(m_TickSpeed);

            if (m_Current != m_Goal)
            {
                // Each step starts a fresh coroutine for the next step instead of looping.
                StartCoroutine(UpdateValue());
            }
        }
    }
}

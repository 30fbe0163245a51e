/*
 * Moves a fighter's UI object between its own parent and numbered slots under the enclosing
 * FighterPanel's "Exchange" child, and slides it between its starting local position and an
 * off-screen one. Awake records the original parent, the start position and the off-screen
 * position, which is the start shifted along x by m_OffScreenOffset. Both moves therefore tween
 * toward fixed points captured at load.
 */
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class CombatObject : MonoBehaviour
    {
        private Transform m_ExchangeParent;

        private Transform m_OriginalParent;

        [SerializeField]
        private float m_OffScreenOffset;

        public Vector3 StartingPos { get; private set; }

        public Vector3 OffScreenPos { get; private set; }

        private void Awake()
        {
            FighterPanel panelParent = GetComponentInParent<FighterPanel>();

            if (panelParent != null)
            {
                // ParentToExchange needs a FighterPanel ancestor with an Exchange child; without
                // one, this field stays null.
                m_ExchangeParent = panelParent.transform.FindChild("Exchange");
            }

            m_OriginalParent = transform.parent;

            StartingPos = transform.localPosition;
            Vector3 offscreenPos = StartingPos;
            offscreenPos.x += m_OffScreenOffset;
            OffScreenPos = offscreenPos;
        }

        public void ParentToExchange(int index)
        {
            // For example, index 2 selects the child named "2".
            transform.SetParent(m_ExchangeParent.FindChild(index.ToString()));
        }

        public void ParentToOriginal()
        {
            transform.SetParent(m_OriginalParent);
            // SetParent keeps the world position, which can change the local scale, so the scale
            // is reset here.
            transform.localScale = Vector3.one;
        }

        public void MoveToStart(bool instant)
        {
            // Stopping any running move tweens first keeps an earlier tween from fighting the new
            // target.
            this.StopTweens<MoveTween>();

            if (!instant)
            {
                MoveTo(StartingPos, 0.5f);
            }
            else
            {
                transform.localPosition = StartingPos;
            }
        }

        public void MoveToOffscreen(bool instant)
        {
            this.StopTweens<MoveTween>();

            if (!instant)
            {
                MoveTo(OffScreenPos, 0.5f);
            }
            else
            {
                transform.localPosition = OffScreenPos;
            }
        }
        
        private void MoveTo(Vector3 position, float time, bool local = true)
        {
            this.Create<MoveTween>(time).Initialise(position, MoveType.Local);
        }
    }
}

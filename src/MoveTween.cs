using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Moves this object to a position in world, local or anchored space.
    /// </summary>
    public class MoveTween : Tween
    {
        #region Fields
        private Vector3 m_Start;
        private Vector3 m_Target;
        private MoveType m_Type;
        #endregion

        #region Methods
        /// <summary>
        /// Moves by the offset along x: the anchored position of a rect, the local position of
        /// any other object.
        /// </summary>
        public void Initialise(float x)
        {
            MoveType type = transform is RectTransform ? MoveType.Anchor : MoveType.Local;
            Initialise(GetPosition(type) + new Vector3(x, 0, 0), type);
        }

        /// <summary>Moves to the position, read in the given space; the start is read here.</summary>
        public void Initialise(Vector3 position, MoveType type)
        {
            m_Type = type;
            m_Start = GetPosition(type);
            m_Target = position;
        }

        protected override void Step(float t)
        {
            Vector3 position = Vector3.LerpUnclamped(m_Start, m_Target, t);
            switch (m_Type)
            {
                case MoveType.World: transform.position = position; break;
                case MoveType.Local: transform.localPosition = position; break;
                default: ((RectTransform)transform).anchoredPosition = position; break;
            }
        }

        private Vector3 GetPosition(MoveType type)
        {
            switch (type)
            {
                case MoveType.World: return transform.position;
                case MoveType.Local: return transform.localPosition;
                default: return ((RectTransform)transform).anchoredPosition;
            }
        }
        #endregion
    }
}

/*
 * Tweens the local scale from its value at Initialise toward a target, interpolated linearly by
 * the tween's t in Step.
 */
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class ScaleTween : Tween
    {
        Transform m_Transform;

        Vector3 m_Target;
        Vector3 m_Start;

        void Awake()
        {
            m_Transform = transform;
        }

        protected override void Step(float t)
        {
            m_Transform.localScale = Vector3.Lerp(m_Start, m_Target, t);
        }

        public void Initialise(Vector3 scale)
        {
            m_Target = scale;
            // The start is the scale at the moment of this call, and Awake must already have
            // cached the transform.
            m_Start = m_Transform.localScale;
        }

        public void Initialise(float scale)
        {
            Initialise(new Vector3(scale, scale, scale));
        }
    }
}

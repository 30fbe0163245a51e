using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Helper that deals with clamping a rect transform in a scroll area.
	/// </summary>
	[Serializable]
	public class Scroller
	{
		public static float Threshold = 0.2f;
		public static float PullForce = 8f;
		public static float Friction = 0.9f;

		private Vector2 m_Overflow;
		private Vector2 m_Velocity;
		private Vector2 m_Max;
		private Vector2 m_Min;

		public Scroller(RectTransform content, ScrollDirection direction, bool overflow)
		{
			var refRect = content.parent.GetRect();
			// Positive values give how far the content exceeds its parent. A result of zero or
			// less means that axis cannot scroll.
			var maxPos = content.rect.size - refRect.rect.size;
			var isVert = direction == ScrollDirection.Vertical;

			// Overflow allows a pull past either end of up to a quarter of the viewport, but only
			// on the scroll axis and only when enabled.
			m_Overflow.x = refRect.rect.width * (!isVert && overflow ? 0.25f : 0);
			m_Overflow.y = refRect.rect.height * (isVert && overflow ? 0.25f : 0);

			// Only the x lower bound and the y upper bound are set. Horizontal content moves
			// negative and vertical content moves positive, and the other bounds stay at zero.
			m_Min.x = -(maxPos.x).Max(0);
			m_Max.y = (maxPos.y).Max(0);

			m_Velocity = Vector2.zero;
		}

		/// <summary>
		/// Indicates if the contents are large enough for scrolling to take place.
		/// </summary>
		public bool ShouldBeScrollable
		{
			get { return m_Min.x < 0 || m_Max.y > 0; }
		}

		public Vector2 Velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		/// <summary>
		/// Get the maximum position in the requested direction.
		/// </summary>
		public float GetMax(ScrollDirection direction)
		{
			if (direction == ScrollDirection.Horizontal) {
				return -m_Min.GetSize(direction);
			}

			return m_Max.GetSize(direction);
		}

		/// <summary>
		/// Clamp the position of a RectTransform.
		/// </summary>
		/// <param name="position"> Position to clamp </param>
		/// <param name="includeOverflow">
		/// If set to <c>true</c>, include the bonus overflow as well.
		/// </param>
		public Vector2 Clamp(Vector2 position, bool includeOverflow = false)
		{
			if (includeOverflow) {
				return position.Clamp(m_Min - m_Overflow, m_Max + m_Overflow);
			}

			return position.Clamp(m_Min, m_Max);
		}

		/// <summary>
		/// Update the position of an RectTransform.
		/// </summary>
		/// <param name="position"> Position of RectTransform </param>
		/// <param name="released"> Indicates if user has released their finger </param>
		public Vector2 UpdatePosition(Vector2 position, bool released)
		{
			m_Velocity = UpdateVelocity(position, released);
			var delta = m_Velocity*Time.deltaTime;
			// The result is clamped within the overflow band, so it can pass the true limits but
			// never by more than the overflow.
			return Clamp(position + delta, true);
		}

		private Vector2 UpdateVelocity(Vector2 pos, bool released)
		{
			// Once released, slow drift below the threshold (squared speed) stops outright.
			if (released && m_Velocity.sqrMagnitude < Threshold) {
				m_Velocity = Vector2.zero;
			}

			var scale = ScrollUtility.ComputeScale(pos, m_Min, m_Max, m_Overflow);
			var pull = ScrollUtility.ComputePull(pos, m_Min, m_Max, PullForce);

			m_Velocity.y = ChooseVelocity(m_Velocity.y, scale.y, pull.y, released);
			m_Velocity.x = ChooseVelocity(m_Velocity.x, scale.x, pull.x, released);

			return m_Velocity;
		}

		private float ChooseVelocity(float velo, float scale, float pull, bool released)
		{
			// Where the scale is 1, inside the limits, the velocity decays by 10% each frame. Past
			// a limit, a held drag is slowed by the scale and a released one is replaced by the
			// pull-back velocity.
			if (scale == 1) {
				return velo * Friction;
			}

			if (!released) {
				return velo * scale;
			}

			return pull;
		}
	}
}

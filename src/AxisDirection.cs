using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// 『Mmaf』 Sets the starting direction of particles, fixed or random per axis.
	/// </summary>
	[Serializable]
	public class AxisDirection
	{
		/// <summary>
		/// Use the forced direction on the X axis, else random.
		/// </summary>
		[SerializeField]
		private bool m_SpecifyX;

		/// <summary>
		/// Use the forced direction on the Y axis, else random.
		/// </summary>
		[SerializeField]
		private bool m_SpecifyY;

		/// <summary>
		/// Use the forced direction on the Z axis, else random.
		/// </summary>
		[SerializeField]
		private bool m_SpecifyZ;

		/// <summary>
		/// Forced direction vector.
		/// </summary>
		[SerializeField]
		private Vector3 m_Direction;

		/// <summary>
		/// Sets values.
		/// </summary>
		/// <param name="direction">Forced direction vector.</param>
		/// <param name="x">Use the forced direction on the X axis.</param>
		/// <param name="y">Use the forced direction on the Y axis.</param>
		/// <param name="z">Use the forced direction on the Z axis.</param>
		public AxisDirection(Vector3 direction, bool x, bool y, bool z)
		{
			m_Direction = direction;
			m_SpecifyX = x;
			m_SpecifyY = y;
			m_SpecifyZ = z;
		}

		/// <summary>
		/// Set the direction for a particle.
		/// </summary>
		/// <returns>The direction.</returns>
		public Vector3 GetDirection()
		{
			var vector = m_Direction;
			// Each axis that is not fixed gets its own random value from -1 to 1, so the result is
			// not normalised here.
			vector.x = m_SpecifyX ? vector.x : GetRandom();
			vector.y = m_SpecifyY ? vector.y : GetRandom();
			vector.z = m_SpecifyZ ? vector.z : GetRandom();
			// Callers that need a unit vector have to normalise it themselves, as UiParticle does.
			return vector;
		}

		/// <summary>
		/// Gets a random number.
		/// </summary>
		/// <returns>From -1 to 1.</returns>
		private static float GetRandom()
		{
			// Both ends of the range are symmetric around zero, so a free axis has no bias in
			// either direction.
			return Utilities.GetRandom(-1f, 1f);
		}
	}
}

using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// 『Mmaf』 A range which can either be a constant or between two constants.
	/// </summary>
	[Serializable]
	public class ParticleRange
	{
		/// <summary>
		/// The low end of the scale.
		/// </summary>
		[SerializeField]
		private AnimationCurve m_Min;

		/// <summary>
		/// The high end of the scale.
		/// </summary>
		[SerializeField]
		private AnimationCurve m_Max;

		/// <summary>
		/// Stops the curves from resetting if there's no chance of changes.
		/// </summary>
		[SerializeField]
		private bool m_IsRange;

		/// <summary>
		/// Sets values.
		/// </summary>
		/// <param name="min">The low end of the scale.</param>
		/// <param name="max">The high end of the scale.</param>
		public ParticleRange(float min, float max)
		{
			// Flat curves give the same value at every t until they are edited in the inspector.
			m_Min = AnimationCurve.Linear(0, min, 1, min);
			m_Max = AnimationCurve.Linear(0, max, 1, max);
			m_IsRange = true;
		}

		/// <summary>
		/// Constant value constructor.
		/// </summary>
		/// <param name="value">The constant value.</param>
		public ParticleRange(float value) : this(value, value)
		{
			// This runs after the chained constructor, so a constant range has m_IsRange false.
			m_IsRange = false;
		}

		/// <summary>
		/// Generator.
		/// </summary>
		/// <returns>The value.</returns>
		/// <param name="t">Intermediate 0 to 1 percentage.</param>
		public float GetValue(float t)
		{
			var min = m_Min.Evaluate(t);
			if (m_IsRange)
			{
				var max = m_Max.Evaluate(t);
				// A random value between the two curves is drawn on every call, so a particle's
				// size, speed or rotation may jitter from frame to frame.
				return Utilities.GetRandom(min, max);
			}

			// For a constant, only the min curve is used and the max curve is ignored.
			return min;
		}
	}
}

using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	[Serializable]
	public class ScrollEvent : UnityEngine.Events.UnityEvent<ScrollData> {}

	/// <summary>
	/// Represents the scrolling state of a ScrollArea
	/// </summary>
	public class ScrollData
	{
		public ScrollData()
		{
			AbsolutePos = Vector2.zero;
			DeltaPos = Vector2.zero;
			NormalisedScroll = 0;
			AbsoluteScroll = 0;
			DeltaScroll = 0;
		}

		/// <summary>
		/// Position of the scroll box (0.0f to 1.0f)
		/// </summary>
		public float NormalisedScroll { get; private set; }

		/// <summary>
		/// Position of the scroll box (in points)
		/// </summary>
		public float AbsoluteScroll { get; private set; }

		/// <summary>
		/// Change in scroll box position (in points)
		/// </summary>
		public float DeltaScroll { get; private set; }

		/// <summary>
		/// Position of the container (in points)
		/// </summary>
		public Vector2 AbsolutePos { get; private set; }

		/// <summary>
		/// Change in container position (in points)
		/// </summary>
		public Vector2 DeltaPos { get; private set; }

		public void OnScrolled(Vector2 oldPos, Vector2 newPos, float max, ScrollDirection direction)
		{
			var isHoriz = direction == ScrollDirection.Horizontal;
			// Horizontal positions are negated so both axes report scrolling forward as a positive
			// number.
			var oldProjPos = isHoriz ? -oldPos.x : oldPos.y;
			var newProjPos = isHoriz ? -newPos.x : newPos.y;

			DeltaScroll = newProjPos - oldProjPos;
			// Dividing by max gives 0 at the start and 1 at the end. Overflow can push this
			// slightly outside that range. Content that fits (max 0) stays at the start, 0.
			NormalisedScroll = max > 0 ? (newProjPos / max) : 0;
			AbsoluteScroll = newProjPos;
			DeltaPos = newPos - oldPos;
			AbsolutePos = newPos;
		}
	}
}

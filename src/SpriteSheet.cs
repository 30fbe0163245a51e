/*
 * Animates a material by moving its texture offset across a grid of frames, holding each frame for
 * its own time from m_FrameTimes. Start sizes one frame as a fraction of the texture and shows the
 * start frame. OnEnable caches one wait per frame time. NextFrame then advances, recomputes the
 * offset and reschedules itself, looping over the frame count.
 */
using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	public class SpriteSheet : MonoBehaviour
	{
		[SerializeField]
		private bool m_PlayAutomatically;

		[SerializeField]
		private Int32 m_Start;

		[SerializeField]
		private Int32 m_NumberOfColumns;

		[SerializeField]
		private Int32 m_NumberOfRows;

		[SerializeField]
		private Int32 m_FrameWidth;

		[SerializeField]
		private Int32 m_FrameHeight;

		[SerializeField]
		private Int32 m_TotalWidth;

		[SerializeField]
		private Int32 m_TotalHeight;

		[SerializeField]
		private Single[] m_FrameTimes;

		private Single m_ColumnIncrement;

		private Single m_RowIncrement;

		private Single m_LastTime;

		private Int32 m_Index;

		private Material m_Material;

		private YieldInstruction[] m_WaitFors;

		private void Start()
		{
			this.m_Material = base.GetComponent<Renderer>().material;
			// Frames 64 pixels wide on a 256-pixel sheet give a column increment of 0.25.
			this.m_ColumnIncrement = (Single)this.m_FrameWidth / this.m_TotalWidth;
			this.m_RowIncrement = (Single)this.m_FrameHeight / this.m_TotalHeight;
			this.m_Material.mainTextureScale = new Vector2(this.m_ColumnIncrement, this.m_RowIncrement);
			this.m_Index = this.m_Start;
			this.ComputeOffsets();

			if (this.m_PlayAutomatically)
			{
				PlayAnimation();
			}
		}

		private void OnEnable()
		{
			// Enabling with no frame times throws, because the frame count and the cached waits
			// come from this array.
			if (this.m_FrameTimes == null || this.m_FrameTimes.Length == 0)
			{
				throw new InvalidOperationException("Frame times must be assigned in inspector");
			}

			this.m_WaitFors = new YieldInstruction[this.m_FrameTimes.Length];
			for (Int32 i = 0; i < this.m_FrameTimes.Length; i++)
			{
				this.m_WaitFors[i] = new WaitForSeconds(this.m_FrameTimes[i]);
			}

			// On the first enable the material is still null because OnEnable runs before Start,
			// and Start plays the animation instead; later enables restart from m_Start.
			if (this.m_PlayAutomatically && this.m_Material != null)
			{
				this.m_Index = this.m_Start;
				PlayAnimation();
			}
		}

		private void OnDisable()
		{
			this.m_Index = this.m_Start;
		}

		public void PlayAnimation()
		{
			// Starts the chain only when the index is at the start frame.
			if (this.m_Index == this.m_Start)
			{
				this.WaitFor(this.m_FrameTimes[this.m_Index], NextFrame);
			}
		}

		private void NextFrame()
		{
			// The index wraps by the number of frame times, not by columns times rows.
			this.m_Index = (this.m_Index + 1) % this.m_FrameTimes.Length;
			this.ComputeOffsets();
			this.WaitForYield(this.m_WaitFors[this.m_Index], NextFrame);
		}

		private void ComputeOffsets()
		{
			Int32 column = this.m_Index % this.m_NumberOfColumns;
			Int32 row = this.m_Index / this.m_NumberOfColumns;

			Single xOffset = 0.0f + (this.m_ColumnIncrement * column);
			// UV origin is at the bottom, so rows count down from the top: with 4 columns and
			// quarter increments, index 5 is column 1, row 1, offset (0.25, 0.5).
			Single yOffset = 1.0f - ((this.m_RowIncrement * (row + 1)));

			m_Material.mainTextureOffset = new Vector2(xOffset, yOffset);
		}
	}
}

using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// UI SFX.
	/// </summary>
	public enum UISfx
	{
		/// <summary>
		/// None is zero and means no sound.
		/// </summary>
		None,
		Xp,
		XpEnd,
		Level,
		Ticker,
		Swoosh,
		Pickup,
		Drop,
		Counter
	}
}

using LanbeTia.Unity.Mmaf;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Session overview type.
	/// </summary>
	public enum SessionOverviewType
	{
		/// <summary>
		/// The values run from zero in the order shown. Appending keeps the existing values stable.
		/// </summary>
		Health,
		Stamina,
		Turns,
		Info,
		Time,
		Reward
	}
}

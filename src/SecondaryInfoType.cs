using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Secondary info type which is considered a global statistic.
	/// </summary>
	public enum SecondaryInfoType
	{
		//combat
		MovesUsed,
		DamageDefended,
		DamageBlocked,
		DamageDealt,
		Takens,
		OffenceHit,
		//secondary
		SecondaryValue,
		/// <summary>
		/// SecondaryValue and SecondaryTriggered also appear in SparringObjectiveType, which has no
		/// Takens. Keep the shared names in step if either list changes.
		/// </summary>
		SecondaryTriggered
	}
}

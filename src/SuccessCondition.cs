using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Condition.
	/// </summary>
	public enum SuccessCondition
	{
		/// <summary>
		/// None is last, so the default zero value is Success, not None.
		/// </summary>
		Success,
		Fail,
		None
	}
}

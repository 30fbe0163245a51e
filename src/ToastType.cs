using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Toast type.
	/// </summary>
	public enum ToastType
	{
		/// <summary>
		/// Reward toast.
		/// </summary>
		Reward,
		/// <summary>
		/// Friend toast.
		/// </summary>
		Friend,
		/// <summary>
		/// Screenshot toast.
		/// </summary>
		Screenshot,
		/// <summary>
		/// Discipline toast.
		/// </summary>
		Discipline,
		/// <summary>
		/// Equipment toast.
		/// </summary>
		Equipment,
		/// <summary>
		/// Game save toast.
		/// </summary>
		GameStateSave
	}
}

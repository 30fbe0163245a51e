using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Win type as defined by the backend.
	/// </summary>
	public enum WinType
	{
		/// <summary>
		/// The backend defines these, so keep the order. None is zero and Any is last.
		/// </summary>
		None,
		KO,
		TKO,
		TapOut,
		NoContest,
		Points,
		Submission,
		Any
	}
}

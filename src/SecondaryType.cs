using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Secondary type as defined by the backend.
	/// </summary>
	public enum SecondaryType
	{
		//unknown
		None,
		//secondaries
		Combo,
		/// <summary>
		/// The backend defines these, so the member order must match its numbering. Add new members
		/// only at the end of their group.
		/// </summary>
		Counter,
		Critical,
		Evade,
		Hold,
		Knockout,
		Overload,
		Reinforce,
		Stamina,
		Standup,
		Stun,
		Submission,
		Takedown,
		//tertiaries
		CleanHit,
		DefenseTransition,
		Feint,
		Harden,
		Sweep,
		Transition
	}
}

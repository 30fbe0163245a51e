using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Server message types.
	/// </summary>
	public enum ServerMessageType
	{
		//standard
		Combat,
		/// <summary>
		/// The implicit values start at zero with Combat. Reordering changes how any numeric
		/// message type is read.
		/// </summary>
		Challenge,
		Chat,
		Message,
		Friend,
		Version,
		Reward,
		ServerVersion,
		Info,
		CustomInfo
	}
}

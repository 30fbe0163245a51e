namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Tournament status.
	/// </summary>
	public enum TournamentStatus
	{
		/// <summary>
		/// Stopped is zero, so a new or unset status reads as Stopped.
		/// </summary>
		Stopped,
		Pending,
		Running,
		Expired,
		Finished,
		Complete,
		Error
	}
}

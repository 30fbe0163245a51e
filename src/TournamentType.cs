namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Tournament type.
	/// </summary>
	public enum TournamentType
	{
		/// <summary>
		/// Repeat is zero and the default tournament type.
		/// </summary>
		Repeat,
		Oneshot
	}
}

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Tournament requirement.
	/// </summary>
	public enum TournamentRequirement
	{
		/// <summary>
		/// None is last, so a default requirement value is MinLevel.
		/// </summary>
		MinLevel,
		MaxLevel,
		Vip,
		Currency,
		None
	}
}

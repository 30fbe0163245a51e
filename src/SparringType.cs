namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Sparring types.
	/// </summary>
	public enum SparringType
	{
		/// <summary>
		/// GateKeeper is last. Appending after it keeps the existing values.
		/// </summary>
		Offence,
		Defence,
		Discipline,
		GateKeeper
	}
}

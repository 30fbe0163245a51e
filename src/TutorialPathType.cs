namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Tutorial path type.
	/// </summary>
	public enum TutorialPathType
	{
		/// <summary>
		/// Hud is zero and the default path.
		/// </summary>
		Hud,
		Dialog,
		Environment
	}
}

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Panel transition type.
	/// </summary>
	public enum TransitionType
	{
		/// <summary>
		/// Enter is zero and the default.
		/// </summary>
		Enter,
		Exit
	}
}

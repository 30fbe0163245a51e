namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Panel transition direction type.
	/// </summary>
	public enum TransitionDirection
	{
		/// <summary>
		/// None is zero, the default meaning no transition.
		/// </summary>
		None,
		Forward,
		Backward
	}
}

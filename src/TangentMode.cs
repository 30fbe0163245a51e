namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Tangent mode.
	/// </summary>
	public enum TangentMode
	{
		/// <summary>
		/// Free is zero and the default.
		/// </summary>
		Free,
		Aligned,
		Mirrored
	}
}

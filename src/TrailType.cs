namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Trail type.
	/// </summary>
	public enum TrailType
	{
		/// <summary>
		/// None is zero, so a default value shows no trail.
		/// </summary>
		None,
		OrangeSmall,
		OrangeMedium,
		OrangeLarge,
		Blue
	}
}

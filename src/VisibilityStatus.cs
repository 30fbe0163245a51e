namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Visibility status.
	/// </summary>
	public enum VisibilityStatus
	{
		/// <summary>
		/// Online is zero, so the default visibility is Online.
		/// </summary>
		Online,
		Offline
	}
}

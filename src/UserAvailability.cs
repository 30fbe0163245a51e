namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// User availability.
	/// </summary>
	public enum UserAvailability
	{
		/// <summary>
		/// None is zero and distinct from Offline, so an unset availability is not read as offline.
		/// </summary>
		None,
		Offline,
		Busy,
		Online
	}
}

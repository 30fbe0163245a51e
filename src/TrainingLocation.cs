namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Training location.
	/// </summary>
	public enum TrainingLocation
	{
		/// <summary>
		/// None is zero, the default meaning no training location.
		/// </summary>
		None,
		Minigame,
		Sparring
	}
}

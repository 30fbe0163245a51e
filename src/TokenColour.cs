namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Token colour.
	/// </summary>
	public enum TokenColour
	{
		/// <summary>
		/// Blue is zero and the default colour.
		/// </summary>
		Blue,
		Purple,
		Red,
		Yellow,
		Green,
		LightGrey,
		DarkGrey
	}
}

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Type of hand to show.
	/// </summary>
	public enum TutorialHandType
	{
		/// <summary>
		/// TapLeft is zero and the default hand.
		/// </summary>
		TapLeft,
		TapRight,
		HoldLeft,
		HoldRight,
		Disciplines,
		Moves,
		Bodies,
		Swipe,
		DragDrop
	}
}

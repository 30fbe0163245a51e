namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Side menu buttons.
	/// </summary>
	public enum SideMenuBtn
	{
		/// <summary>
		/// The values follow the order of the buttons shown. Inserting one renumbers all the
		/// buttons after it.
		/// </summary>
		Switch,
		Achievements,
		Sponsors,
		History,
		Login,
		Logout,
		Settings,
		Help,
		Credits
	}
}

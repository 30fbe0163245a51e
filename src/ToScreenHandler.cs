namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Screen change handler.
	/// </summary>
	public delegate void ToScreenHandler( string environmentName, string hudName );
}

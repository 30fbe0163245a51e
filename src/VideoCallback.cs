namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Video callback handler.
	/// </summary>
	public delegate void VideoCallback( Reward reward );
}

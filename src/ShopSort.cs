namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Shop sort types.
	/// </summary>
	public enum ShopSort
	{
		/// <summary>
		/// Newest is zero, so it is the default sort when none is set.
		/// </summary>
		Newest,
		PriceDescending,
		PriceAscending,
		Nicknames
	}
}

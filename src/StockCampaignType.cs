namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Stock campaign type.
	/// </summary>
	public enum StockCampaignType
	{
		/// <summary>
		/// Global is zero and the default. The scopes run from broad to narrow.
		/// </summary>
		Global,
		Brand,
		Product,
		Variation,
		Department,
		SubDepartment
	}
}

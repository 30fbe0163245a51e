namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Token symbol.
	/// </summary>
	public enum TokenSymbol
	{
		/// <summary>
		/// Circle is zero and the default symbol.
		/// </summary>
		Circle,
		Triangle,
		Rectangle,
		Diamond,
		Pizza,
		Pentagon,
		Plus,
		Cross
	}
}

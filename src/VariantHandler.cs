using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Variant handler.
	/// </summary>
	public delegate void VariantHandler( EquippableVariant v );
}

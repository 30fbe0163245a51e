using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Variant handler.
	/// </summary>
	public delegate void VariantCallbackHandler( EquippableVariant v, Action callback );
}

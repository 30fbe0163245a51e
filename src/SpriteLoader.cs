using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Sprite loader signature.
	/// </summary>
	public delegate void SpriteLoader( MonoBehaviour host, Action< Sprite > callback, string suffix );
}

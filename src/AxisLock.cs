using System;
using LanbeTia.Unity.Mmaf;
using LanbeTia.Unity;
using LanbeTia.Unity.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 『Mmaf』 Sets which axes of a particle vector are locked.
/// </summary>
[Serializable]
public class AxisLock
{
	/// <summary>
	/// Lock the X axis.
	/// </summary>
	[SerializeField]
	private bool m_LockX;

	/// <summary>
	/// Lock the Y axis.
	/// </summary>
	[SerializeField]
	private bool m_LockY;

	/// <summary>
	/// Lock the Z axis.
	/// </summary>
	[SerializeField]
	private bool m_LockZ;

	/// <summary>
	/// Optional non zero location if not local space.
	/// </summary>
	private Vector3? m_Original;

	/// <summary>
	/// Sets values.
	/// </summary>
	/// <param name="x">Lock the X axis.</param>
	/// <param name="y">Lock the Y axis.</param>
	/// <param name="z">Lock the Z axis.</param>
	public AxisLock(bool x, bool y, bool z)
	{
		m_LockX = x;
		m_LockY = y;
		m_LockZ = z;
	}

	/// <summary>
	/// Optionally sets where to lock to with a fixed vector.
	/// </summary>
	/// <param name="original">The 3D direction.</param>
	public void SetOriginal(Vector3 original)
	{
		m_Original = original;
	}

	/// <summary>
	/// Sets the location for the particle.
	/// </summary>
	/// <returns>Composite position.</returns>
	/// <param name="vector">Original position.</param>
	public Vector3 Lock(Vector3 vector)
	{
		// With no original set, locked axes are pinned to zero.
		Vector3 original = m_Original ?? Vector3.zero;
		// Locked axes take the original's value and free axes keep the input, for example lock Z
		// with a zero original turns (1, 2, 3) into (1, 2, 0).
		vector.x = m_LockX ? original.x : vector.x;
		vector.y = m_LockY ? original.y : vector.y;
		vector.z = m_LockZ ? original.z : vector.z;
		return vector;
	}
}

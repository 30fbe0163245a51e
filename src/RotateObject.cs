using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Spins its object at a steady speed (degrees per second about each axis) while enabled.
	/// </summary>
	public class RotateObject : MonoBehaviour
	{
		#region Fields
		[SerializeField]
		private Vector3 m_Speed = new Vector3(0f, 30f, 0f);

		private Quaternion m_StartRotation;
		#endregion

		#region Methods
		private void Awake()
		{
			m_StartRotation = transform.localRotation;
		}

		private void Update()
		{
			transform.Rotate(m_Speed * Time.deltaTime);
		}

		/// <summary>Turns the object back to the rotation it started with.</summary>
		public void ResetRotation()
		{
			transform.localRotation = m_StartRotation;
		}
		#endregion
	}
}

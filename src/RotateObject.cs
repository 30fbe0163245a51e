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
			this.m_StartRotation = this.transform.localRotation;
		}

		private void Update()
		{
			this.transform.Rotate(this.m_Speed * Time.deltaTime);
		}

		/// <summary>Turns the object back to the rotation it started with.</summary>
		public void ResetRotation()
		{
			this.transform.localRotation = this.m_StartRotation;
		}
		#endregion
	}
}

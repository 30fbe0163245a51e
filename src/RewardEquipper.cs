using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// The model that shows an equipment reward: it wears the variant's equipment (loaded from the
	/// "equipment" bundle), runs the given animator controller and hands back its animator.
	/// </summary>
	public class RewardEquipper : MonoBehaviour
	{
		#region Fields
		private Animator m_Animator;
		private GameObject m_Equipment;
		#endregion

		#region Methods
		private void Awake()
		{
			m_Animator = gameObject.ForceComponent<Animator>();
		}

		/// <summary>Replaces the equipment worn with the variant's, then calls back with the animator.</summary>
		public void Equip(RuntimeAnimatorController controller, EquippableVariant variant, Action<Animator> callback)
		{
			m_Animator.runtimeAnimatorController = controller;
			if (m_Equipment != null)
			{
				Destroy(m_Equipment);
			}

			Assets.LoadAsset<GameObject>(this, "equipment", "equipment/" + variant.Id + ".prefab", (GameObject prefab) =>
			{
				if (prefab != null)
				{
					m_Equipment = Utilities.Clone(prefab, transform);
					m_Equipment.SetLayerRecursively(gameObject.layer);
				}
				callback.AttemptInvoke(m_Animator);
			});
		}

		/// <summary>Puts the model and its equipment on the layer.</summary>
		public void SetLayer(int layer)
		{
			gameObject.SetLayerRecursively(layer);
		}
		#endregion
	}
}

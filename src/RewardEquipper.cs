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
			this.m_Animator = this.gameObject.ForceComponent<Animator>();
		}

		/// <summary>Replaces the equipment worn with the variant's, then calls back with the animator.</summary>
		public void Equip(RuntimeAnimatorController controller, EquippableVariant variant, Action<Animator> callback)
		{
			this.m_Animator.runtimeAnimatorController = controller;
			if (this.m_Equipment != null)
			{
				Destroy(this.m_Equipment);
			}

			Assets.LoadAsset<GameObject>(this, "equipment", "equipment/" + variant.Id + ".prefab", (GameObject prefab) =>
			{
				if (prefab != null)
				{
					this.m_Equipment = Utilities.Clone(prefab, this.transform);
					this.m_Equipment.SetLayerRecursively(this.gameObject.layer);
				}
				callback.AttemptInvoke(this.m_Animator);
			});
		}

		/// <summary>Puts the model and its equipment on the layer.</summary>
		public void SetLayer(int layer)
		{
			this.gameObject.SetLayerRecursively(layer);
		}
		#endregion
	}
}

/*
 * Presents an equipment reward on a model, with a loading overlay, a rotatable view and a camera
 * placed for that item. Initialise shows the loader, loads an animator controller and equips the
 * variant; once equipped it plays the item's animation, moves the camera, hides the loader and
 * re-enables rotation before calling back. Awake finds the equipper, rotator, canvas and camera
 * among the children.
 */
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
	public class RewardEquipment : MonoBehaviour
	{
		RewardEquipper m_Equipper;
		RotateObject m_Rotater;
		GameObject m_Loader;
		Transform m_Camera;

		protected virtual void Awake()
		{
			m_Equipper = GetComponentInChildren<RewardEquipper>();
			m_Rotater = m_Equipper.GetComponent<RotateObject>();
			m_Loader = GetComponentInChildren<Canvas>().gameObject;
			m_Camera = GetComponentInChildren<Camera>().transform;
		}

		public void ToggleLoader ( bool state )
		{
			// Activates the whole object first, so the loader can be shown even when it was
			// hidden.
			this.SetActive(true);
			m_Rotater.ResetRotation();
			m_Loader.SetActive(state);

			// Hiding the loader hides the model too.
			if (!state) {
				m_Equipper.SetActive(false);
			}
		}

		public void Initialise ( EquippableVariant variant, System.Action callback )
		{
			// Until the item has loaded, the camera uses the animation lookup for no equipment.
			SetCameraToLocation(null);

			// Rotation is off while loading and turned back on once equipped.
			m_Rotater.enabled = false;

			ToggleLoader(true);

			m_Equipper.SetLayer(m_Equipper.gameObject.layer);
			m_Equipper.SetActive(true);

			AnimatorType type = AnimatorType.EquipmentReward;

			// Holding R at the time of the call loads the Rewards controller instead.
			if (Input.GetKey(KeyCode.R)) {
				type = AnimatorType.Rewards;
			}
			
			FighterController.LoadAnimatorController(type, (controller) => {
				m_Equipper.Equip(controller, variant, (animator) => {

					PlayAnimatorFor(variant.Equipment, animator);
					SetCameraToLocation(variant.Equipment);

					// Once equipped, the model moves to this object's layer.
					m_Equipper.SetLayer(gameObject.layer);

					m_Loader.SetActive(false);
					m_Rotater.enabled = true;

					callback.AttemptInvoke();
				});
			});
		}

		void PlayAnimatorFor ( EquipmentProduct equipment, Animator animator )
		{
			var equipmentAnimation = Data.Instance.Stock.FindEquipmentAnimation(equipment);
			animator.Play(equipmentAnimation.AnimationName);
		}

		void SetCameraToLocation ( EquipmentProduct equipment )
		{
			var equipmentAnimation = Data.Instance.Stock.FindEquipmentAnimation(equipment);
			m_Camera.localPosition = equipmentAnimation.Position;
			m_Camera.localRotation = equipmentAnimation.Rotation;
		}
	}
}

using UnityEngine;
using UnityEngine.UI;
using LanbeTia.Unity;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// 『Mmaf』 A single particle for use in a <see cref="UiParticleSystem"/>.
	/// </summary>
	[RequireComponent(typeof(Image))]
	public class UiParticle : ForceAwakeMono
	{
		private UiParticleSystem m_Parent;
		private RectTransform m_Rect;
		private Image m_Image;
		private Vector3 m_Direction;
		private Vector3 m_Velocity;

		[SerializeField]
		private float m_Life;

		[SerializeField]
		private bool m_Immortal;

		/// <summary>
		/// Looks up components.
		/// </summary>
		protected override void Awaken()
		{
			m_Image = GetComponent<Image>();
			m_Rect = transform.ToRect();
		}

		/// <summary>
		/// Actual update.
		/// </summary>
		private void FixedUpdate()
		{
			// The step uses Time.deltaTime, which inside FixedUpdate equals the fixed timestep.
			Live(Time.deltaTime);
		}

		/// <summary>
		/// Spawns an individual particle.
		/// </summary>
		/// <param name="parent">System.</param>
		public void Birth(UiParticleSystem parent)
		{
			m_Direction = parent.Direction.GetDirection();
			// The lock is applied before normalising, so locking Z keeps the direction in the
			// screen plane.
			m_Direction = parent.PositionLock.Lock(m_Direction);
			m_Direction.Normalize();
			m_Life = parent.Lifetime;
			m_Parent = parent;
			// A zero step sets size, colour and rotation for the first frame without moving the
			// particle.
			Simulate(0, 0);
		}

		/// <summary>
		/// Applies the lifetime modifiers.
		/// </summary>
		/// <param name="deltaTime">Frame delay since last call.</param>
		public void Live(float deltaTime)
		{
			if (m_Life > 0)
			{
				// lerp from start to end
				var life = Mathf.InverseLerp(m_Parent.Lifetime, 0, m_Life);
				// Life runs from 0 at birth to 1 at death; for example a lifetime of 2 with 0.5
				// left gives 0.75.
				Simulate(life, deltaTime);
			}
			else if (!m_Immortal)
			{
				// This runs on every step once life is used up, until the pool deactivates the
				// particle.
				Die();
			}

			// Life counts down by the same step the particle moved by.
			m_Life -= deltaTime;
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		public void Die()
		{
			m_Parent.KillParticle(this);
		}

		/// <summary>
		/// Does the individual calculations for a point in time of the particle.
		/// </summary>
		/// <param name="life">Intermediate value.</param>
		/// <param name="deltaTime">Time since last frame.</param>
		private void Simulate(float life, float deltaTime)
		{
			// rotate on Z axis, so in the xy plane
			var rotation = Quaternion.Euler(0, 0, m_Parent.Rotation.GetValue(life));
			if (m_Parent.IsLocal)
			{
				m_Rect.localRotation = rotation;
			}
			else
			{
				m_Rect.rotation = rotation;
			}

			m_Rect.localScale = Vector3.one * m_Parent.Size.GetValue(life);
			m_Velocity = m_Direction * m_Parent.Speed.GetValue(life);
			m_Image.color = m_Parent.Colour.Evaluate(life);
			// The position builds up over steps, so the speed curve acts as a velocity and not as
			// a position.
			m_Rect.localPosition += m_Velocity * deltaTime;
		}
	}
}

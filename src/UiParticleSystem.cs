using System.Collections.Generic;
using LanbeTia.Unity.Json;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Visual effect for the game app, emulates Shuriken particles.
    /// </summary>
    public class UiParticleSystem : MonoBehaviour
    {
        // ------------------------------------------------------------
        // fields - playback
        // ------------------------------------------------------------

        [Header("Playback")]
        [SerializeField]
        private float m_Duration;
        [SerializeField]
        private bool m_Looping;

        // ------------------------------------------------------------
        // fields - emission
        // ------------------------------------------------------------

        [Header("Emission")]
        [SerializeField]
        private int m_MaxParticles;
        [SerializeField]
        private float m_EmitRate;

        /// <summary>
        /// Use hierarchy's <see cref="RectTransform"/> or parent's.
        /// </summary>
        [SerializeField]
        private bool m_InLocalSpace;

        /// <summary>
        /// Locks the spawn direction on chosen axes.
        /// </summary>
        [SerializeField]
        private AxisLock m_PositionLock;

        /// <summary>
        /// The direction of travel from when each is spawned.
        /// </summary>
        [SerializeField]
        private AxisDirection m_Direction;

        // ------------------------------------------------------------
        // fields - simulation
        // ------------------------------------------------------------

        [Header("Simulation")]
        [SerializeField]
        private float m_Lifetime;
        [SerializeField]
        private Gradient m_Colour;

        [Space(8)]
        [SerializeField]
        private ParticleRange m_Size;

        [Space(8)]
        [SerializeField]
        private ParticleRange m_Speed;

        [Space(8)]
        [SerializeField]
        private ParticleRange m_Rotation;

        // ------------------------------------------------------------
        // fields - hidden properties
        // ------------------------------------------------------------

        /// <summary>
        /// Currently alive particles.
        /// </summary>
        private List<UiParticle> m_Particles;

        /// <summary>
        /// Cached transform of the entire gameobject.
        /// </summary>
        private RectTransform m_Rect;

        /// <summary>
        /// Particle, container, prefab.
        /// </summary>
        private ObjectPool m_Pool;

        /// <summary>
        /// Parent containing all particles.
        /// </summary>
        private RectTransform m_ParticleParent;

        /// <summary>
        /// How close it is to spawning a particle, from 0 to the time between emissions.
        /// </summary>
        private float m_EmissionCounter;

        /// <summary>
        /// The time playback started.
        /// </summary>
        private float m_StartTime;

        // ------------------------------------------------------------
        // properties
        // ------------------------------------------------------------

        /// <summary>
        /// Useful for children.
        /// </summary>
        public bool IsLocal
        {
            get
            {
                return m_InLocalSpace;
            }
        }

        /// <summary>
        /// Useful for a <see cref="UiParticle"/>.
        /// </summary>
        public AxisLock PositionLock
        {
            get
            {
                return m_PositionLock;
            }
        }

        /// <summary>
        /// Useful for a <see cref="UiParticle"/>.
        /// </summary>
        public AxisDirection Direction
        {
            get
            {
                return m_Direction;
            }
        }

        /// <summary>
        /// How long each particle lives.
        /// </summary>
        public float Lifetime
        {
            get
            {
                return m_Lifetime;
            }
        }

        /// <summary>
        /// Useful for a <see cref="UiParticle"/>.
        /// </summary>
        public ParticleRange Size
        {
            get
            {
                return m_Size;
            }
        }

        /// <summary>
        /// Useful for a <see cref="UiParticle"/>.
        /// </summary>
        public ParticleRange Speed
        {
            get
            {
                return m_Speed;
            }
        }

        /// <summary>
        /// Useful for a <see cref="UiParticle"/>.
        /// </summary>
        public ParticleRange Rotation
        {
            get
            {
                return m_Rotation;
            }
        }

        /// <summary>
        /// Useful for a <see cref="UiParticle"/>.
        /// </summary>
        public Gradient Colour
        {
            get
            {
                return m_Colour;
            }
        }

        // ------------------------------------------------------------
        // methods - unity
        // ------------------------------------------------------------

        /// <summary>
        /// Sets up variables.
        /// </summary>
        private void Awake()
        {
            m_Rect = transform.ToRect();
            // An ObjectPool must be present in the children, and it must start with at least one
            // UiParticle.
            m_Pool = GetComponentInChildren<ObjectPool>();
            m_Particles = new List<UiParticle>();

            var parent = m_Rect;

            // if not local, get the root canvas
            if (!m_InLocalSpace)
            {
                var canvas = GetComponentInParent<Canvas>();
                parent = canvas.GetRect();
            }

            // create a container
            m_ParticleParent = UnityFactory.CreateChild<RectTransform>(parent, name + "Particles");
        }

        /// <summary>
        /// Fills the <see cref="ObjectPool"/> with particle clones.
        /// </summary>
        private void Start()
        {
            // The first pooled particle is the template; cloning it brings the pool up to
            // m_MaxParticles in total.
            var first = m_Pool.GetNext(typeof(UiParticle));
            for (int i = 0; i < m_MaxParticles - 1; i++)
            {
                var clone = Utilities.Clone<RectTransform>(first);
                clone.SetParent(m_Pool.transform, false);
            }

            // Refresh lets the pool take in the clones that were just parented to it.
            m_Pool.Refresh();
            m_StartTime = Time.time;
        }

        /// <summary>
        /// Emits particles, then loops or stops once the duration has passed.
        /// </summary>
        private void LateUpdate()
        {
            // check if should loop
            var elapsed = Time.time - m_StartTime;
            // Emission runs before the duration check, so the last frame still spawns.
            Simulate(Time.deltaTime);
            if (elapsed >= m_Duration)
            {
                if (m_Looping)
                {
                    // Play resets the start time and the counter, so each loop starts a fresh
                    // cycle; particles that are alive stay.
                    Play();
                }
                else
                {
                    // Stop only disables this component, and particles already alive go on with
                    // their own updates.
                    Stop();
                }
            }
        }

        // ------------------------------------------------------------
        // methods - public
        // ------------------------------------------------------------

        /// <summary>
        /// Plays the particle effects.
        /// </summary>
        public void Play()
        {
            m_StartTime = Time.time;
            // The counter is cleared so a restart does not burst out particles that were owed.
            m_EmissionCounter = 0f;
            this.enabled = true;
        }

        /// <summary>
        /// Stops emitting, nothing spawns, LateUpdate no longer runs.
        /// </summary>
        public void Stop()
        {
            this.enabled = false;
        }

        /// <summary>
        /// Spawns particles at the emission rate.
        /// </summary>
        /// <param name="deltaTime">Frame delay since last call.</param>
        public void Simulate(float deltaTime)
        {
            // period between spawns
            float timeBetweenEmissions = 1f / m_EmitRate;

            m_EmissionCounter += deltaTime;
            // Several spawns can happen in one frame if the frame is long: with a rate of 10 and
            // 0.35 seconds, 3 spawn and 0.05 is carried over.
            while (m_EmissionCounter > timeBetweenEmissions)
            {
                SpawnParticle();
                m_EmissionCounter -= timeBetweenEmissions;
            }
        }

        /// <summary>
        /// Spawns an individual particle if one is available.
        /// </summary>
        public void SpawnParticle()
        {
            var product = m_Pool.GetNext(typeof(UiParticle));
            // When the pool is empty the spawn is skipped and the counter still goes down, so
            // spawns beyond m_MaxParticles are dropped.
            if (product != null)
            {
                var particle = product.GetComponent<UiParticle>();
                // The particle is reparented keeping its world position, so it starts where the
                // pool holds it.
                particle.GetRect().SetParent(m_ParticleParent, true);
                m_Particles.Add(particle);
                // Birth runs before activation, so the first visible frame is already set up.
                particle.Birth(this);
                product.SetActive(true);
            }
        }

        /// <summary>
        /// Removes a particle from <see cref="m_Particles"/> list and pool.
        /// </summary>
        /// <param name="particle">Individual particle component.</param>
        public void KillParticle(UiParticle particle)
        {
            m_Pool.Return(particle.gameObject, typeof(UiParticle));
            m_Particles.Remove(particle);
        }

        // ------------------------------------------------------------
        // methods - inspector
        // ------------------------------------------------------------

        /// <summary>
        /// Gives default values to start editing in scene.
        /// </summary>
        private void Reset()
        {
            m_Duration = 5;
            m_Looping = false;

            m_MaxParticles = 100;
            m_EmitRate = 10;
            m_InLocalSpace = true;
            // Z is locked by default so particles move only in the screen plane.
            m_PositionLock = new AxisLock(false, false, true);

            m_Lifetime = 2;
            m_Colour = new Gradient();
            m_Size = new ParticleRange(1f);
            m_Speed = new ParticleRange(5f);
            m_Rotation = new ParticleRange(0f);
        }
    }
}

// Part of a plain stand-in for the Unity engine: cameras, renderers, animators, particles, physics and input (plain holders).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>What a camera clears before drawing.</summary>
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4,
    }

    /// <summary>A camera (plain holder; draws nothing). Point conversions use a plain projection.</summary>
    public sealed class Camera : Behaviour
    {
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public float depth { get; set; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public bool useOcclusionCulling { get; set; } = true;
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; } = true;
        public RenderTexture targetTexture { get; set; }
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public Rect pixelRect => new Rect(0f, 0f, Screen.width, Screen.height);

        /// <summary>The first enabled camera tagged MainCamera on an active object, else the first enabled camera.</summary>
        public static Camera main
        {
            // Falls back to the first enabled camera when none is tagged MainCamera, where Unity
            // returns null; which camera counts as first follows the order Engine.FindObjects
            // returns.
            get
            {
                Camera first = null;
                foreach (Object o in Engine.FindObjects(typeof(Camera), false))
                {
                    Camera c = (Camera)o;
                    if (!c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        /// <summary>
        /// Unity gives the camera rendering at that moment, and null outside rendering; here it is
        /// always the same as main.
        /// </summary>
        public static Camera current => main;

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Object o in Engine.FindObjects(typeof(Camera), false))
                    if (((Camera)o).enabled) list.Add((Camera)o);
                return list.ToArray();
            }
        }

        public static int allCamerasCount => allCameras.Length;

        private float HalfHeight(float distance) => orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        /// <summary>A plain projection: the camera looks along its forward; screen centre is the view axis.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // Every camera maps to the whole 1280 x 720 screen, ignoring rect and targetTexture,
            // which Unity maps into; a point at local depth 0 returns the screen centre. Example:
            // fieldOfView 60 at depth 10 gives halfH about 5.77 and halfW about 10.26, so local
            // (0, 5.77, 10) lands at y 720.
            Vector3 local = transform.InverseTransformPoint(position);
            float halfH = HalfHeight(local.z);
            if (Math.Abs(halfH) < 1e-6f) return new Vector3(Screen.width / 2f, Screen.height / 2f, local.z);
            float halfW = halfH * aspect;
            return new Vector3((local.x / halfW + 1f) * 0.5f * Screen.width, (local.y / halfH + 1f) * 0.5f * Screen.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfH = HalfHeight(position.z);
            float halfW = halfH * aspect;
            Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * halfW, (position.y / Screen.height * 2f - 1f) * halfH, position.z);
            return transform.TransformPoint(local);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position) => ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);

        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }

        public Ray ViewportPointToRay(Vector3 position) => ScreenPointToRay(ViewportToScreenPoint(position));

        public void Render() { }
    }

    /// <summary>A render texture (size only).</summary>
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
        }

        public static RenderTexture active { get; set; }

        public bool Create() => true;

        public void Release() { }
    }

    /// <summary>A lens-flare layer of a camera (plain holder).</summary>
    public sealed class FlareLayer : Behaviour
    {
    }

    /// <summary>Projects a material (plain holder).</summary>
    public sealed class Projector : Behaviour
    {
        public Material material { get; set; }
        public float nearClipPlane { get; set; } = 0.1f;
        public float farClipPlane { get; set; } = 100f;
        public float fieldOfView { get; set; } = 60f;
        public float aspectRatio { get; set; } = 1f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 10f;
        public int ignoreLayers { get; set; }
    }

    /// <summary>Base of renderers (plain holder). Reading material gives this renderer its own copy, as in Unity.</summary>
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private string m_SortingLayerName = "Default";
        [NonSerialized] private bool m_Instanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        /// <summary>
        /// Unity's isVisible means some camera renders this renderer; here it only checks enabled
        /// and active in the hierarchy.
        /// </summary>
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;

        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }

        /// <summary>
        /// Stored apart from sortingLayerName, with none of the link between the two that Unity
        /// keeps.
        /// </summary>
        public int sortingLayerID { get; set; }

        public bool receiveShadows { get; set; } = true;

        /// <summary>
        /// A box of zero size at the transform's position, where Unity gives the world-space box
        /// around the rendered mesh; Collider.bounds below does the same.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
                m_Instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])(value ?? new Material[0]).Clone(); m_Instanced = false; }
        }

        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) return null;
                Instance();
                return m_Materials[0];
            }
            set { sharedMaterial = value; m_Instanced = true; }
        }

        public Material[] materials
        {
            get
            {
                Instance();
                return (Material[])m_Materials.Clone();
            }
            set { sharedMaterials = value; m_Instanced = true; }
        }

        private void Instance()
        {
            if (m_Instanced) return;
            m_Instanced = true;
            for (int i = 0; i < m_Materials.Length; i++)
            {
                if (m_Materials[i] == null) continue;
                Material copy = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
                m_Materials[i] = copy;
            }
        }
    }

    /// <summary>A mesh renderer (plain holder).</summary>
    public sealed class MeshRenderer : Renderer
    {
    }

    /// <summary>A skinned mesh renderer (plain holder).</summary>
    public sealed class SkinnedMeshRenderer : Renderer
    {
    }

    /// <summary>An avatar of an animator (a name only).</summary>
    public sealed class Avatar : Object
    {
        public bool isValid => true;

        public bool isHuman => true;
    }

    /// <summary>How an animator is updated.</summary>
    public enum AnimatorUpdateMode
    {
        Normal = 0,
        AnimatePhysics = 1,
        UnscaledTime = 2,
    }

    /// <summary>How an animator culls (stored only).</summary>
    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2,
    }

    /// <summary>State of an animator layer (the state last played).</summary>
    public struct AnimatorStateInfo
    {
        internal int m_Hash;
        internal float m_Time;
        internal float m_Length;

        public int fullPathHash => m_Hash;
        public int shortNameHash => m_Hash;
        public float normalizedTime => m_Length > 0f ? m_Time / m_Length : 1f;
        public float length => m_Length;
        public bool loop => false;
        public float speed => 1f;

        public bool IsName(string name) => Animator.StringToHash(name) == m_Hash;

        public bool IsTag(string tag) => false;
    }

    /// <summary>
    /// An animator (plain holder): parameters set with SetTrigger/SetBool/SetInteger/SetFloat are
    /// stored and read back; Play records the state; nothing animates.
    /// </summary>
    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;
        [SerializeField] private Avatar m_Avatar;
        [SerializeField] private AnimatorUpdateMode m_UpdateMode = AnimatorUpdateMode.Normal;
        [SerializeField] private AnimatorCullingMode m_CullingMode = AnimatorCullingMode.AlwaysAnimate;
        [SerializeField] private bool m_ApplyRootMotion;
        [NonSerialized] private Dictionary<int, object> m_Parameters = new Dictionary<int, object>();
        [NonSerialized] private int m_State;
        [NonSerialized] private float m_StateStart;

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
        public Avatar avatar { get { return m_Avatar; } set { m_Avatar = value; } }
        public AnimatorUpdateMode updateMode { get { return m_UpdateMode; } set { m_UpdateMode = value; } }
        public AnimatorCullingMode cullingMode { get { return m_CullingMode; } set { m_CullingMode = value; } }
        public bool applyRootMotion { get { return m_ApplyRootMotion; } set { m_ApplyRootMotion = value; } }
        public float speed { get; set; } = 1f;
        public bool isInitialized => m_Controller != null;
        public bool hasBoundPlayables => m_Controller != null;
        public int layerCount => 1;

        /// <summary>The name given to the last Play or CrossFade call.</summary>
        public string lastPlayedState { get; private set; }

        public static int StringToHash(string name) => name == null ? 0 : StableHash(name);

        private static int StableHash(string s)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in s) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void SetTrigger(string name) => m_Parameters[StringToHash(name)] = true;
        public void SetTrigger(int id) => m_Parameters[id] = true;
        public void ResetTrigger(string name) => m_Parameters[StringToHash(name)] = false;
        public void ResetTrigger(int id) => m_Parameters[id] = false;
        public void SetBool(string name, bool value) => m_Parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => m_Parameters[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => m_Parameters.TryGetValue(id, out object v) && v is bool b && b;
        public void SetInteger(string name, int value) => m_Parameters[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => m_Parameters[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => m_Parameters.TryGetValue(id, out object v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => m_Parameters[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => m_Parameters[id] = value;
        /// <summary>
        /// The damping arguments are ignored and the value is set at once; Unity moves it toward
        /// the value over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => m_Parameters.TryGetValue(id, out object v) && v is float f ? f : 0f;

        /// <summary>Whether a trigger was set and not reset (stand-in triggers are never consumed).</summary>
        public bool IsTriggerSet(string name) => GetBool(name);

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);

        /// <summary>
        /// Layer and normalizedTime are ignored and the state starts at the current Time.time;
        /// Unity starts it at the given normalized time on the given layer. The int overload below
        /// leaves lastPlayedState unchanged.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            lastPlayedState = stateName;
            m_State = StringToHash(stateName);
            m_StateStart = Time.time;
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            m_State = stateNameHash;
            m_StateStart = Time.time;
        }

        public void CrossFade(string stateName, float transitionDuration) => Play(stateName);
        public void CrossFade(string stateName, float transitionDuration, int layer) => Play(stateName);
        public void CrossFadeInFixedTime(string stateName, float transitionDuration) => Play(stateName);

        /// <summary>
        /// The length is fixed at 1, so normalizedTime is the number of seconds since the last
        /// Play: a state played at time 2 and read at 3.5 gives 1.5. Unity divides by the state's
        /// clip length.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
            => new AnimatorStateInfo { m_Hash = m_State, m_Time = Time.time - m_StateStart, m_Length = 1f };

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default(AnimatorStateInfo);

        public bool IsInTransition(int layerIndex) => false;

        public void Rebind()
        {
            m_Parameters.Clear();
            m_State = 0;
        }

        public void Update(float deltaTime) { }

        /// <summary>
        /// Weights are not stored and every layer reports 1, where Unity keeps a weight for each
        /// layer; Update above does nothing either.
        /// </summary>
        public void SetLayerWeight(int layerIndex, float weight) { }

        public float GetLayerWeight(int layerIndex) => 1f;
    }

    /// <summary>
    /// A particle system (plain holder): Play/Stop/Pause set isPlaying (which turns false after
    /// the duration unless looping); Emit adds to particleCount; Clear empties it.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        /// <summary>Main settings (plain holder, shares the system's storage).</summary>
        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system) { m_System = system; }

            public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
            public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
            public bool playOnAwake { get { return m_System.m_PlayOnAwake; } set { m_System.m_PlayOnAwake = value; } }
            public float simulationSpeed { get { return m_System.m_SimulationSpeed; } set { m_System.m_SimulationSpeed = value; } }
            public int maxParticles { get { return m_System.m_MaxParticles; } set { m_System.m_MaxParticles = value; } }
            public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
            public MinMaxCurve startSize { get { return m_System.m_StartSize; } set { m_System.m_StartSize = value; } }
            public MinMaxCurve startLifetime { get { return m_System.m_StartLifetime; } set { m_System.m_StartLifetime = value; } }
            public MinMaxCurve startSpeed { get { return m_System.m_StartSpeed; } set { m_System.m_StartSpeed = value; } }
            public bool useUnscaledTime { get { return m_System.m_Unscaled; } set { m_System.m_Unscaled = value; } }
        }

        /// <summary>Emission settings (plain holder).</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system) { m_System = system; }

            public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return m_System.m_Rate; } set { m_System.m_Rate = value; } }
        }

        /// <summary>A constant or a range (plain holder).</summary>
        [Serializable]
        public struct MinMaxCurve
        {
            public float constant;
            public float constantMin;
            public float constantMax;

            public MinMaxCurve(float constant) { this.constant = constantMin = constantMax = constant; }

            public MinMaxCurve(float min, float max) { constant = max; constantMin = min; constantMax = max; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        /// <summary>A colour or a range (plain holder).</summary>
        [Serializable]
        public struct MinMaxGradient
        {
            public Color color;
            public Color colorMin;
            public Color colorMax;

            public MinMaxGradient(Color color) { this.color = colorMin = colorMax = color; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        [SerializeField] internal float m_Duration = 5f;
        [SerializeField] internal bool m_Loop = true;
        [SerializeField] internal bool m_PlayOnAwake = true;
        [SerializeField] internal float m_SimulationSpeed = 1f;
        [SerializeField] internal int m_MaxParticles = 1000;
        [SerializeField] internal MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        [SerializeField] internal MinMaxCurve m_StartSize = new MinMaxCurve(1f);
        [SerializeField] internal MinMaxCurve m_StartLifetime = new MinMaxCurve(5f);
        [SerializeField] internal MinMaxCurve m_StartSpeed = new MinMaxCurve(5f);
        [SerializeField] internal bool m_Unscaled;
        [SerializeField] internal bool m_EmissionEnabled = true;
        [SerializeField] internal MinMaxCurve m_Rate = new MinMaxCurve(10f);
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private bool m_Paused;
        [NonSerialized] private float m_Start;
        [NonSerialized] private int m_Count;

        public MainModule main => new MainModule(this);

        public EmissionModule emission => new EmissionModule(this);

        /// <summary>Obsolete form of main.duration.</summary>
        public float duration => m_Duration;

        public bool loop { get { return m_Loop; } set { m_Loop = value; } }

        public float time => m_Playing ? (m_Unscaled ? Time.unscaledTime : Time.time) - m_Start : 0f;

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused) return false;
                if (!m_Loop && time >= m_Duration)
                {
                    m_Playing = false;
                    return false;
                }
                return true;
            }
        }

        public bool isStopped => !m_Playing;

        public bool isPaused => m_Paused;

        public bool isEmitting => isPlaying;

        public int particleCount => m_Count;

        public bool IsAlive() => IsAlive(true);

        /// <summary>
        /// withChildren is ignored and only this system is checked; Unity also counts child systems
        /// that are alive.
        /// </summary>
        public bool IsAlive(bool withChildren) => isPlaying || m_Count > 0;

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
            => withChildren ? (IEnumerable<ParticleSystem>)GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                if (p.m_Paused) { p.m_Paused = false; continue; }
                p.m_Playing = true;
                p.m_Start = p.m_Unscaled ? Time.unscaledTime : Time.time;
            }
        }

        public void Stop() => Stop(true);

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                p.m_Playing = false;
                p.m_Paused = false;
            }
        }

        public void Pause() => Pause(true);

        /// <summary>
        /// Pausing does not stop the clock, because m_Start is not moved: once Play resumes, time
        /// includes the paused span, so a non-looping system may end at once. Unity's time stands
        /// still while paused.
        /// </summary>
        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren)) if (p.m_Playing) p.m_Paused = true;
        }

        public void Clear() => Clear(true);

        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren)) p.m_Count = 0;
        }

        /// <summary>
        /// Negative counts add nothing and the total is capped at maxParticles, so 995 plus
        /// Emit(10) under the default cap gives 1000. Particles never expire and only Clear lowers
        /// the count; in Unity they die after their lifetime.
        /// </summary>
        public void Emit(int count) => m_Count = Math.Min(m_MaxParticles, m_Count + Math.Max(0, count));

        /// <summary>
        /// Does nothing; Unity advances the system by t seconds.
        /// </summary>
        public void Simulate(float t) { }
    }

    /// <summary>Base of colliders (plain holder; there is no physics).</summary>
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    /// <summary>A box collider (plain holder).</summary>
    public sealed class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
    }

    /// <summary>A rigid body (plain holder; nothing moves).</summary>
    public sealed class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool detectCollisions { get; set; } = true;

        public void AddForce(Vector3 force) { }
        /// <summary>
        /// Moves the transform at once; Unity applies MovePosition and MoveRotation in the next
        /// physics step. AddForce above changes nothing, not even velocity.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
        public void Sleep() { }
        public void WakeUp() { }
    }

    /// <summary>Whether queries hit triggers.</summary>
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2,
    }

    /// <summary>A ray: an origin and a normalised direction.</summary>
    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }

        public Vector3 GetPoint(float distance) => m_Origin + m_Direction * distance;

        public override string ToString() => "Origin: " + m_Origin + ", Dir: " + m_Direction;
    }

    /// <summary>A hit of a ray (never produced here).</summary>
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    /// <summary>Physics queries: there is no physics here, so rays hit nothing.</summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int IgnoreRaycastLayer = 4;
        public const int AllLayers = -1;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) => false;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) => false;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) => new RaycastHit[0];

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) => new RaycastHit[0];
    }

    /// <summary>Phase of a touch.</summary>
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    /// <summary>A touch (never produced here).</summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    /// <summary>
    /// Input: no touch arrives; the keys held and the mouse (button 0 and its position) are what
    /// the caller last gave Engine.SetKey and Engine.SetMouse, a press or release showing for one frame.
    /// </summary>
    public static class Input
    {
        internal static Vector3 s_MousePosition;
        internal static bool s_MouseHeld;
        internal static bool s_MouseWasHeld;
        internal static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_KeysWere = new HashSet<KeyCode>();

        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static bool touchSupported => false;
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool mousePresent => false;
        /// <summary>
        /// Both stay false even while keys set through Engine.SetKey or mouse button 0 are held;
        /// Unity reports true then.
        /// </summary>
        public static bool anyKey => false;
        public static bool anyKeyDown => false;
        public static string inputString => string.Empty;
        public static Vector3 mousePosition => s_MousePosition;
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static Vector3 acceleration => Vector3.zero;

        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static bool GetMouseButton(int button) => button == 0 && s_MouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_MouseHeld && !s_MouseWasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !s_MouseHeld && s_MouseWasHeld;
        public static bool GetKey(KeyCode key) => s_Keys.Contains(key);
        /// <summary>
        /// The name overloads of GetKey, GetKeyDown and GetKeyUp always return false; Unity looks
        /// the key up by its name.
        /// </summary>
        public static bool GetKey(string name) => false;
        public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key) && !s_KeysWere.Contains(key);
        public static bool GetKeyDown(string name) => false;
        public static bool GetKeyUp(KeyCode key) => !s_Keys.Contains(key) && s_KeysWere.Contains(key);
        public static bool GetKeyUp(string name) => false;
        public static bool GetButton(string buttonName) => false;
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetButtonUp(string buttonName) => false;
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        public static void ResetInputAxes() { }
    }

    /// <summary>Key codes.</summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263,
        Keypad8 = 264, Keypad9 = 265, KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }

    /// <summary>An option of a GUILayout call (stored only).</summary>
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption(string kind, float value)
        {
            Kind = kind;
            Value = value;
        }

        internal string Kind { get; }

        internal float Value { get; }
    }

    /// <summary>A style of the immediate GUI (stored only).</summary>
    public class GUIStyle
    {
        public GUIStyle() { }

        /// <summary>
        /// Copies nothing, so the new style has default settings; Unity copies every setting of
        /// other.
        /// </summary>
        public GUIStyle(GUIStyle other) { }

        public int fontSize { get; set; }

        public bool wordWrap { get; set; }

        public bool richText { get; set; }

        public TextAnchor alignment { get; set; }
    }

    /// <summary>
    /// The immediate GUI: draws nothing; a button answers true once for a click the host sent
    /// (Engine.ClickGui) on its label, in the next frame's OnGUI; fields return what they are given.
    /// </summary>
    public static class GUILayout
    {
        internal static readonly HashSet<string> s_Clicks = new HashSet<string>();

        public static GUILayoutOption Width(float width) => new GUILayoutOption("Width", width);
        public static GUILayoutOption Height(float height) => new GUILayoutOption("Height", height);
        public static GUILayoutOption MinWidth(float minWidth) => new GUILayoutOption("MinWidth", minWidth);
        public static GUILayoutOption MinHeight(float minHeight) => new GUILayoutOption("MinHeight", minHeight);
        public static GUILayoutOption MaxWidth(float maxWidth) => new GUILayoutOption("MaxWidth", maxWidth);
        public static GUILayoutOption MaxHeight(float maxHeight) => new GUILayoutOption("MaxHeight", maxHeight);
        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption("ExpandWidth", expand ? 1 : 0);
        public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption("ExpandHeight", expand ? 1 : 0);

        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) { }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { }
        /// <summary>
        /// HashSet.Remove returns true only once for each queued label, so when two buttons share a
        /// label, only the first one reached in a pass reports the click.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options) => s_Clicks.Remove(text);
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => s_Clicks.Remove(text);
        public static bool RepeatButton(string text, params GUILayoutOption[] options) => false;
        public static string TextField(string text, params GUILayoutOption[] options) => text;
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) => text;
        public static string TextArea(string text, params GUILayoutOption[] options) => text;
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => value;
    }

    /// <summary>The immediate GUI: draws nothing; buttons return false.</summary>
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static bool Button(Rect position, string text) => false;
        public static string TextField(Rect position, string text) => text;
        public static bool Toggle(Rect position, bool value, string text) => value;
        public static void DrawTexture(Rect position, Texture image) { }
    }
}

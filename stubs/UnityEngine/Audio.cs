// Part of a plain stand-in for the Unity engine: audio (sources, clips, listener, mixers). Nothing is played.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>A sound asset: a name and a length (nothing to play here).</summary>
    public sealed class AudioClip : Object
    {
        private AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;

        /// <summary>Length in seconds (samples / frequency).</summary>
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public bool loadInBackground => false;

        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;

        public bool LoadAudioData() => true;

        public bool UnloadAudioData() => true;

        /// <summary>
        /// GetData leaves the array untouched and SetData stores nothing, though both return true;
        /// in Unity they copy sample data out of and into the clip.
        /// </summary>
        public bool GetData(float[] data, int offsetSamples) => true;

        public bool SetData(float[] data, int offsetSamples) => true;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    /// <summary>Load state of a clip.</summary>
    public enum AudioDataLoadState
    {
        Unloaded = 0,
        Loading = 1,
        Loaded = 2,
        Failed = 3,
    }

    /// <summary>
    /// Plays a clip (plain holder): isPlaying follows Play/Stop/Pause and turns false once
    /// simulated time has passed the clip's length, unless it loops.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_Mute;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private AudioMixerGroup m_Output;
        [SerializeField] private float m_SpatialBlend;
        [SerializeField] private int m_Priority = 128;
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private bool m_Paused;
        [NonSerialized] private float m_StartTime;
        [NonSerialized] private float m_PausedAt;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public AudioMixerGroup outputAudioMixerGroup { get { return m_Output; } set { m_Output = value; } }
        public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = value; } }
        public int priority { get { return m_Priority; } set { m_Priority = value; } }
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool bypassEffects { get; set; }
        public float panStereo { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;

        private float Now => Time.unscaledTime;

        private float Elapsed => m_Paused ? m_PausedAt - m_StartTime : Now - m_StartTime;

        /// <summary>Playing and not past the end of the clip (or looping).</summary>
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused) return false;
                if (m_Loop) return true;
                float len = m_Clip != null ? m_Clip.length : 0f;
                if (Elapsed >= len / Math.Max(0.0001f, Math.Abs(m_Pitch)))
                {
                    m_Playing = false;
                    return false;
                }
                return true;
            }
        }

        /// <summary>The play position in seconds.</summary>
        public float time
        {
            get
            {
                if (!m_Playing) return 0f;
                float len = m_Clip != null ? m_Clip.length : 0f;
                float t = Elapsed * Math.Abs(m_Pitch);
                return m_Loop && len > 0f ? t % len : Math.Min(t, len);
            }
            set
            {
                m_StartTime = Now - value / Math.Max(0.0001f, Math.Abs(m_Pitch));
                if (m_Paused) m_PausedAt = Now;
            }
        }

        public int timeSamples
        {
            get { return m_Clip != null ? (int)(time * m_Clip.frequency) : 0; }
            set { if (m_Clip != null) time = (float)value / m_Clip.frequency; }
        }

        public void Play()
        {
            if (m_Clip == null) return;
            m_Playing = true;
            m_Paused = false;
            m_StartTime = Now;
        }

        /// <summary>
        /// The delay is dropped and playback starts now, just as PlayScheduled below drops its
        /// time; Unity waits the given number of samples, or until the given DSP time.
        /// </summary>
        public void Play(ulong delay) => Play();

        public void PlayDelayed(float delay)
        {
            Play();
            m_StartTime += delay;
        }

        public void PlayScheduled(double time) => Play();

        /// <summary>
        /// PlayOneShot and PlayClipAtPoint play nothing and change no state, so isPlaying is
        /// unaffected; in Unity they sound the clip, PlayClipAtPoint through a temporary object.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }

        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }

        public void Pause()
        {
            if (!m_Playing || m_Paused) return;
            m_Paused = true;
            m_PausedAt = Now;
        }

        public void UnPause()
        {
            if (!m_Paused) return;
            m_Paused = false;
            m_StartTime += Now - m_PausedAt;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    /// <summary>The listener (plain holder): a global volume and pause flag.</summary>
    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;

        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>
    /// A mixer asset (plain holder): exposed float values are stored; it answers every group name
    /// with a group of that name, and every snapshot name with a snapshot.
    /// </summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, AudioMixerGroup> m_Groups = new Dictionary<string, AudioMixerGroup>();
        private readonly Dictionary<string, AudioMixerSnapshot> m_Snapshots = new Dictionary<string, AudioMixerSnapshot>();

        internal AudioMixer() { }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public AudioMixerUpdateMode updateMode { get; set; }

        /// <summary>The last snapshot transitioned to.</summary>
        public AudioMixerSnapshot currentSnapshot { get; private set; }

        /// <summary>
        /// Accepts any name and always returns true; Unity returns false when the mixer exposes no
        /// parameter of that name.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            m_Floats[name] = value;
            return true;
        }

        /// <summary>The stored value; false (and 0) when none was set.</summary>
        public bool GetFloat(string name, out float value) => m_Floats.TryGetValue(name, out value);

        public bool ClearFloat(string name) => m_Floats.Remove(name);

        /// <summary>The groups matching the path (its last segment names the group); one is made when none exists.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            string key = subPath ?? string.Empty;
            int slash = key.LastIndexOf('/');
            string groupName = slash < 0 ? key : key.Substring(slash + 1);
            if (groupName.Length == 0) groupName = "Master";
            if (!m_Groups.TryGetValue(groupName, out AudioMixerGroup g))
            {
                g = new AudioMixerGroup(this) { name = groupName };
                m_Groups[groupName] = g;
            }
            return new[] { g };
        }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            if (name == null) return null;
            if (!m_Snapshots.TryGetValue(name, out AudioMixerSnapshot s))
            {
                s = new AudioMixerSnapshot(this) { name = name };
                m_Snapshots[name] = s;
            }
            return s;
        }

        /// <summary>
        /// No blending or timing: currentSnapshot at once becomes the snapshot with the largest
        /// weight, the first on ties and index 0 when weights is null, so weights 0.2, 0.7, 0.1
        /// pick index 1; Unity blends all of them by weight over timeToReach.
        /// </summary>
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            if (snapshots == null || snapshots.Length == 0) return;
            int best = 0;
            for (int i = 1; i < snapshots.Length && weights != null && i < weights.Length; i++)
                if (weights[i] > weights[best]) best = i;
            currentSnapshot = snapshots[best];
        }

        internal void SetCurrent(AudioMixerSnapshot s) => currentSnapshot = s;
    }

    /// <summary>Update mode of a mixer (stored only).</summary>
    public enum AudioMixerUpdateMode
    {
        Normal = 0,
        UnscaledTime = 1,
    }

    /// <summary>A group of a mixer.</summary>
    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup(AudioMixer mixer) { audioMixer = mixer; }

        public AudioMixer audioMixer { get; }
    }

    /// <summary>A snapshot of a mixer.</summary>
    public class AudioMixerSnapshot : Object
    {
        internal AudioMixerSnapshot(AudioMixer mixer) { audioMixer = mixer; }

        public AudioMixer audioMixer { get; }

        public void TransitionTo(float timeToReach) => audioMixer.SetCurrent(this);
    }
}

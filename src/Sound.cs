using System;
using UnityEngine;
using UnityEngine.Audio;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// One sound of an <see cref="Audio"/> channel: an audio source on a mixer group, with its volume
	/// in decibels (<see cref="Audio.MinVolume"/> to <see cref="Audio.MaxVolume"/>) faded by tweens.
	/// A sound that was started removes itself once its source stops (ended, stopped or faded out),
	/// unless it is paused; a sound only given a clip stays until it is deleted.
	/// </summary>
	public class Sound : MonoBehaviour
	{
		#region Fields
		private AudioSource m_Source;
		private float m_Volume = Audio.MaxVolume;
		private bool m_Started;
		private bool m_Paused;
		#endregion

		#region Properties
		public AudioClip Clip { get { return m_Source.clip; } }

		/// <summary>The volume in decibels.</summary>
		public float Volume { get { return m_Volume; } }
		#endregion

		#region Unity Methods
		private void Awake()
		{
			m_Source = gameObject.ForceComponent<AudioSource>();
			m_Source.playOnAwake = false;
		}

		private void Update()
		{
			if (m_Started && !m_Paused && !m_Source.isPlaying)
			{
				DestroySound();
			}
		}
		#endregion

		#region Methods
		/// <summary>Outputs to the group, or to the mixer's master group when there is none.</summary>
		public void AssignMixer(AudioMixer mixer, AudioMixerGroup group)
		{
			if (group == null && mixer != null)
			{
				group = mixer.FindMatchingGroups("Master")[0];
			}
			m_Source.outputAudioMixerGroup = group;
		}

		/// <summary>Holds the clip without playing it.</summary>
		public void AddClip(AudioClip clip)
		{
			m_Source.clip = clip;
		}

		public void Play(AudioClip clip, bool loop)
		{
			m_Source.clip = clip;
			m_Source.loop = loop;
			m_Source.Play();
			m_Started = true;
			m_Paused = false;
		}

		/// <summary>Rises from silence to full volume over the duration (at once when 0 or less).</summary>
		public void FadeIn(float duration)
		{
			ApplyVolume(duration > 0 ? Audio.MinVolume : Audio.MaxVolume);
			SetVolume(Audio.MaxVolume, duration, null);
		}

		/// <summary>Falls to silence over the duration, then removes the sound.</summary>
		public void FadeOut(float duration)
		{
			SetVolume(Audio.MinVolume, duration, DestroySound);
		}

		/// <summary>Moves the volume to the decibels over the duration in seconds, then calls back.</summary>
		public void SetVolume(float volume, float duration, Action callback)
		{
			this.StopAllTweens();
			if (duration <= 0)
			{
				ApplyVolume(volume);
				callback.AttemptInvoke();
				return;
			}
			ValueTween tween = this.Create<ValueTween>(duration, EaseType.Linear, callback);
			tween.Initialise(m_Volume, volume, ApplyVolume);
		}

		public void Stop()
		{
			this.StopAllTweens();
			m_Source.Stop();
			m_Paused = false;
		}

		public void PauseSound()
		{
			if (m_Started && !m_Paused)
			{
				m_Source.Pause();
				m_Paused = true;
			}
		}

		public void ResumeSound()
		{
			if (m_Paused)
			{
				m_Source.UnPause();
				m_Paused = false;
			}
		}

		public void DestroySound()
		{
			Stop();
			Destroy(gameObject);
		}

		/// <summary>Sets the decibels, and the source's linear volume from them (silent at the minimum).</summary>
		private void ApplyVolume(float volume)
		{
			m_Volume = volume;
			m_Source.volume = volume <= Audio.MinVolume ? 0f : Mathf.Pow(10f, volume / 20f);
		}
		#endregion
	}
}

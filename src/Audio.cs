/*
 * Provides central playback. Awake creates one child transform per Type, and every playing or
 * preloaded clip becomes a GameObject with a Sound component under its type's transform, named
 * after the clip. Lookups, pausing, fading and deletion all walk those children, matching either
 * the clip reference or the GameObject name. Per-type levels are exposed master mixer parameters
 * named after the type plus Volume, e.g. MusicVolume, which the mute toggles set to -80 or 0 dB.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

namespace LanbeTia.Unity.Mmaf
{
	public class Audio : PrefabSingleton<Audio>
	{
		#region Enums

		public enum Type
		{
			Music,
			SFX,
			Voice,
			Commentary,
			Ambiance
		}

	#endregion

		#region Const

		private const float FadeTime = 0.2f;
		public const float MaxVolume = 0f;
		/// <summary>
		/// Mixer attenuation in decibels, and a type counts as muted only when its level exactly
		/// equals MinVolume.
		/// </summary>
		public const float MinVolume = -80f;

		#endregion

		#region Inspector Variables

		[SerializeField]
		private AudioMixer m_MasterMixer;

		#endregion

		#region Private Vars

		private Transform m_Music;
		private Transform m_SFX;
		private Transform m_Voice;
		private Transform m_Ambiance;
		private Transform m_Commentary;

		#endregion

		#region Awake

		private void Awake()
		{
			m_Music = CreateAudioParent(Type.Music.ToString());
			m_SFX = CreateAudioParent(Type.SFX.ToString());
			m_Commentary = CreateAudioParent(Type.Commentary.ToString());
			m_Voice = CreateAudioParent(Type.Voice.ToString());
			m_Ambiance = CreateAudioParent(Type.Ambiance.ToString());

			gameObject.AddComponent<AudioListener>();
		}

		#endregion

		#region Option Menu

		/// <summary>
		/// Reads the exposed master parameter named after the type plus Volume, e.g.
		/// AmbianceVolume, in decibels.
		/// </summary>
		public float GetVolume(Type type)
		{
			float volume = 0f;
			m_MasterMixer.GetFloat(type.ToString() + "Volume", out volume);
			return volume;
		}

		private bool IsMuted(Type type)
		{
			return (GetVolume(type) == MinVolume);
		}

		private void SetMute(Type type, bool mute)
		{
			float volume = (mute) ? MinVolume : MaxVolume;
			SetMasterVolume(type.ToString() + "Volume", volume);
		}

		public bool IsMusicMuted()
		{
			return IsMuted(Type.Music);
		}

		public bool IsSfxMuted()
		{
			return IsMuted(Type.SFX);
		}

		public void ToggleMusic(bool state)
		{
			SetMute(Type.Music, state);
		}

		/// <summary>
		/// The sfx toggle covers commentary, ambiance and voice as well as SFX, and state true
		/// mutes all four.
		/// </summary>
		public void ToggleSfx(bool state)
		{
			SetMute(Type.Commentary, state);
			SetMute(Type.Ambiance, state);
			SetMute(Type.Voice, state);
			SetMute(Type.SFX, state);
		}

		#endregion

		#region Play Audio

		public void SFX(AudioClip clip, bool loop, AudioMixerGroup group)
		{
			Play(Type.SFX, clip, loop, 0, group);
		}

		public void Voice(AudioClip clip, AudioMixerGroup group, string clipName)
		{
			Play(Type.Voice, clip, false, 0, group, clipName);
		}

		/// <summary>
		/// Skips the clip while any commentary sound object exists, so commentary lines never
		/// overlap. CommentaryManager deletes the existing ones first when a line must interrupt.
		/// </summary>
		public void Commentary(AudioClip clip, AudioMixerGroup group)
		{
			if(!IsPlaying(Type.Commentary))
				Play(Type.Commentary, clip, false, 0, group);
		}

		public void Ambiance(AudioClip clip, bool loop, AudioMixerGroup group, float fade)
		{
			Play(Type.Ambiance, clip, loop, fade, group);
		}

		/// <summary>
		/// Only music is exclusive: a clip already present is ignored, and other music fades out
		/// over crossfade, or stops at once when crossfade is 0 or less. Other types just add a new
		/// sound object, so several can play together. The object takes clipName when one is given
		/// and the clip's own name otherwise, and later name lookups rely on it.
		/// </summary>
		private void Play(Type audioType, AudioClip clip, bool loop, float crossfade, AudioMixerGroup group, string clipName = "")
		{
			if(clip == null)
				return;

			if(audioType == Type.Music)
			{
				if(IsPlaying(audioType, clip))
					return;

				FadeAllSounds(audioType, crossfade);
			}

			Transform parent = GetAudioParent(audioType);

			if(clipName == string.Empty)
				clipName = clip.name;

			Sound sound = CreateAudioSound(parent, clipName, group);
			sound.Play(clip, loop);
			sound.FadeIn(crossfade);
		}

		#endregion

		#region Audio

		public void AddSound(Type type, AudioClip clip, AudioMixerGroup group)
		{
			Transform parent = GetAudioParent(type);
			// Lowercased so that name lookups do not depend on the asset's casing. The clip is
			// attached without being played.
			string clipName = clip.name.ToLower();

			Sound sound = CreateAudioSound(parent, clipName, group);
			sound.AddClip(clip);
		}

		public void FadeSound(Type audioType, AudioClip clip, float length)
		{
			Sound sound = GetSound(audioType, clip);
			if(sound != null)
				sound.FadeOut(length);
		}

		public void FadeAllSounds(Type audioType, float fadeLength)
		{
			if(fadeLength <= 0)
			{
				StopAllSounds(audioType);
				return;
			}

			Sound[] sounds = GetSounds(audioType);
			for(int i = 0; i < sounds.Length; i++)
				sounds[i].FadeOut(fadeLength);
		}

		public void StopAllSounds(Type audioType)
		{
			Sound[] sounds = GetSounds(audioType);
			for(int i = 0; i < sounds.Length; i++)
				sounds[i].Stop();
		}

		public void DeleteSound(Type type, AudioClip clip)
		{
			Sound sound = GetSound(type, clip);
			if(sound != null)
				sound.DestroySound();
		}

		public void DeleteSound(Type type, string clip)
		{
			Sound sound = GetAudioSound(type, clip);
			if(sound != null)
				sound.DestroySound();
		}

		/// <summary>
		/// Destroys every sound with that exact name, and the decrement after RemoveAt keeps the
		/// index on the next element.
		/// </summary>
		public void DeleteAllSounds(Type type, string clip)
		{
			List<Sound> sounds = GetSounds(type).ToList();

			for(int i = 0; i < sounds.Count; i++)
			{
				if(sounds[i].name == clip)
				{
					sounds[i].DestroySound();
					sounds.RemoveAt(i);
					i--;
				}
			}
		}

		public void DeleteAllSounds(Type type)
		{
			List<Sound> sounds = GetSounds(type).ToList();

			// The increment and decrement cancel, so each pass destroys and removes the entry at
			// index 0 until the copy is empty.
			for(int i = 0; i < sounds.Count; i++, i--)
			{
				sounds[i].DestroySound();
				sounds.RemoveAt(i);
			}
		}

		public void StartAllSounds(Type audioType)
		{
			Sound[] sounds = GetSounds(audioType);
			for(int i = 0; i < sounds.Length; i++)
				sounds[i].ResumeSound();
		}

		public void PauseAll(bool state)
		{
			TogglePause(Type.Ambiance, state);
			TogglePause(Type.Commentary, state);
			TogglePause(Type.Music, state);
			TogglePause(Type.SFX, state);
			TogglePause(Type.Voice, state);
		}

		/// <summary>
		/// state false pauses and state true resumes, matching the argument of PauseAll.
		/// </summary>
		public void TogglePause(Type audioType, bool state)
		{
			Sound[] sounds = GetSounds(audioType);
			for(int i = 0; i < sounds.Length; i++)
			{
				if(!state)
					sounds[i].PauseSound();
				else
					sounds[i].ResumeSound();
			}
		}

		public bool IsPlaying(Type audioType, AudioClip clip)
		{
			var sound = GetSound(audioType, clip);
			if(sound != null)
				return true;
			return false;
		}

		public bool IsPlaying(Type audioType, string clip)
		{
			var sound = GetAudioSound(audioType, clip);
			if(sound != null)
				return true;
			return false;
		}

		/// <summary>
		/// True while the type's transform has any child at all, whether or not that sound is
		/// audible.
		/// </summary>
		public bool IsPlaying(Type audioType)
		{
			Transform parent = GetAudioParent(audioType);
			if(parent.childCount == 0)
				return false;

			return true;
		}

		/// <summary>
		/// Matches by clip reference and returns the first match in hierarchy order.
		/// </summary>
		private Sound GetSound(Type audioType, AudioClip clip)
		{
			Transform parent = GetAudioParent(audioType);
			var sounds = parent.GetComponentsInChildren<Sound>();
			for(int i = 0; i < sounds.Length; i++)
			{
				if(sounds[i].Clip == clip)
					return sounds[i];
			}
			return null;
		}

		private Sound[] GetSounds(Type audioType)
		{
			Transform parent = GetAudioParent(audioType);
			return parent.GetComponentsInChildren<Sound>();
		}

		private Transform GetAudioParent(Type audioType)
		{
			switch(audioType)
			{
				case Type.Music:
					return m_Music;
				case Type.SFX:
					return m_SFX;
				case Type.Voice:
					return m_Voice;
				case Type.Ambiance:
					return m_Ambiance;
				case Type.Commentary:
					return m_Commentary;
				default:
					return null;
			}
		}

		private Transform CreateAudioParent(string name)
		{
			Transform parent = new GameObject(name).transform;
			parent.SetParent(transform);
			return parent;
		}

		/// <summary>
		/// Each sound gets its own GameObject under parent and is routed to group through the
		/// master mixer.
		/// </summary>
		private Sound CreateAudioSound(Transform parent, string name, AudioMixerGroup group)
		{
			GameObject soundGo = new GameObject(name);
			soundGo.transform.SetParent(parent);

			Sound newSound = soundGo.AddComponent<Sound>();
			newSound.AssignMixer(m_MasterMixer, group);
			return newSound;
		}

		/// <summary>
		/// Name lookups compare the GameObject name, which is the clipName given to Play or the
		/// lowercased name set by AddSound.
		/// </summary>
		public Sound GetAudioSound(Type type, string name)
		{
			Transform parent = GetAudioParent(type);
			return parent.FindComponent<Sound>(name);
		}

		public List<Sound> GetAudioSounds(Type type, string name)
		{
			Transform parent = GetAudioParent(type);
			return parent.FindComponents<Sound>(name);
		}

		public List<Sound> GetAllSounds(Type type)
		{
			Transform parent = GetAudioParent(type);
			return parent.FindComponents<Sound>();
		}

		#endregion

		public void SetMasterVolume(string channel, float volume)
		{
			m_MasterMixer.SetFloat(channel, volume);
		}

		public void AdjustVolume(Type type, AudioClip clip, float volume, float speed, Action callback = null)
		{
			Sound sound = GetSound(type, clip);
			if(sound != null)
			{
				sound.SetVolume(volume, speed, callback);
			}
		}

		/// <summary>
		/// Returns 0 when no sound uses the clip.
		/// </summary>
		public float GetVolume(Type type, AudioClip clip)
		{
			Sound sound = GetSound(type, clip);
			if(sound != null)
			{
				return sound.Volume;
			}
			return 0;
		}
	}
}

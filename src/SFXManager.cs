using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Plays the sound effects of buttons, the UI and the minigames on the <see cref="Audio"/> SFX
	/// channel. Clips are loaded from the "audio/sfx" bundle once and kept; the xp counter loops
	/// until stopped.
	/// </summary>
	public class SFXManager : PrefabSingleton<SFXManager>
	{
		#region Fields
		[SerializeField]
		private AudioMixer m_Mixer;
		private AudioMixerGroup m_Group;

		private Dictionary<string, AudioClip> m_Clips = new Dictionary<string, AudioClip>();

		/// <summary>Loops asked for and not stopped yet, so a loop stopped while loading never starts.</summary>
		private HashSet<string> m_Loops = new HashSet<string>();

		private const string GroupName = "Main";
		private const string CircleTimerClip = "minigame_circle_timer";
		#endregion

		#region Unity Methods
		private void Awake()
		{
			if (m_Mixer != null)
			{
				m_Group = m_Mixer.FindMatchingGroups(GroupName)[0];
			}
		}
		#endregion

		#region Buttons and UI
		public void PreloadClip(ButtonSfx sfx, Action callback)
		{
			LoadClip(GetClipName(sfx), (AudioClip clip) => callback.AttemptInvoke());
		}

		/// <summary>None plays nothing.</summary>
		public void PlayButtonSfx(ButtonSfx sfx)
		{
			if (sfx != ButtonSfx.None)
			{
				Play(GetClipName(sfx), false);
			}
		}

		/// <summary>None plays nothing; the xp counter loops until <see cref="StopXpCounter"/>.</summary>
		public void PlayUISfx(UISfx sfx)
		{
			if (sfx != UISfx.None)
			{
				Play(GetClipName(sfx), sfx == UISfx.Xp);
			}
		}

		public void StopXpCounter()
		{
			Stop(GetClipName(UISfx.Xp));
		}
		#endregion

		#region Minigames
		public void CorrectBig()
		{
			Play("minigame_correct_big", false);
		}

		public void IncorrectBig()
		{
			Play("minigame_incorrect_big", false);
		}

		public void PunchBag()
		{
			Play("minigame_punch_bag", false);
		}

		public void TapFill()
		{
			Play("minigame_tap_fill", false);
		}

		public void CircleTimer()
		{
			Play(CircleTimerClip, false);
		}

		public void StopCircleTimer()
		{
			Stop(CircleTimerClip);
		}
		#endregion

		#region Methods
		private static string GetClipName(ButtonSfx sfx)
		{
			return "button_" + sfx.ToString().ToLower();
		}

		private static string GetClipName(UISfx sfx)
		{
			return "ui_" + sfx.ToString().ToLower();
		}

		private void Play(string clipName, bool loop)
		{
			if (loop)
			{
				m_Loops.Add(clipName);
			}
			LoadClip(clipName, (AudioClip clip) =>
			{
				if (!loop || m_Loops.Contains(clipName))
				{
					Audio.Instance.SFX(clip, loop, m_Group);
				}
			});
		}

		/// <summary>Stops every copy of the clip playing, and a loop of it still loading.</summary>
		private void Stop(string clipName)
		{
			m_Loops.Remove(clipName);
			Audio.Instance.DeleteAllSounds(Audio.Type.SFX, clipName);
		}

		/// <summary>Hands over the kept clip at once, or loads and keeps it first (null when missing).</summary>
		private void LoadClip(string clipName, Action<AudioClip> callback)
		{
			AudioClip clip;
			if (m_Clips.TryGetValue(clipName, out clip))
			{
				callback(clip);
				return;
			}
			Assets.LoadAsset<AudioClip>(this, "audio/sfx", "audio/sfx/" + clipName + ".wav", (AudioClip loaded) =>
			{
				if (loaded != null)
				{
					m_Clips[clipName] = loaded;
				}
				callback(loaded);
			});
		}
		#endregion
	}
}

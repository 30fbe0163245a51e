using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Picks the music of each screen and plays it looping on the <see cref="Audio"/> music channel,
	/// cross-fading from the music before; a track already playing is left as it is.
	/// </summary>
	public class MusicMan : PrefabSingleton<MusicMan>
	{
		#region Fields
		[SerializeField]
		private AudioMixer m_Mixer;
		private AudioMixerGroup m_Group;

		private const string GroupName = "Main";
		private const float FadeTime = 1f;

		/// <summary>Screens that play the fight music; every other screen plays the menu music.</summary>
		private static readonly List<string> FightScreens = new List<string>()
		{
			typeof(CombatOverviewHud).Name,
			typeof(CombatHud).Name
		};
		#endregion

		#region Methods
		private void Awake()
		{
			if (m_Mixer != null)
			{
				m_Group = m_Mixer.FindMatchingGroups(GroupName)[0];
			}
		}

		/// <summary>Plays the music of the screen (the current hud's when null), then calls back.</summary>
		public void ToScreen(string screen = null, Action callback = null)
		{
			if (screen == null)
			{
				screen = MonoSingleton<SceneController>.Instance.Hud.GetType().Name;
			}
			PlayMusic(FightScreens.Contains(screen) ? "fight" : "menu", callback);
		}

		/// <summary>Plays the rewards music, then calls back.</summary>
		public void RewardsHud(Action callback)
		{
			PlayMusic("rewards", callback);
		}

		private void PlayMusic(string track, Action callback)
		{
			Assets.LoadAsset<AudioClip>(this, "audio/music", "audio/music/" + track + ".wav", (AudioClip clip) =>
			{
				if (clip != null && !Audio.Instance.IsPlaying(Audio.Type.Music, clip))
				{
					Audio.Instance.FadeAllSounds(Audio.Type.Music, FadeTime);
					Audio.Instance.AddSound(Audio.Type.Music, clip, m_Group);

					Sound sound = Audio.Instance.GetAudioSound(Audio.Type.Music, clip.name.ToLower());
					sound.Play(clip, true);
					sound.FadeIn(FadeTime);
				}
				callback.AttemptInvoke();
			});
		}
		#endregion
	}
}

/*
 * Plays ambient audio according to the screen shown. Awake builds a table from screen type names
 * to handlers, and ToScreen runs the matching handler. Handlers load looping gym or crowd clips
 * through Assets and the Audio singleton, then tween the exposed mixer parameters of the Ambiance
 * groups. A new loop replaces the old ones only after it has loaded, by deleting sound names
 * captured beforehand. One-shot cheers play on the second group, which fades up and then back down
 * on a timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace LanbeTia.Unity.Mmaf
{
	public class AmbianceManager : PrefabSingleton<AmbianceManager>
	{
		[SerializeField]
		private AudioMixer m_Mixer;
		/// <summary>
		/// Filled in Awake in GroupNames order, so index 0 is Primary and matches the channel index
		/// that SetChannelVolume and MuteChannel take.
		/// </summary>
		private List<AudioMixerGroup> m_Groups;
		private Dictionary<string, Action> m_AmbianceHandlers;

		/// <summary>
		/// Each entry names a mixer group to look up and also ends an exposed volume parameter
		/// name, e.g. Ambiance plus Primary gives AmbiancePrimary.
		/// </summary>
		private static List<string> GroupNames = new List<string>()
		{
			"Primary",
			"Secondary",
			"Tertiary"
		};

		#region const

		/// <summary>
		/// Mixer attenuation in decibels: -80 is treated as silent and 0 as full level.
		/// </summary>
		private const int Min = -80;
		private const int Max = 0;
		private const int MaxBase = 0;

		#endregion

		#region Awake

		private void Awake() 
		{
			// Handlers are built before the mixer check, so ToScreen can dispatch even when no
			// mixer is assigned.
			m_AmbianceHandlers = GetAmbianceHandlers();

			if(m_Mixer != null)
			{
				m_Groups = new List<AudioMixerGroup>();
				for(int i = 0; i < GroupNames.Count; i++)
				{
					AudioMixerGroup group = m_Mixer.FindMatchingGroups(GroupNames[i])[0];
					if(group != null)
					{
						m_Groups.Add(group);
					}
					else
					{
						Debug.LogError("Group was NULL in AmbianceMan");
					}
				}
			}
			else
			{
				Debug.LogError("Mixer was NULL in AmbianceMan");
			}
		}

		#endregion

		#region Audio

		/// <summary>
		/// When the ambiance master volume equals Min, no clip is loaded but the callback still
		/// runs, so callers continue their fade chains. Otherwise the callback runs only after the
		/// clip has loaded and started, and a missing clip logs an error without calling it.
		/// </summary>
		private void LoadAmbiance(string musicName, bool loop, AudioMixerGroup group, Action callback, float fadeDuration = 0)
		{
			if(Audio.Instance.GetVolume(Audio.Type.Ambiance) != Min)
			{
				Assets.LoadAsset<AudioClip>(this, "audio/ambiance", "audio/ambiance/" + musicName + ".wav", delegate (AudioClip clip)
				{
					if(clip != null)
					{
						Audio.Instance.Ambiance(clip, loop, group, fadeDuration);
						callback.AttemptInvoke();
					}
					else
					{
						Debug.LogError("Music was Null : audio/ambiance/" + musicName + ".wav");
					}

				}, true);
			}
			else
			{
				callback.AttemptInvoke();
			}
		}

		/// <summary>
		/// Takes a snapshot of the names of the current ambiance sounds, so they can be deleted
		/// later without touching sounds added after the snapshot.
		/// </summary>
		private List<string> GetCurrentAmbiance()
		{
			List<string> oldAmbiance = new List<string>();
			List<Sound> sounds = Audio.Instance.GetAllSounds(Audio.Type.Ambiance);
			sounds.ForEach(delegate (Sound s)
			{
				oldAmbiance.Add(s.name);
			});
			return oldAmbiance;
		}

		private void DestroyOldAmbiance(List<string> oldAmbiance)
		{
			oldAmbiance.ForEach(delegate (string oA)
			{
				Audio.Instance.DeleteSound(Audio.Type.Ambiance, oA);
			});
		}

		public void CleanUp()
		{
			Audio.Instance.DeleteAllSounds(Audio.Type.Ambiance);
		}

		public void StopAmbiance()
		{
			List<string> oldAmbiance = GetCurrentAmbiance();
			DestroyOldAmbiance(oldAmbiance);
		}

		/// <summary>
		/// Reads the channel's current parameter value and tweens it linearly to end over duration
		/// seconds, calling callback when the tween finishes. For example, index 1 with end -80
		/// moves AmbianceSecondary from its current dB value down to -80.
		/// </summary>
		private void SetChannelVolume(int index, float end, float duration, Action callback = null)
		{
			string name = Audio.Type.Ambiance + GroupNames[index];
			float start = 1000;
			if(start == end) return;

			m_Mixer.GetFloat(name, out start);

			ValueTween tween = this.Create<ValueTween>(duration, EaseType.Linear, callback);
			tween.Initialise(start, end, delegate(float value)
			{
				m_Mixer.SetFloat(name, value);
			});
		}

		private void MuteChannel(int index)
		{
			m_Mixer.SetFloat(Audio.Type.Ambiance + GroupNames[index], Min);
		}
		#endregion

		#region Ambiance

		public void LowerToNoVolume()
		{
			// Running tweens are stopped first, so an earlier fade cannot keep writing to these
			// parameters after the new fades begin.
			this.StopAllTweens();
			SetChannelVolume(0, Min, 0.5f);
			SetChannelVolume(1, Min, 0.5f);
			SetChannelVolume(2, Min, 0.5f);
		}

		#endregion

		#region PUBLIC FUNCTIONS

		public void ToScreen(string screen)
		{
			// When the scene's environment is a gym, the combat screen maps to the gym handler, so
			// combat there keeps the gym ambience instead of the crowd.
			if(screen == typeof(CombatHud).Name)
			{
				GymController gym = MonoSingleton<SceneController>.Instance.GetEnvironment<GymController>();
				if(gym != null)
				{
					screen = typeof(GymHud).Name;
				}
			}

			// A screen with no entry leaves the current ambiance unchanged.
			if(m_AmbianceHandlers.ContainsKey(screen))
			{
				m_AmbianceHandlers[screen].AttemptInvoke();
			}
		}

		#endregion

		#region Outline Handlers

		/// <summary>
		/// Loads the gym loop only when no sound of that name exists. Old names are captured first
		/// and deleted only once the new loop plays, then channel 0 fades to volume over one
		/// second.
		/// </summary>
		private void Gym(float volume)
		{
			string path = "gymambience";
			// The Sound result converts to bool through Unity's object check, which is true while
			// a live sound with that name exists.
			if(!Audio.Instance.GetAudioSound(Audio.Type.Ambiance, path))
			{
				List<string> oldAmbiance = GetCurrentAmbiance();
				LoadAmbiance(path, true, m_Groups[0], delegate 
				{
					DestroyOldAmbiance(oldAmbiance);
					SetChannelVolume(0, volume, 1, null);
				}, 0);
			}
			else
			{
				SetChannelVolume(0, volume, 1, null);
			}
		}

		private void InnerGym()
		{
			Gym(0);
		}

		private void OuterGym()
		{
			// Outside the gym the same loop fades to -20 dB instead of full level.
			Gym(-20);
		}

		/// <summary>
		/// Returns without calling callback while sparring or during the CreateFighter tutorial
		/// stage, so neither crowd nor cheers play then. Otherwise it makes sure crowd_loop exists
		/// on channel 0 before running callback.
		/// </summary>
		private void Arena(Action callback)
		{
			if(Singleton<TrainingInfo>.Instance.IsSparring || PrefabSingleton<TutorialManager>.Instance.GetStage() == TutorialStage.CreateFighter)
				return;

			Sound audio = Audio.Instance.GetAudioSound(Audio.Type.Ambiance, "crowd_loop");
			if(audio == null)
			{
				List<string> oldAmbiance = GetCurrentAmbiance();
				LoadAmbiance("crowd_loop", true, m_Groups[0], delegate 
				{
					DestroyOldAmbiance(oldAmbiance);
					callback.AttemptInvoke();
				}, 0);
			}
			else
			{
				callback.AttemptInvoke();
			}
		}

		public void FightIntro()
		{
			Arena(delegate
			{
				SetChannelVolume(0, 0, 1);
			});
		}

		public void AnnouncerIntro()
		{
			Arena(delegate 
			{
				SetChannelVolume(0, 0, 1, delegate 
				{
					LargeCheer(1);
				});
			});
		}

		public void RoundStart()
		{
			Arena(delegate 
			{
				SetChannelVolume(0, 0, 1, delegate 
				{
					LargeCheer(0);
				});
			});
		}

		public void RoundEnd()
		{
			Arena(delegate
			{
				SetChannelVolume(0, 0, 1, delegate 
				{
					LargeCheer(0);
				});
			});
		}

		public void Descision()
		{
			Arena(delegate 
			{
				SetChannelVolume(0, 0, 2, delegate 
				{
					LargeCheer(1);
				});
			});
		}

		public void Damage(int reduction)
		{
			Arena(delegate 
			{
				// Reduction of 6 or more gets a large cheer, 1 to 5 a medium one, and 0 or
				// negative nothing. The cheer stops all tweens, so the crowd's fade starts after it.
				if(reduction >= 6)
				{
					LargeCheer(0, true);
					SetChannelVolume(0, 0, 0.25f);
				}
				else if(reduction > 0 && reduction < 6)
				{
					MediumCheer(0, true);
					SetChannelVolume(0, 0, 0.25f);
				}
			});
		}

		/// <summary>
		/// Stopping coroutines and tweens cancels any pending fade-out and channel fade from an
		/// earlier cheer. Once the one-shot clip plays on the Secondary group, channel 1 fades to 0
		/// dB over 0.5 s, then after 4 s fades back to -80 over 4 s.
		/// </summary>
		private void Cheer(string path)
		{
			StopAllCoroutines();
			this.StopAllTweens();
			LoadAmbiance(path, false, m_Groups[1], delegate
			{
				SetChannelVolume(1, 0, 0.5f);
				this.WaitFor(4, delegate
				{
					SetChannelVolume(1, Min, 4);
				});
			}, 0);
		}

		private void SelectCheer(List<string> path, int state, bool rand)
		{
			// Existing sounds with any of the candidate names are deleted first, so repeated
			// cheers do not stack copies of a clip.
			path.ForEach(delegate(string p)
			{
				Audio.Instance.DeleteAllSounds(Audio.Type.Ambiance, p);
			});

			// state indexes the list, e.g. LargeCheer(1) picks hit_big02, and rand replaces that
			// choice with a random entry.
			string cheer = path[state];
			if(rand)
				cheer = path.GetRandom();

			Cheer(cheer);
		}

		public void MediumCheer(int state, bool rand = false)
		{	
			SelectCheer(new List<string>(){ "hit_medium01", "hit_medium02" }, state, rand);
		}

		public void LargeCheer(int state, bool rand = false)
		{	
			SelectCheer(new List<string>(){ "hit_big01", "hit_big02" }, state, rand);
		}

		#endregion

		/// <summary>
		/// Keys are the screen type names that ToScreen receives. Adding the same screen twice
		/// would throw, since Dictionary.Add rejects duplicate keys.
		/// </summary>
		private Dictionary<string, Action> GetAmbianceHandlers()
		{
			Dictionary<string, Action> ambianceHandlers = new Dictionary<string, Action>();
			//inside the gym
			//	- gym ambience + no volume in crowd or cheer
			ambianceHandlers.Add(typeof(GymHud).Name, InnerGym);
			ambianceHandlers.Add(typeof(TutorialGymHud).Name, InnerGym);

			//outside the gym
			//	- gym ambience (lowered) + no cheering
			ambianceHandlers.Add(typeof(CombatSelectHud).Name, OuterGym);
			ambianceHandlers.Add(typeof(DisciplineSelectHud).Name, OuterGym);
			ambianceHandlers.Add(typeof(SessionSelectHud).Name, OuterGym);
			ambianceHandlers.Add(typeof(SessionOverviewHud).Name, OuterGym);
			ambianceHandlers.Add(typeof(FighterProfileHud).Name, OuterGym);
			ambianceHandlers.Add(typeof(DeckHud).Name, OuterGym);
			ambianceHandlers.Add(typeof(ShopHud).Name, OuterGym);

			//in combat
			//	- no gym ambience + crowd ambience + cheered on events
			ambianceHandlers.Add(typeof(CombatOverviewHud).Name, FightIntro);
			ambianceHandlers.Add(typeof(CombatHud).Name, FightIntro);

			//in hud
			//	- no gym ambience + no crowd ambience + no cheering
			ambianceHandlers.Add(typeof(FighterManagementHud).Name, StopAmbiance);
			ambianceHandlers.Add(typeof(StoryHud).Name, StopAmbiance);

			return ambianceHandlers;
		}
	}
}

/*
 * Chooses and plays commentary lines. GetCommentary gathers the lines of a type whose conditions
 * pass for the given object, CheckInfo picks a commentator and an unused line they voice, and
 * GetClip loads that clip from the commentator's folder and hands it to Audio. A new request is
 * ignored while any commentary sound exists, except MatchEnd and MinigameStart, which clear the
 * current commentary first. Used line ids build up in m_Used until Clear resets them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace LanbeTia.Unity.Mmaf
{
	public class CommentaryManager : PrefabSingleton<CommentaryManager>
	{
		[SerializeField]
		private AudioMixer m_Mixer;
		private const string GroupName = "Main";

		#region Private Vars.

		private AudioMixerGroup m_Group;
		private Commentator m_CurrentCommentator;
		/// <summary>
		/// Ids of lines already played, which CheckInfo skips, so lines do not repeat until Clear
		/// runs.
		/// </summary>
		private List<string> m_Used;

		#endregion

		private void Awake() 
		{
			if(m_Mixer != null)
			{
				var group = m_Mixer.FindMatchingGroups(GroupName)[0];
				if(group != null)
				{
					m_Group = group;
				}
				else
				{
					Debug.LogError("Group was NULL in CommentaryMan");
				}
			}
			else
			{
				Debug.LogError("Mixer was NULL in CommentaryMan");
			}

			Clear();
			m_CurrentCommentator = Commentator.None;
		}

		public void CleanUp()
		{
			Audio.Instance.DeleteAllSounds(Audio.Type.Commentary);
		}

		/// <summary>
		/// Nothing is loaded when the commentary master is at -80 dB. Otherwise the path is built
		/// from the lowercased commentator name, e.g. audio/commentary/tj/ followed by path and
		/// .wav.
		/// </summary>
		private void GetClip(string path)
		{
			if(Audio.Instance.GetVolume(Audio.Type.Commentary) != Audio.MinVolume)
			{
				string commentator = m_CurrentCommentator.ToString().ToLower();
				string bundle = "audio/commentary/" + commentator + "/" + path;
				Assets.LoadAsset<AudioClip>(this, bundle, bundle + ".wav", delegate(AudioClip clip)
				{
					if(clip != null)
					{
						Play(clip);
					}
					else
					{
						Debug.LogError("FAILED : " + bundle + ".wav");
					}
				}, true);
			}
		}

		private void Play(AudioClip clip)
		{
			Audio.Instance.Commentary(clip, m_Group);
		}

		public void Clear()
		{
			m_Used = new List<string>();
		}

		/// <summary>
		/// In combat, a random commentator other than None is drawn again and again until it
		/// differs from the current one. Outside combat TJ is always used.
		/// </summary>
		private void ChooseCommentator(bool combat)
		{
			if(combat)
			{
				List<Commentator> commentators = Utilities.GetValues<Commentator>();
				commentators.Remove(Commentator.None);
				Commentator commentator = commentators.GetRandom();
				while(commentator == m_CurrentCommentator)
				{
					commentator = commentators.GetRandom();
				}
				m_CurrentCommentator = commentator;
			}
			else
			{
				m_CurrentCommentator = Commentator.TJ;
			}
		}

		private void CheckInfo(List<CommentaryInfo> choice, bool combat)
		{
			// make sure there was something in the array
			if(choice.Count > 0)
			{
				ChooseCommentator(combat);

				// clone the list and remove all numbers that dont already have the commentator
				List<CommentaryInfo> options = choice.Clone();
				for(int i = 0; i < options.Count; i++)
				{
					if(!options[i].Commentator.Contains(m_CurrentCommentator))
					{
						options.RemoveAt(i);
						i--;
					}
				}

				// if this is a screen 
				// and there is nothing in the array of commentators for everyone
				// then reset this commentator
				if(options.Count == 0)
				{
					// A second draw gives one more chance to find a commentator with lines here,
					// and if that also finds none, nothing plays.
					ChooseCommentator(combat);
					options = choice.Clone();
					for(int i = 0; i < options.Count; i++)
					{
						if(!options[i].Commentator.Contains(m_CurrentCommentator))
						{
							options.RemoveAt(i);
							i--;
						}
					}
				}

				// remove any numbers that are currently being used
				int usedInfoCount = m_Used.Count;
				for(int i = 0; i < usedInfoCount; i++)
				{
					string usedId = m_Used[i];
					CommentaryInfo used = options.FindById(usedId);
					if(used != null)
					{
						options.Remove(used);
					}
				}

				// if we have info options
				// get random 
				if(options.Count > 0)
				{
					var info = options.GetRandom();
					// The id is recorded before playback, so a line counts as used even if its
					// clip then fails to load.
					if(!m_Used.Contains(info.Id))
						m_Used.Add(info.Id);

					options.Remove(info);

					// These types interrupt: existing commentary is deleted so that
					// Audio.Commentary, which refuses while any commentary exists, accepts the new
					// clip.
					if(info.Type == CommType.MatchEnd || info.Type == CommType.MinigameStart)
						Audio.Instance.DeleteAllSounds(Audio.Type.Commentary);

					GetClip(info.FileName.ToLower());
				}
				else if(combat)
				{
					// Only reached when options is empty, so this inner branch never recurses.
					if(options.Count > 0)
					{
						CheckInfo(options, combat);
					}
				}

			}
		}

		public void GetCommentary(CommType type, object obj, bool combat = true)
		{
			// if we arent playing something
			if(Audio.Instance.GetAllSounds(Audio.Type.Commentary).Count == 0
				|| type == CommType.MatchEnd
				|| type == CommType.MinigameStart)
			{
				CheckInfo(GetCommentaryInfo(type, obj, combat), combat);
			}
			else
			{
				// ignore the new
			}
		}

		/// <summary>
		/// Keeps the lines for this type and combat flag whose CheckConditions accepts obj.
		/// </summary>
		private List<CommentaryInfo> GetCommentaryInfo(CommType type, object obj, bool combat)
		{
			List<CommentaryInfo> lines = Data.Instance.Audio.GetCommentaryByType(type, combat);
			List<CommentaryInfo> ready = new List<CommentaryInfo>();
			int count = lines.Count;

			for(int i = 0; i < count; i++)
			{
				if(lines[i].CheckConditions(obj))
				{
					ready.Add(lines[i]);
				}
			}

			return ready;
		}
	}
}

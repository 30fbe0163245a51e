using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Picks and plays a single commentator line at a time, avoiding lines already used until Clear
	/// resets the list.
	/// </summary>
	public class CommentaryManager : PrefabSingleton<CommentaryManager>
	{
		[SerializeField]
		private AudioMixer m_Mixer;
		private const string GroupName = "Main";

		#region Private Vars.

		private AudioMixerGroup m_Group;
		private Commentator m_CurrentCommentator;
		private List<string> m_Used;

		#endregion

		private void Awake() 
		{
			if(m_Mixer != null)
			{
				// Indexing [0] throws if no "Main" group exists, before the null check is reached.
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

		private void GetClip(string path)
		{
			// Nothing loads when commentary is at -80 dB, so muted lines are neither played nor
			// queued.
			if(Audio.Instance.GetVolume(Audio.Type.Commentary) != Audio.MinVolume)
			{
				string commentator = m_CurrentCommentator.ToString().ToLower();
				string bundle = "audio/commentary/" + commentator + "/" + path;
				Assets.LoadAsset<AudioClip>(this, bundle, bundle + ".wav", delegate(AudioClip arg)
				{
					if(arg != null)
					{
						Play(arg);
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

		private void ChooseCommentator(bool combat)
		{
			if(combat)
			{
				List<Commentator> temp = Utilities.GetValues<Commentator>();
				temp.Remove(Commentator.None);
				Commentator temp2 = temp.GetRandom();
				// Rerolls until a different commentator is drawn; with only one non-None value
				// this never ends.
				while(temp2 == m_CurrentCommentator)
				{
					temp2 = temp.GetRandom();
				}
				m_CurrentCommentator = temp2;
			}
			else
			{
				// Outside combat the commentator is always TJ.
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
				List<CommentaryInfo> temp = choice.Clone();
				for(int i = 0; i < temp.Count; i++)
				{
					if(!temp[i].Commentator.Contains(m_CurrentCommentator))
					{
						temp.RemoveAt(i);
						i--;
					}
				}

				// if this is a screen 
				// and there is nothing in the array of commentators for everyone
				// then reset this commentator
				if(temp.Count == 0)
				{
					// Second try with a new commentator; in combat it differs from the first, so
					// lines for another voice can be found.
					ChooseCommentator(combat);
					temp = choice.Clone();
					for(int i = 0; i < temp.Count; i++)
					{
						if(!temp[i].Commentator.Contains(m_CurrentCommentator))
						{
							temp.RemoveAt(i);
							i--;
						}
					}
				}

				// remove any numbers that are currently being used
				int usedInfoCount = m_Used.Count;
				for(int i = 0; i < usedInfoCount; i++)
				{
					string inf = m_Used[i];
					CommentaryInfo use = temp.FindById(inf);
					if(use != null)
					{
						temp.Remove(use);
					}
				}

				// if we have info options
				// get random 
				if(temp.Count > 0)
				{
					var m_Info = temp.GetRandom();
					if(!m_Used.Contains(m_Info.Id))
						m_Used.Add(m_Info.Id);

					temp.Remove(m_Info);

					// Match-end and minigame-start lines cut off whatever commentary is currently
					// playing.
					if(m_Info.Type == CommType.MatchEnd || m_Info.Type == CommType.MinigameStart)
						Audio.Instance.DeleteAllSounds(Audio.Type.Commentary);

					GetClip(m_Info.FileName.ToLower());
				}
				else if(combat)
				{
					// Only reached when temp is empty, so this inner branch never recurses.
					if(temp.Count > 0)
					{
						CheckInfo(temp, combat);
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

		private List<CommentaryInfo> GetCommentaryInfo(CommType type, object obj, bool combat)
		{
			List<CommentaryInfo> temp = Data.Instance.Audio.GetCommentaryByType(type, combat);
			List<CommentaryInfo> ready = new List<CommentaryInfo>();
			int tempCount = temp.Count;

			for(int i = 0; i < tempCount; i++)
			{
				// Keeps only lines whose conditions fit the given match state object.
				if(temp[i].CheckConditions(obj))
				{
					ready.Add(temp[i]);
				}
			}

			return ready;
		}
	}
}

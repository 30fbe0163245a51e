/*
 * Tracks the player's progress and completion for each achievement and persists it through the
 * UserSaveState base. AchievementState holds one achievement's id, progress and completion flag,
 * and the collection keeps one state per id. Initialise walks the achievement definitions in
 * Data.Instance, starting at those no other achievement links to, and adds missing states without
 * saving. Add, UpdateRequirements and Complete call Save after a change. On save, incomplete
 * states are written as objects and completed ones only as a list of ids.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
	public class AchievementState : ISerialisable, IDeserialisable, IGameData
	{
		public AchievementState()
		{
			Progress = 0;
			IsComplete = false;
		}

		public AchievementState(string id)
		{
			SetId( id );
		}

		public string Id { get; private set; }
		public double Progress { get; private set; }
		public bool IsComplete { get; private set; }
		
		public void SetId (string id)
		{
			Id = id;
		}
		
		/// <summary>
		/// Progress grows by value but is capped at max, with the sum done in float through
		/// Mathf.Min; for example Progress 3, value 4 and max 5 give 5. A completed state ignores
		/// further increases.
		/// </summary>
		public void Increase (double value, double max)
		{
			if ( !IsComplete )
			{
				Progress = Mathf.Min( (float)(value + Progress), (float)max );
			}
		}
		
		public void Complete ()
		{
			if ( !IsComplete )
			{
				IsComplete = true;
			}
		}
		
		/// <summary>
		/// Clears completion and sets progress directly, so a completed achievement can be tracked
		/// again.
		/// </summary>
		public void Reset (double progress)
		{
			IsComplete = false;
			Progress = progress;
		}
		
		/// <summary>
		/// Ids are stored without their "ach" prefix, and Deserialise adds it back. A completed
		/// state writes only "c" and drops its progress, so it reloads with Progress 0.
		/// </summary>
		public JsonObject Serialise ()
		{
			Dictionary<string, JsonObject> val = new Dictionary<string, JsonObject>();
			val.Add( "i", Id.RemovePrefix("ach").ToJson() );
			if ( IsComplete )
			{
				val.Add( "c", IsComplete.ToJson() );
			}
			else if ( Progress > 0 )
			{
				val.Add( "p", Progress.ToJson() );
			}
			return val.ToJson();
		}
		
		public void Deserialise (JsonObject json)
		{
			json.Try( "i", obj => Id = obj.String.AddPrefix("ach"), "id" );
			json.Try( "p", obj => Progress = obj.Double, "progress" );
			json.Try( "c", obj => IsComplete = obj.Boolean, "complete" );
		}
	}
	
	public class AchievementStateCollection : UserSaveState
	{
		private List<AchievementState> m_States;
		
		public AchievementStateCollection()
		{
			m_States = new List<AchievementState>();
		}
		
		/// <summary>
		/// The walk starts at achievements whose ids appear in no Linked list; if A links B and B
		/// links C, only A is a root.
		/// </summary>
		public void Initialise ()
		{
			List<string> linkedIds = new List<string>();
			var achieves = Data.Instance.Achievements.Achievements;
			achieves.ForEach( a => linkedIds.AddRange( a.Linked ) );
			linkedIds = linkedIds.Distinct().ToList();
			
			var current = achieves.FindAll( a => linkedIds.Contains(a.Id) == false );
			AddAndLoop( current, achieves );
		}
		
		/// <summary>
		/// Missing states are added without saving, and an existing completed state moves the walk
		/// on to its linked achievements. With A complete, B is added next, and C is added only
		/// after B completes.
		/// </summary>
		private void AddAndLoop (List<Achievement> current, List<Achievement> achieves)
		{
			current.ForEach(
				a =>
				{
					if ( !Exists(a.Id) )
					{
						Add( a, false );
					}
					else if ( CheckComplete(a) )
					{
						CheckLinked( achieves, a );
					}
				}
			);
		}
		
		private void CheckLinked (List<Achievement> achieves, Achievement current)
		{					
			var newCurrent = current.Linked.Extract( id => achieves.Find(a => a.Id == id) );
			AddAndLoop( newCurrent, achieves );
		}
		
		public AchievementState GetAchievement (string id)
		{
			return m_States.FindById( id );
		}
		
		public bool Exists (string id)
		{
			return GetAchievement(id) != null;
		}
		
		public bool CheckComplete (Achievement achieve)
		{
			return CheckComplete( achieve.Id );
		}
		
		/// <summary>
		/// Returns false both for an unknown id and for an incomplete one.
		/// </summary>
		public bool CheckComplete (string id)
		{
			bool exists = Exists( id );
			if ( exists )
			{
				AchievementState state = GetAchievement( id );
				return state.IsComplete;
			}
			return false;
		}
		
		public void Add (Achievement achieve, bool save = true)
		{
			Add( achieve.Id, save );
		}
		
		/// <summary>
		/// Returns false and changes nothing when the id already has a state.
		/// </summary>
		public bool Add (string id, bool save = true)
		{
			if ( !Exists(id) )
			{
				m_States.Add( new AchievementState(id) );
				if ( save )
				{
					Save();
				}
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Returns null without saving when no state has this id.
		/// </summary>
		public AchievementState UpdateRequirements (string id, double amount, double max)
		{
			AchievementState found = GetAchievement( id );
			if ( found != null )
			{
				found.Increase( amount, max );
				Save();
				return found;
			}
			return null;
		}
		
		public List<Achievement> GetActive ()
		{
			AchievementData data = Data.Instance.Achievements;
			// States whose ids have no definition map to null and are removed.
			var datas = m_States.Extract( s => data.GetAchievement(s.Id) );
			datas.RemoveAll( a => a == null );
			return datas;
		}
		
		public void Complete (string id)
		{
			AchievementState state = GetAchievement( id );
			if ( state != null )
			{
				state.Complete();
				Save();
			}
		}
		
		/// <summary>
		/// A stored state whose id matches a definition's GoogleId or AppleId is renamed to the
		/// definition's Id; only the first match is renamed.
		/// </summary>
		public override void OnDeserialised (UserProfile user)
		{
			var achieves = Data.Instance.Achievements.Achievements;
			for ( int i=0; i < achieves.Count; i++ )
			{
				var achieve = achieves[i];
				var states = m_States.FindByIds( achieve.GoogleId, achieve.AppleId );
				if ( states.Count > 0 )
				{
					states[0].SetId( achieve.Id );
				}
			}
		}
		
		public override JsonObject SerialiseState ()
		{
			Dictionary<string, JsonObject> val = new Dictionary<string, JsonObject>();
			if ( m_States.Count > 0 )
			{
				var completed = m_States.FindAll( s => s.IsComplete );
				var states = m_States.FindAll( s => completed.Contains(s) == false );
				var cmpIds = completed.Extract( s => s.Id ).RemovePrefix("ach");
				val.Add( "s", states.ToJson() );
				val.Add( "c", cmpIds.ToJson() );
			}
			return val.ToJson();
		}
		
		public override void DeserialiseState (JsonObject json)
		{
			// The list is reset so that a missing "s" key leaves it empty. Completed ids are
			// rebuilt as fresh states, marked complete, and appended after the incomplete ones.
			m_States = new List<AchievementState>();
			json.Try( "s", obj => m_States = obj.ToList<AchievementState>(), "states" );
			
			json.Try( "c", obj =>
			{
				var cmpIds = obj.ToListString().AddPrefix("ach");
				var completed = cmpIds.Extract( id => new AchievementState(id) );
				completed.ForEach( s => s.Complete() );
				completed.ForEach( s => m_States.Add(s) );
				
			});
		}
	}
}

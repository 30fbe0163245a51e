/*
 * Keeps a short history of the player's matches. MatchHistoryState is a snapshot of one Match,
 * holding its id, win type, time and a MatchHistoryUser for each side. MatchHistoryStateCollection
 * keeps up to ten snapshots, oldest first, and saves after each addition. Snapshots serialise to
 * short keys and are read back with required indexers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
	public class MatchHistoryState : ISerialisable, IDeserialisable, IGameData
	{
		private MatchHistoryUser m_Opponent;
		private MatchHistoryUser m_Player;
		private string m_MatchId;
		private WinType m_WinType;
		private DateTime m_Time;
		
		public MatchHistoryState()
		{}
		
		public MatchHistoryState (Match match, string matchId)
		{
			m_MatchId = matchId;
			// The player won if they are the result's winner, and the opponent gets the opposite
			// flag.
			bool won = match.Result.Winner == match.Player;
			m_Opponent = new MatchHistoryUser( match.Opponent.Profile, !won );
			m_Player = new MatchHistoryUser( match.Player.Profile, won );
			m_WinType = match.Result.WinMethod;
			m_Time = Game.Time;
		}
		
		public MatchHistoryUser Opponent { get { return m_Opponent; } }
		public MatchHistoryUser Player { get { return m_Player; } }
		public string Id { get { return m_MatchId; } }
		/// <summary>
		/// Id and MatchId both return the same match id.
		/// </summary>
		public string MatchId { get { return m_MatchId; } }
		public WinType WinType { get { return m_WinType; } }
		public DateTime Time { get { return m_Time; } }
		
		public JsonObject Serialise ()
		{
			Dictionary<string, JsonObject> val = new Dictionary<string, JsonObject>();
			val.Add( "id", m_MatchId.ToJson() );
			val.Add( "p", m_Player.Serialise() );
			val.Add( "o", m_Opponent.Serialise() );
			// The win type is stored by its enum name and parsed back from that name in
			// Deserialise.
			val.Add( "w", m_WinType.ToString().ToJson() );
			val.Add( "t", m_Time.ToJson() );
			return val.ToJson();
		}
		
		public void Deserialise (JsonObject json)
		{
			// These indexers expect every key that Serialise writes, unlike the Try calls used by
			// the collections.
			m_MatchId = json["id"].String;
			m_Player = json["p"].To<MatchHistoryUser>();
			m_Opponent = json["o"].To<MatchHistoryUser>();
			m_WinType = json["w"].String.ParseEnum<WinType>( false );
			m_Time = json["t"].ToDateTime();
		}
	}

	public class MatchHistoryStateCollection : UserSaveState
	{
		private const int MaxStates = 10;
		
		private List<MatchHistoryState> m_Matches;
		
		public MatchHistoryStateCollection()
		{
			m_Matches = new List<MatchHistoryState>();
		}
		
		public List<MatchHistoryState> Matches { get { return m_Matches.Clone(); } }
		
		public void AddMatch( Match match, string matchId )
		{
			var state = new MatchHistoryState( match, matchId );
			// When the list is full, the oldest entry at index 0 is dropped before appending; with
			// 10 stored, adding an 11th still leaves 10.
			if ( m_Matches.Count >= MaxStates )
			{
				m_Matches.RemoveAt( 0 );
			}
			m_Matches.Add( state );
			Save();
		}
		
		public override JsonObject SerialiseState ()
		{
			Dictionary<string, JsonObject> val = new Dictionary<string, JsonObject>();
			if ( m_Matches.Count > 0 )
			{
				val.Add( "s", m_Matches.ToJson() );
			}
			return val.ToJson();
		}
		
		public override void DeserialiseState (JsonObject json)
		{
			// An absent "s" key keeps the current list.
			json.Try( "s", obj => m_Matches = obj.ToList<MatchHistoryState>() );
		}
	}
	
	public class MatchHistoryUser : ISerialisable, IDeserialisable
	{
		public MatchHistoryUser()
		{}
		
		public MatchHistoryUser (FighterProfile profile, bool won)
		{
			// The user id and level come from the profile's State, the account name from
			// profile.User, and the nickname from the profile itself.
			UserId = profile.State.UserId;
			Username = profile.User.Name;
			Nickname = profile.Name;
			Level = profile.State.Level;
			Won = won;
		}
		
		public string UserId { get; private set; }
		public string Username { get; private set; }
		public string Nickname { get; private set; }
		public int Level { get; private set; }
		public bool Won { get; private set; }
		
		public JsonObject Serialise ()
		{
			Dictionary<string, JsonObject> val = new Dictionary<string, JsonObject>();
			val.Add( "id", UserId.ToJson() );
			val.Add( "u", Username.ToJson() );
			val.Add( "f", Nickname.ToJson() );
			val.Add( "l", Level.ToJson() );
			val.Add( "w", Won.ToJson() );
			return val.ToJson();
		}
		
		public void Deserialise (JsonObject json)
		{
			UserId = json["id"].String;
			Username = json["u"].String;
			Nickname = json["f"].String;
			Level = json["l"].Int;
			Won = json["w"].Boolean;
		}
	}
}

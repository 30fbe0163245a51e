/*
 * Records analytics keys so each is allowed only once: IsAllowed is true until Add stores the key,
 * and Add saves only for a new key. The keys are persisted as one list under "key", which is
 * omitted when empty and read back as an empty list when absent.
 */
using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
	public class AnalyticState : UserSaveState
	{
		private List<string> m_Keys;
		
		public AnalyticState()
		{
			m_Keys = new List<string>();
		}
		
		public bool IsAllowed (string key)
		{
			return m_Keys.Contains( key ) == false;
		}
		
		public void Add (string key)
		{
			if ( IsAllowed(key) )
			{
				m_Keys.Add( key );
				Save();
			}
		}
		
		public override JsonObject SerialiseState ()
		{
			Dictionary<string, JsonObject> val = new Dictionary<string, JsonObject>();
			if ( m_Keys.Count > 0 )
			{
				val.Add( "key", m_Keys.ToJson() );
			}
			return val.ToJson();
		}
		
		public override void DeserialiseState (JsonObject json)
		{
			m_Keys = new List<string>();
			json.Try( "key", obj => m_Keys = obj.ToListString() );
		}
	}
}

/*
 * Stores the ids of the rewards the player owns, each once, and saves when a new id is added.
 * After loading, OnDeserialised adds the rewards of sale packs that user.FirstTime records as
 * bought. It keeps only packs that have a reward with IsUserLevel set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
	public class InventoryState : UserSaveState
	{
		private List<string> m_Rewards;
		
		public InventoryState()
		{
			m_Rewards = new List<string>();
		}
		
		public void Add (string id)
		{
			if ( !m_Rewards.Contains(id) )
			{
				m_Rewards.Add( id );
				Save();
			}
		}
		
		public List<Reward> GetRewards ()
		{
			// Each stored id is resolved through Data.Instance.Rewards at call time.
			return m_Rewards.Extract( id => Data.Instance.Rewards.GetReward(id) );
		}
		
		public override void OnDeserialised (UserProfile user)
		{
			base.OnDeserialised( user );
			
			// Add rewards from purchases
			var data = Data.Instance.Stock.GetSalePacks( false );
			// Purchases are read from user.FirstTime, so that state needs to be loaded for its
			// packs to be found.
			var bought = data.FindAll( s => user.FirstTime.HasBoughtSalePack(s.Id) );
			bought.RemoveAll( p => p.Reward == null || !p.Reward.IsUserLevel );
			bought.ForEach( p => user.Inventory.Add(p.Reward.Id) );
		}
		
		public override JsonObject SerialiseState ()
		{
			Dictionary<string, JsonObject> val = new Dictionary<string, JsonObject>();
			if ( m_Rewards.Count > 0 )
			{
				val.Add( "r", m_Rewards.ToJson() );
			}
			return val.ToJson();
		}
		
		public override void DeserialiseState (JsonObject json)
		{
			m_Rewards = new List<string>();
			// The reset means a missing "r" key leaves no rewards.
			json.Try( "r", obj => m_Rewards = obj.ToListString() );
		}
	}
}

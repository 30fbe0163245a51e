/*
 * Keeps the player's one-time flags: unequip warnings per layer, finished first-time events, sale
 * packs bought and seen, screens already shown, and the session counts used to space review
 * prompts. The recording methods add an entry only if it is absent and call Save on a change.
 * Loading reads the current keys and then older ones, and OnDeserialised upgrades data below
 * CurrentVersion by turning old boolean keys into list entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
	public class FirstTimeState : UserSaveState
	{
		private List<EquipmentLayer> m_UnequipWarnings;
		private List<FirstTime> m_FirstTimeStates;
		private List<string> m_SalePacksBought;
		private List<string> m_SalePacksSeen;
		private List<string> m_ScreensSeen;
		private int m_SessionOfReview;
		
		public FirstTimeState()
		{
			m_UnequipWarnings = new List<EquipmentLayer>();
			m_FirstTimeStates = new List<FirstTime>();
			m_SalePacksBought = new List<string>();
			m_SalePacksSeen = new List<string>();
			m_ScreensSeen = new List<string>();
			PlaySessions = 0;
			// Starts far below any session count, so before a review is asked SessionsSinceReview
			// is huge: 5 - int.MinValue is worked out in long and capped at int.MaxValue.
			m_SessionOfReview = int.MinValue;
		}
		
		protected override int CurrentVersion { get { return 3; } }
		/// <summary>
		/// Example: PlaySessions 12 with the review recorded at session 10 gives 2.
		/// </summary>
		public int SessionsSinceReview { get { return (int)Math.Min(int.MaxValue, (long)PlaySessions - m_SessionOfReview); } }
		public int PlaySessions { get; set; }
		
		/// <summary>
		/// Returns true only the first time a layer is asked about. It does not call Save, so the
		/// entry is written with the next save.
		/// </summary>
		public bool WarnAboutUnequipping (EquipmentLayer layer)
		{
			bool warned = m_UnequipWarnings.Contains( layer );
			if ( !warned )
			{
				m_UnequipWarnings.Add( layer );
			}
			return !warned;
		}
		
		/// <summary>
		/// Determines if the player has bought the sale pack.
		/// </summary>
		/// <returns><c>true</c> if player has bought the sale pack; otherwise, <c>false</c>.</returns>
		/// <param name="id">Id of the sale.</param>
		public bool HasBoughtSalePack (string id)
		{
			return m_SalePacksBought.Contains( id );
		}
		
		public void BoughtSalePack (string id)
		{
			if ( !m_SalePacksBought.Contains(id) )
			{
				m_SalePacksBought.Add( id );
				Save();
			}
		}
		
		public void SeenSalePack (string id)
		{
			if ( !m_SalePacksSeen.Contains(id) )
			{
				m_SalePacksSeen.Add( id );
				Save();
			}
		}
		
		public bool Has (FirstTime state)
		{
			return m_FirstTimeStates.Contains( state );
		}

		public void Finish (FirstTime state)
		{
			if ( !m_FirstTimeStates.Contains(state) )
			{
				m_FirstTimeStates.Add( state );
				Save();
			}
		}
		
		/// <summary>
		/// Gets the screen state of a screen.
		/// </summary>
		/// <returns>The screen state.</returns>
		/// <param name="screen">Name of the screen type.</param>
		public bool GetScreenState (string screen)
		{
			// The first call for a screen records it, saves and returns false; later calls return
			// true.
			if ( !m_ScreensSeen.Contains(screen) )
			{
				m_ScreensSeen.Add( screen );
				Save();
				return false;
			}
			return true;
		}
		
		public void OnDayAdvanced ()
		{
			// Makes LeaguesSeen count as not finished again; saves even when it was absent.
			m_FirstTimeStates.Remove( FirstTime.LeaguesSeen );
			Save();
		}
		
		public override void OnDeserialised (UserProfile user)
		{
			if ( NeedsUpgrade )
			{
				// The version-3 block runs first so that the version-2 checks, such as
				// Has(ReviewAsked), see flags converted from old boolean keys. Data older than
				// version 2 goes through both blocks.
				if ( JsonVersion < 3 )
				{
					UpgradeScreenToList<FighterCreationHud>( "c", "create" );
					UpgradeScreenToList<CombatSelectHud>( "f", "fight" );
					UpgradeScreenToList<MessageDialog>( "m", "msg" );
					UpgradeScreenToList<ShopHud>( "shp", "shop" );
					
					UpgradeStateToList( FirstTime.ShareReward, "shr", "share" );
					UpgradeStateToList( FirstTime.FreeEnergy, "en", "energy" );
					UpgradeStateToList( FirstTime.IapBought, "iap" );
					UpgradeStateToList( FirstTime.ReviewAsked, "r", "review" );
					UpgradeStateToList( FirstTime.ReviewEnjoyed, "er", "enjoy" );
					UpgradeStateToList( FirstTime.MemphisShown, "mem" );
				}
				
				if ( JsonVersion < 2 )
				{
					if ( Has(FirstTime.ReviewAsked) )
					{
						m_FirstTimeStates.Add( FirstTime.ReviewEnjoyed );
					}
					if ( m_SalePacksBought.Count > 0 )
					{
						m_FirstTimeStates.Add( FirstTime.IapBought );
					}
					// Setting the review session to the current count makes SessionsSinceReview 0
					// for upgraded data.
					m_SessionOfReview = PlaySessions;
				}
			}
		}
		
		/// <summary>
		/// Reads a boolean from OriginalJson under key or the older names and, when it is true,
		/// records the screen by the name of type T.
		/// </summary>
		private void UpgradeScreenToList<T> (string key, params string[] oldKeys)
		{
			OriginalJson.Try( key, obj =>
			{
				if ( obj.Boolean )
				{
					m_ScreensSeen.Add( typeof(T).Name );
				}
			}, oldKeys );
		}
		
		private void UpgradeStateToList (FirstTime state, string key, params string[] oldKeys)
		{
			OriginalJson.Try( key, obj =>
			{
				if ( obj.Boolean )
				{
					m_FirstTimeStates.Add( state );
				}
			}, oldKeys );
		}
		
		public override JsonObject SerialiseState ()
		{
			// Both session counts are always written. Each list is written only when non-empty,
			// with enum lists stored as int values.
			var val = new Dictionary<string, JsonObject>()
			{
				{ "se", PlaySessions.ToJson() },
				{ "r-se", m_SessionOfReview.ToJson() }
			};
			
			if ( m_UnequipWarnings.Count > 0 )
			{
				val.Add( "u", m_UnequipWarnings.Extract( l => (int)l ).ToJson() );
			}
			if ( m_FirstTimeStates.Count > 0 )
			{
				val.Add( "f-st", m_FirstTimeStates.Extract( s => (int)s ).ToJson() );
			}
			if ( m_SalePacksBought.Count > 0 )
			{
				val.Add( "b-sp", m_SalePacksBought.ToJson() );
			}
			if ( m_SalePacksSeen.Count > 0 )
			{
				val.Add( "s-sp", m_SalePacksSeen.ToJson() );
			}
			if ( m_ScreensSeen.Count > 0 )
			{
				val.Add( "s-se", m_ScreensSeen.ToJson() );
			}
			return val.ToJson();
		}
		
		public override void DeserialiseState (JsonObject json)
		{
			// Each list is assigned only when its key is present, so an absent key leaves the list
			// as it was.
			json.Try( "u", obj => m_UnequipWarnings = obj.ToListEnum<EquipmentLayer>(), "unequip" );
			
			json.Try( "f-st", obj => m_FirstTimeStates = obj.ToListEnum<FirstTime>() );
			json.Try( "b-sp", obj => m_SalePacksBought = obj.ToListString() );
			json.Try( "s-sp", obj => m_SalePacksSeen = obj.ToListString() );
			json.Try( "s-se", obj => m_ScreensSeen = obj.ToListString() );
			
			json.Try( "se", obj => PlaySessions = obj.Int, "sessions" );
			json.Try( "r-se", obj => m_SessionOfReview = obj.Int, "rev-sesh" );
			
			// Old states
			json.Try( "b-st", obj => // Bought IAP
			{
				// These run after "b-sp" and "s-sp" are read, so the appended id is not
				// overwritten; each maps to the first sale pack from GetSalePacks(false).
				var sale = Data.Instance.Stock.GetSalePacks(false)[0];
				m_SalePacksBought.Add( sale.Id );
			} );
			
			json.Try( "s-st", obj => // Seen IAP
			{
				var sale = Data.Instance.Stock.GetSalePacks(false)[0];
				m_SalePacksSeen.Add( sale.Id );
			} );
		}
		
		private Dictionary<string, JsonObject> AddBool (Dictionary<string, JsonObject> dict, string key, bool obj)
		{
			// The key is added only for true, and the same dictionary is returned.
			if ( obj )
			{
				dict.Add( key, obj.ToJson() );
			}
			return dict;
		}
	}
}

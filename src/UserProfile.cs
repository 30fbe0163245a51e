/*
 * Holds one player's account-wide data: the fighter list and active fighter, both currencies, many
 * sub-state objects, and counters for days, videos, slots and the daily minigame, all written to
 * and read from one JSON dictionary. Mutators change a field and then call the private Save, which
 * writes to the cache only while this instance is GameState.User. Loading goes through Deserialise
 * for fields, ids and sub-states, then DeserialiseFighters to build the fighters and pick the
 * active one, then OnDeserialised to pass the profile to the sub-states and fighters. m_SaveStates
 * is the membership list UserSaveState and HybridSaveState check through ContainsState before they
 * cache their own saves.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
	public class UserProfile : ISerialisable, IDeserialisable, IGameData
	{
		// Core.
		private List<FighterProfile> m_Fighters;
		/// <summary>
		/// Ids written as "fighter"; Deserialise fills only this list and DeserialiseFighters fills
		/// only m_Fighters, so the two are set separately when loading.
		/// </summary>
		private List<string> m_FighterIds;
		private FighterProfile m_ActiveFighter;
		/// <summary>
		/// Id restored from "active"; it is read only when SetActiveFighter gets no argument, while
		/// saving writes m_ActiveFighter's id instead.
		/// </summary>
		private string m_ActiveFighterId;

		// Static.
		public bool IsAdsFree;
		private int m_DailyMinigameScore;
		private int m_DailyMinigameDay;
		private int m_VideosWatched;
		private int m_CurrentDay;
		/// <summary>
		/// Upper bound on how many fighters AddFighter accepts; starts at 1 and rises only through
		/// UnlockSlot or a loaded "slots" value.
		/// </summary>
		private int m_OwnedSlots;
		/// <summary>
		/// Holds the sub-state objects themselves, so it must be rebuilt whenever any of them is
		/// replaced.
		/// </summary>
		private List<SaveState> m_SaveStates;

		// Public properties.
		public VisibilityStatus Visiblity { get; private set; }
		public PlayerStatus Status { get; private set; }

		public string Name { get; private set; }
		public string Id { get; private set; }
		public string Email { get; set; }
		public int FighterIdCount { get { return m_FighterIds.Count; } }
		public List<FighterProfile> Fighters { get { return m_Fighters.Clone(); } }
		public FighterProfile ActiveFighter { get { return m_ActiveFighter; } }
		public AchievementStateCollection Achievements { get; private set; }
		public QuestStateCollection Quests { get; private set; }
		public SponsorState Sponsors { get; private set; }
		public InventoryState Inventory { get; private set; }
		public CurrencyState Hard { get; private set; }
		public CurrencyState Soft { get; private set; }
		public FirstTimeState FirstTime { get; private set; }
		public TutorialState Tutorial { get; private set; }
		public OnboardingState Onboarding { get; private set; }
		public NetworkState Network{get; private set;}
		public FriendState Friends { get; private set; }
		public LeaderboardState Leaderboard { get; private set; }
		public TournamentStateCollection Tournaments { get; private set; }
        public NotificationStateCollection Notifications { get; private set; }
        public TransactionStateCollection Transactions { get; private set; }
		public MessageStateCollection Messages { get; private set; }
		public AnalyticState Analytics { get; private set; }
		public MatchHistoryStateCollection History { get; private set; }
		public int DailyMinigameScore { get { return m_DailyMinigameScore; } }
		public int CurrentDay { get { return m_CurrentDay; } }
		public int OwnedSlots { get { return m_OwnedSlots; } }
		public bool IsVip { get; private set; }
		public bool Cheated { get; set; }
		public DateTime LastPlayed { get; private set; }
		public long Steps { get; private set; }
		public string FacebookId { get; set; }
		public string OneSignalId { get; set; }
		/// <summary>
		/// Always false; it is written as "bemobi" but Deserialise never reads it back.
		/// </summary>
		public bool IsBemobi { get{ return false; } }

		public BobblesType Bobbles { get; set; }

		// Constructor.
		public UserProfile()
		{
			// Core.
			Id = string.Empty;
			Name = string.Empty;
			m_Fighters = new List<FighterProfile>();
			m_FighterIds = new List<string>();
			m_ActiveFighterId = string.Empty;
			Inventory = new InventoryState();

			// Events.
			Hard = new CurrencyState(CurrencyType.Hard);
			Soft = new CurrencyState(CurrencyType.Soft);
			Hard.SpentCurrency += OnSpentCurrency;
			Soft.SpentCurrency += OnSpentCurrency;

			// Static.
			Achievements = new AchievementStateCollection();
			Quests = new QuestStateCollection();
			Sponsors = new SponsorState();
			FirstTime = new FirstTimeState();
            Tutorial = new TutorialState();
			Onboarding = new OnboardingState();
			Network = new NetworkState();
			Friends = new FriendState();
			Leaderboard = new LeaderboardState();
			Tournaments = new TournamentStateCollection();
			Notifications = new NotificationStateCollection();
			Transactions = new TransactionStateCollection();
			Messages = new MessageStateCollection();
			Analytics = new AnalyticState();
			History = new MatchHistoryStateCollection();
			Visiblity = VisibilityStatus.Online;
			Status = PlayerStatus.Offline;
			m_VideosWatched = 0;
			// -1 means no day seen yet, which lets SetDay record the first day without firing
			// day-advance callbacks.
			m_CurrentDay = -1;
			m_OwnedSlots = 1;
			Steps = 0;
			IsVip = false;
			
			// Runs after every sub-state exists, since the list captures these exact instances.
			BuildSaveStateList();

			Bobbles = BobblesType.None;
		}

		// Public methods.
		public bool ContainsState(SaveState state)
		{
			return m_SaveStates.Contains(state);
		}

		public void SetId(string id)
		{
			Id = id;
		}

		public void SetName(string name, bool save = true)
		{
			Name = name;

			if(save)
			{
				Save();
			}
		}

		public void Initialise(string id, string name)
		{
			SetName(name, false);
			SetId(id);
			Save();
		}

        public void VipComplete ()
        {
            IsVip = true;
            Save ();
        }

		/// <summary>
		/// Ignores a profile whose id is already present or when all owned slots are full, with no
		/// error; with one slot and one fighter a second profile is dropped. Otherwise the profile
		/// is initialised, gets each inventory reward and becomes active.
		/// </summary>
		public void AddFighter(FighterProfile profile)
		{
			// Retrieve fighter.
			var fighter = m_Fighters.FindById(profile.Id);

			// Should we update existing profile?
			if(fighter == null)
			{
				if(m_Fighters.Count < m_OwnedSlots)
				{
					// Add new profile.
					// Update profile.
					profile.Initialise(this);
					Inventory.GetRewards().ForEach(r => r.Award(this, profile));
					m_FighterIds.Add(profile.Id);
					m_Fighters.Add(profile);

					// Do we have an active fighter?
					SetActiveFighter(profile.Id);

					// Save.
					Save();
				}
			}
		}

		/// <summary>
		/// Same duplicate check as AddFighter but no slot limit, no initialisation, no rewards and
		/// no save, for fighters restored from stored data.
		/// </summary>
		public void AddLoadedFighter(FighterProfile profile)
		{
			// Retrieve fighter.
			var fighter = m_Fighters.FindById(profile.Id);

			// Should we update existing profile?
			if(fighter == null)
			{
				// Add new profile.
				// Update profile.
				m_FighterIds.Add(profile.Id);
				m_Fighters.Add(profile);
			}
		}

		/// <summary>
		/// Clears the active fighter if it is the one removed but picks no replacement and leaves
		/// m_ActiveFighterId as it was.
		/// </summary>
		public void RemoveFighter(string id)
		{
			// Are we removing active fighter?
			if(m_ActiveFighter != null && m_ActiveFighter.Id == id)
			{
				m_ActiveFighter = null;
			}

			// Remove fighter.
			m_Fighters.RemoveAll(f => f.Id == id);
			m_FighterIds.Remove(id);
			Save();
		}

        /// <summary>
        /// Unlike RemoveFighter this does not save.
        /// </summary>
        public void RemoveAllFighters()
        {
            m_FighterIds.Clear();
            m_Fighters.Clear();
            m_ActiveFighter = null;
        }

		/// <summary>
		/// A null id falls back to the stored "active" id; an id not in the list falls back to the
		/// first fighter, so stored "b" with fighters [a, c] makes a active. With no fighters it
		/// only logs and keeps the current active fighter. m_ActiveFighterId is not updated here.
		/// </summary>
		public void SetActiveFighter(string id = null)
		{
			id = id ?? m_ActiveFighterId;

			// Find fighter.
			var active = m_Fighters.FindById(id);

			// Failed, default to index 0.
			if(active == null && m_Fighters.Count > 0)
			{
				active = m_Fighters[0];
			}

			// Set active fighter.
			if(active != null)
			{
				m_ActiveFighter = active;

				// Add cooldowns for gym/sponsor etc.
                m_ActiveFighter.AddCooldownsToManager ();

				// Save state.
				Save();
			}
            else
            {
                Debug.Log ("Not found no param " + id);
            }
		}

		/// <summary>
		/// Clears only the stored id; the current m_ActiveFighter is untouched.
		/// </summary>
		public void ResetActiveId()
		{
			m_ActiveFighterId = string.Empty;
		}

		/// <summary>
		/// No-op when the status is unchanged; otherwise it pushes to the server, not the cache.
		/// </summary>
		public void SetStatus(PlayerStatus status, bool save = true)
		{
			if(status != Status)
			{
				Status = status;

				if(save)
				{
					GameState.SaveToServer();
				}
			}
		}

		public void SetVisibilityStatus(VisibilityStatus status, bool save = true)
		{
			if(status != Visiblity)
			{
				Visiblity = status;

				if(save)
				{
					GameState.SaveToServer();
				}
			}
		}

		/// <summary>
		/// Clamped to the data's MaxSlots: with MaxSlots 3 and 3 owned it stays 3, yet still saves.
		/// </summary>
		public void UnlockSlot()
		{
			m_OwnedSlots = Math.Min(Singleton<Data>.Instance.Fighter.MaxSlots, m_OwnedSlots + 1);
			Save();
		}
		/// <summary>
		/// Returns the lowest index from 0 to 20 that no fighter's state uses; fighters at 0 and 2
		/// give 1.
		/// </summary>
		public int GetNextIndex()
		{
			List<int> indices = new List<int>{
				0,1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16,17,18,19,20
			};

			for(int i =0;i<m_Fighters.Count;i++)
			{

				if(indices.Contains(m_Fighters[i].State.Index))
				{
					indices.Remove(m_Fighters[i].State.Index);
				}
							
			}


			if(indices.Count == 0)
			{
				Debug.LogError("Something wrong with next fighter index\n");
			}
				
			return indices[0];

		}

		/// <summary>
		/// The counter is reset to zero in OnDayAdvanced, making this a per-day limit.
		/// </summary>
		public bool CanWatchVideoAds()
		{
			// Check if user exceeded limit.
			return m_VideosWatched < Config.LimEng;
		}

		public void IncreaseVideosWatched()
		{
			// Increase count.
			m_VideosWatched++;

			// Save.
			Save();
		}

		/// <summary>
		/// Wraps back to 100 instead of overflowing; it does not save itself, as SaveState.Save
		/// calls it just before caching.
		/// </summary>
		public void UpdateStep()
		{
			// Increase steps.
			if(Steps + 1 >= long.MaxValue)
			{
				Steps = 100;
			}
			else
			{
				Steps++;
			}
		}

		/// <summary>
		/// Sets the day directly with no callbacks and no save.
		/// </summary>
		public void ForceDay(int day)
		{
			m_CurrentDay = day;
		}

		/// <summary>
		/// Acts only once the tutorial is complete and for a strictly later day. From day 5 to 7 it
		/// runs OnDayAdvanced(7, seconds) before storing 7; from -1 it just stores the day. It then
		/// writes to both cache and server.
		/// </summary>
		public void SetDay(int day, int seconds)
		{
			// Check if advanced and if new day.
            if (PrefabSingleton<TutorialManager> .Instance.IsComplete() && day > m_CurrentDay)
            {
                if (m_CurrentDay != -1) 
                {
                    OnDayAdvanced(day, seconds);
                }

				// Update.
				m_CurrentDay = day;

				// Save.
				Save();
				GameState.SaveToServer();
			}
		}

		/// <summary>
		/// Runs before m_CurrentDay is updated, so CurrentDay passed to Sponsors is still the
		/// previous day.
		/// </summary>
		void OnDayAdvanced(int newDay, int seconds)
		{
			// Check if new day.
			if(newDay > m_DailyMinigameDay)
			{
				m_DailyMinigameScore = 0;
			}
			
			// Trigger callbacks.
			Sponsors.OnDayAdvanced(newDay, CurrentDay, seconds);
			Quests.OnDayAdvanced(newDay, seconds);
			FirstTime.OnDayAdvanced();
			m_VideosWatched = 0;
		}

		public void OnNewPlaySession()
		{
			// Increase count and notify listeners.
			FirstTime.PlaySessions++;
			Quests.IncreaseUnclaimedDays();
		}

		/// <summary>
		/// Subscribed to both currencies in the constructor, so each spend is logged with the
		/// active fighter's index and the current day.
		/// </summary>
		void OnSpentCurrency(CurrencyType type, int value)
		{
			// Record transaction; with no active fighter the index is -1.
			Transactions.Add(type, value, m_ActiveFighter != null ? m_ActiveFighter.State.Index : -1, m_CurrentDay);
		}

		/// <summary>
		/// The score resets only when the day moves forward; an equal or earlier day keeps it.
		/// </summary>
		public void SetDailyMinigameDay(int value)
		{
			// Check if new day.
			if(value > m_DailyMinigameDay)
			{
				m_DailyMinigameScore = 0;
			}

			// Update.
			m_DailyMinigameDay = value;

			// Save.
			Save();
		}

		/// <summary>
		/// Keeps the best score; an equal score still saves.
		/// </summary>
		public void SetDailyMinigamePoints(int value)
		{
			// Update if higher.
			if(value >= m_DailyMinigameScore)
			{
				m_DailyMinigameScore = value;

				// Save.
				Save();
			}
		}

		/// <summary>
		/// A profile that is loaded but not the current GameState.User is never cached.
		/// </summary>
		void Save()
		{
			// Since this class is in the game state, ensure it is being stored there.
			if(GameState.User == this)
			{
				GameState.SaveToCache(false);
			}
		}

		/// <summary>Method to be called after this state has been deserialised from json.</summary>
		public void OnDeserialised()
		{
			// Propagate event.
			Tutorial.OnDeserialised(this);
            FirstTime.OnDeserialised(this);
			Sponsors.OnDeserialised(this);
			// Messages and both currencies get a null fighter because these are account-level
			// instances.
			Messages.OnDeserialised(this, null);
			Achievements.OnDeserialised(this);
			Quests.OnDeserialised(this);
			Hard.OnDeserialised(this, null);
			Soft.OnDeserialised(this, null);
			Inventory.OnDeserialised(this);
			Tournaments.OnDeserialised(this);
			Leaderboard.OnDeserialised(this);
			// Fighters are notified last, after every account sub-state.
			m_Fighters.ForEach(f => f.OnDeserialised(this));
		}

		/// <summary>
		/// Day, steps and last-played time are written as strings; Deserialise relies on "step"
		/// being a string to parse it back.
		/// </summary>
		public JsonObject Serialise()
		{
			// Serialise.
			var client = new Dictionary<string, JsonObject>
			{
				{ "version", Game.Version.ToJson() },
				{ "model", SystemInfo.deviceModel.ToJson() },
			};

			// Serialise.
			var json = new Dictionary<string, JsonObject>
			{
				{ "id", Id.ToJson() },
				{ "username", Name.ToJson() },
				{ "fighter", m_FighterIds.ToJson() },
				{ "visible", Visiblity.ToString().ToJson() },
				{ "status", Status.ToString().ToJson() },
				{ "email", Email.ToJson() },
				{ "challenge", Achievements.ToJson() },
				{ "qu", Quests.ToJson() },
				{ "sp", Sponsors.ToJson() },
				{ "inventory", Inventory.ToJson() },
				{ "hard", Hard.ToJson() },
				{ "soft", Soft.ToJson() },
				{ "first", FirstTime.ToJson() },
				{ "tutorial", Tutorial.ToJson() },
				{ "onboarding", Onboarding.ToJson() },
				{ "network", Network.ToJson() },
				{ "fr", Friends.ToJson() },
				{ "ldb", Leaderboard.ToJson() },
				{ "tmt", Tournaments.ToJson() },
                { "notifications", Notifications.ToJson () },
				{ "money", Transactions.ToJson() },
				{ "messages", Messages.ToJson() },
				{ "analytic", Analytics.ToJson() },
				{ "hi", History.ToJson() },
				// Static.
				{ "videos", m_VideosWatched.ToJson() },
				{ "slots", m_OwnedSlots.ToJson() },
				{ "day", m_CurrentDay.ToString().ToJson() },
				{ "vip", IsVip.ToJson() },
				{ "client", client.ToJson() },
				{ "fb", FacebookId.ToJson() },
				{ "os", OneSignalId.ToJson() },
				{ "step", Steps.ToString().ToJson() },
				{ "lp", Game.Time.ToString().ToJson() },
				{ "dmd", m_DailyMinigameDay.ToJson() },
				{ "dms", m_DailyMinigameScore.ToJson() },
				{ "bemobi", IsBemobi.ToJson() },
				{ "adsfree", IsAdsFree.ToJson() },
			};

			// Only serialise if a value is set.
			if(Bobbles != BobblesType.None)
			{
				// Stored as the enum's integer and left out for None, so loading a file without
				// "ib" keeps the constructor's None.
				json.Add("ib", ((int)Bobbles).ToJson());
			}

			// Check if active exists.
			if(m_ActiveFighter != null)
			{
				// Left out when there is no active fighter, so a later load keeps an empty stored
				// active id.
				json.Add("active", m_ActiveFighter.Id.ToJson());
			}

			return json.ToJson();
		}

		/// <summary>
		/// A null json leaves every constructor default and the constructor's save-state list.
		/// Missing keys keep current values. Hard and Soft are filled in place, which keeps the
		/// spend handlers from the constructor attached; the other sub-states are replaced.
		/// </summary>
		public void Deserialise(JsonObject json)
		{
			// Check if the json object is valid.
			if(json != null)
			{
				json.Try("id", obj => Id = obj.String);
				json.Try("username", obj => Name = obj.String);
                json.Try("fighter", obj => m_FighterIds = obj.ToListString());
                json.Try("active", obj => m_ActiveFighterId = obj.String);
				json.Try("visible", obj => Visiblity = obj.String.ParseEnum<VisibilityStatus>(false));
				json.Try("status", obj => 
				{
					// An unrecognised status string is skipped and the previous status kept.
					if(Utilities.IsEnum<PlayerStatus>(obj.String))
					{
						Status = obj.String.ParseEnum<PlayerStatus>(false);
					}
				});
				json.Try("email", obj => Email = obj.String);
				json.Try("challenge", obj => Achievements = obj.To<AchievementStateCollection>());
				json.Try("qu", obj => Quests = obj.To<QuestStateCollection>());
				json.Try("sp", obj => Sponsors = obj.To<SponsorState>());
				json.Try("inventory", obj => Inventory = obj.To<InventoryState>());
				json.Try("hard", obj => Hard.Deserialise(obj), "currency");
				json.Try("soft", obj => Soft.Deserialise(obj));
				json.Try("first", obj => FirstTime = obj.To<FirstTimeState>());
				json.Try("tutorial", obj => Tutorial = obj.To<TutorialState>());
				json.Try("onboarding", obj => Onboarding = obj.To<OnboardingState>());
				json.Try("network", obj => Network = obj.To<NetworkState>());
				json.Try("fr", obj => Friends = obj.To<FriendState>(), "friends");
				json.Try("ldb", obj => Leaderboard = obj.To<LeaderboardState>());
				json.Try("tmt", obj => Tournaments = obj.To<TournamentStateCollection>());
                json.Try ("notifications", obj => Notifications = obj.To<NotificationStateCollection>());
				json.Try("money", obj => Transactions = obj.To<TransactionStateCollection>());
				json.Try("messages", obj => Messages = obj.To<MessageStateCollection>());
				json.Try("analytic", obj => Analytics = obj.To<AnalyticState>());
				json.Try("hi", obj => History = obj.To<MatchHistoryStateCollection>());
				// Static.
				json.Try("videos", obj => m_VideosWatched = obj.Int);
				json.Try("slots", obj => m_OwnedSlots = obj.Int);
				// A day that does not parse becomes -1, treated as no day seen.
				json.Try("day", obj => m_CurrentDay = obj.ParseInt(-1));
				json.Try("vip", obj => IsVip = obj.Boolean);
				json.Try("fb", obj => FacebookId = obj.String);
				json.Try("os", obj => OneSignalId = obj.String);
				// Only a string is parsed; any other JSON kind sets steps to 100.
				json.Try("step", obj =>
				{
					// Check if cheat flag has been set.
					if(obj.Kind == JObjectKind.String)
					{
						// Long can work.
						Steps = long.Parse(obj.String);
					}
					else
					{
						Steps = 100L;
					}
				});
				json.Try("lp", obj => LastPlayed = obj.ToDateTime());
				json.Try("dmd", obj => m_DailyMinigameDay = obj.Int);
				json.Try("dms", obj => m_DailyMinigameScore = obj.Int);
				json.Try("ib", obj => Bobbles = obj.ToEnum<BobblesType>());
				json.Try("adsfree", obj => IsAdsFree = obj.Boolean);

				// Rebuilt because the sub-states above may now be new instances, which
				// ContainsState must recognise.
				BuildSaveStateList();
			}
		}

		/// <summary>Handles deserialisation of user fighters.</summary>
		/// <param name="json">Json data.</param>
		public void DeserialiseFighters(JsonObject json)
		{
			// Create new array.
			m_Fighters = new List<FighterProfile>();

			// Validate.
			if(json != null)
			{
				// Run through each fighter.
				for(var i = 0; i < json.Count; i++)
				{
					// Extract key.
					var key = json[i].Object.Keys.ToList()[0];

					// Extract fighter.
					m_Fighters.Add(json[i][key].To<FighterProfile>());
				}
			}

			// Notify all fighters have been deserialised.
			m_Fighters.ForEach(f => f.Initialise(this));
			// Each element of the fighters json is an object whose first key holds the fighter;
			// after each is initialised, the parameterless call picks the active fighter from the
			// id restored by Deserialise, falling back to the first one.
			SetActiveFighter();
		}

		/// <summary>
		/// Every sub-state a SaveState subclass can be must be listed, or its own Save calls never
		/// reach the cache.
		/// </summary>
		private void BuildSaveStateList()
		{
			m_SaveStates = new List<SaveState>
			{
				Achievements,
				Quests,
				Sponsors,
				Inventory,
				Hard,
				Soft,
				History,
				FirstTime,
                Tutorial,
				Onboarding,
				Network,
				Friends,
				Leaderboard,
				Tournaments,
                Notifications,
				Transactions,
				Messages,
				Analytics
			};
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
	/// <summary>
	/// Class representing the onboarding state for an area.
	/// </summary>
	public class OnboardingAreaState : ISerialisable, IDeserialisable
	{
		//============================================================================
		//	FIELDS
		//============================================================================

		/// <summary>
		/// The maximum count for each onboarding area.
		/// </summary>
		public static readonly Dictionary<TutorialArea, int> MaxCounts = new Dictionary<TutorialArea, int>
		{
			{ TutorialArea.QuickFight,    2 },
			{ TutorialArea.SessionSelect, 2 },
			{ TutorialArea.TournamentFight, 3 },
		};

		//============================================================================
		//	PRIVATE FIELDS
		//============================================================================

		/// <summary>
		/// All onboarding ids removed.
		/// </summary>
		private List<string> m_RemovedEventIds;

		/// <summary>
		/// The number of times entered.
		/// </summary>
		private int m_Count;

		//============================================================================
		//	PROPERTIES
		//============================================================================

		/// <summary>
		/// The current area.
		/// </summary>
		public TutorialArea Area { get; private set; }

		/// <summary>
		/// Whether the onboarding is complete.
		/// </summary>
		public bool IsComplete { get; private set; }

		//============================================================================
		//	CONSTRUCTORS
		//============================================================================

		/// <summary>
		/// Initializes a new instance of the <see cref="OnboardingAreaState" /> class.
		/// </summary>
		public OnboardingAreaState()
		{
			// An empty list means no onboarding event in this area has been shown yet.
			m_RemovedEventIds = new List<string>();
			IsComplete         = false;
			m_Count            = 0;
		}

		//============================================================================
		//	PUBLIC METHODS
		//============================================================================

		/// <summary>
		/// Initializes the specified area.
		/// </summary>
		/// <param name="area">The area.</param>
		public void Initialise(TutorialArea area)
		{
			Area = area;
		}

        /// <summary>
        /// Adds the argument to exclude from counting again.
        /// </summary>
        /// <param name="id">The event string.</param>
        public void AddId(string id)
        {
			// No duplicate check is made here, unlike RemoveAllIds, so the same id can be stored
			// twice and raise GetRemovedCount.
			m_RemovedEventIds.Add(id);
        }

		/// <summary>
		/// Increases the count given a reset onboarding.
		/// </summary>
		public void IncreaseCount()
		{
			// Add to count.
			m_Count++;

			// MaxCounts has entries only for QuickFight, SessionSelect and TournamentFight; any
			// other area throws a KeyNotFoundException here.
			if (m_Count >= MaxCounts[Area])
			{
				// Enable completion.
				IsComplete = true;
			}
		}

		/// <summary>
		/// Gets the removed count.
		/// </summary>
		/// <returns></returns>
		public int GetRemovedCount()
		{
			return m_RemovedEventIds.Count;
		}

		/// <summary>
		/// Resets the count and enables to user to re-engage. (re-run)
		/// </summary>
		public void ResetCount()
		{
			m_Count    = 0;
			IsComplete = false;
		}

		/// <summary>
		/// Gets all event Ids for removal.
		/// </summary>
		/// <returns></returns>
		public List<string> GetRemovedEventIds()
		{
			// Returns the live list rather than a copy, so callers who change it change this
			// state.
			return m_RemovedEventIds;
		}

		/// <summary>
		/// Removes all event Ids in the supplied list.
		/// </summary>
		/// <param name="ids">The ids.</param>
		public void RemoveAllIds(List<string> ids)
		{
			// Adds each id only if it is absent, so calling this again with the same list leaves
			// the count unchanged.
			for (int i = 0; i < ids.Count; i++)
			{
				if (!m_RemovedEventIds.Contains(ids[i]))
				{
					m_RemovedEventIds.Add(ids[i]);
				}
			}
		}

        /// <summary>
        /// Serialises the state into a json object.
        /// </summary>
        /// <returns></returns>
        public JsonObject Serialise()
		{
			// Ids are stored with the "oe" prefix stripped and Deserialise adds it back, so both
			// sides must use the same prefix.
			var json = new Dictionary<string, JsonObject>()
			{
				{ "r", m_RemovedEventIds.RemovePrefix("oe").ToJson() },
				{ "c", m_Count.ToJson()                          },
				{ "a", ((int)Area).ToJson()                      },
			};

			return json.ToJson();
		}

        /// <summary>
        /// Deserialises the state from a json object.
        /// </summary>
        /// <returns></returns>
        public void Deserialise(JsonObject json)
		{
            // Each key is read on its own, so a missing key leaves that field at its constructor
            // default.
            json.Try("r", obj =>
			{
				m_RemovedEventIds = obj.ToListString().AddPrefix("oe");
			},
			"removed");

			json.Try("c", obj =>
			{
				m_Count = obj.Int;
			},
			"count");

			json.Try("a", obj =>
			{
				Area = obj.ToEnum<TutorialArea>();
			},
			"area");
		}
	}

    /// <summary>
    /// Class containing state for the onboarding steps.
    /// </summary>
    public class OnboardingState : UserSaveState
    {
        //============================================================================
        //	PROPERTIES
        //============================================================================

        /// <summary>
        /// Whether the nickname has been triggered as shown.
        /// </summary>
        public bool ShownNickname { get; private set; }

        /// <summary>
        /// Whether the weakness has been triggered as shown.
        /// </summary>
        public bool ShownWeakness { get; private set; }

        //============================================================================
        //	CONSTRUCTORS
        //============================================================================

        /// <summary>
        /// Initializes a new instance of the <see cref="OnboardingState"/> class.
        /// </summary>
        public OnboardingState()
        {
            ShownNickname = false;
            ShownWeakness = false;
        }

        //============================================================================
        //	PUBLIC FUNCTIONS
        //============================================================================

        /// <summary>
        /// Completes the nickname.
        /// </summary>
        public void CompleteNickname()
        {
            ShownNickname = true;
            Save();
        }

        /// <summary>
        /// Completes the weakness.
        /// </summary>
        public void CompleteWeakness()
        {
            ShownWeakness = true;
            Save();
        }

        /// <summary>
        /// Serialises the state.
        /// </summary>
        /// <returns>The json string.</returns>
        public override JsonObject SerialiseState()
        {
            var json = new Dictionary<string, JsonObject>()
            {
                { "n", ShownNickname.ToJson() },
                { "w", ShownWeakness.ToJson() },
            };

            return json.ToJson();
        }

        /// <summary>
        /// Deserialises the state.
        /// </summary>
        /// <param name="json">The json.</param>
        public override void DeserialiseState(JsonObject json)
        {
            // A missing key leaves the flag false, so the prompt counts as not yet shown.
            json.Try("n", obj =>
            {
                ShownNickname = obj.Boolean;
            });

            json.Try("w", obj =>
            {
                ShownWeakness = obj.Boolean;
            });
        }
    }

    /// <summary>
    /// Save state for the user's tutorial.
    /// </summary>
    public class TutorialState : UserSaveState
    {
        //============================================================================
        //	PROPERTIES
        //============================================================================

        /// <summary>
        /// Gets the deck stage.
        /// </summary>
        public DeckStage DeckStage { get; private set; }

		/// <summary>
		/// The current version.
		/// </summary>
		protected override int CurrentVersion
		{
			// Raising this number makes saves from older versions report NeedsUpgrade, which
			// triggers the upgrade path in OnDeserialised.
			get { return 5; }
		}

        /// <summary>
        /// The tutorial progress fetched from the services on load.
        /// </summary>
        public TutorialStage Persistence { get; private set; }

        /// <summary>
        /// Gets the event index.
        /// </summary>
        public int EventIndex { get; private set; }

        /// <summary>
        /// Whether the tutorial has completed.
        /// </summary>
        public bool IsComplete { get; private set; }

        /// <summary>
        /// Whether the tutorial deck has completed.
        /// </summary>
        public bool IsDeckComplete { get; private set; }

        //============================================================================
        //	FIELDS
        //============================================================================

        /// <summary>
        /// The log of all standalone minigames completed.
        /// </summary>
        private Dictionary<TutorialArea, int> m_Standalones;

        /// <summary>
        /// All onboardings / re-run logs.
        /// </summary>
        private List<OnboardingAreaState> m_Onboardings;

        /// <summary>
        /// All finished minigames.
        /// </summary>
        private List<MinigameType> m_MinigamesFinished;

        //============================================================================
        //	CONSTRUCTORS
        //============================================================================

        /// <summary>
        /// Initializes a new instance of the <see cref="TutorialState"/> class.
        /// </summary>
        public TutorialState()
        {
            m_Standalones        = new Dictionary<TutorialArea, int>(0);
            m_Onboardings        = new List<OnboardingAreaState>();
            m_MinigamesFinished  = new List<MinigameType>();

            IsComplete           = false;
            IsDeckComplete       = false;
            Persistence          = TutorialStage.None;
            EventIndex           = 0;
            DeckStage            = DeckStage.AddingMove;
        }

        //============================================================================
        //	PUBLIC FUNCTIONS - TUTORIAL EVENTS
        //============================================================================

        /// <summary>
        /// Sets the current persistence and updates the index appropriately.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <param name="stage">The stage.</param>
        public void  SetPersistence(UserProfile profile, TutorialStage stage)
        {
            // Once the tutorial is complete the stage is frozen; later calls only save.
            if (!IsComplete)
            {
                Debugger.SetTutorial(stage);
                Persistence = stage;
                
                UpdateEventIndex();
                
                // Check for completion
                if (stage == TutorialStage.Complete)
                {
                    IsComplete = true;
                    OnTutorialComplete(profile);
                }

                // Writes the whole game state to the cache, not only this tutorial state.
                GameState.SaveToCache(replace: true);
            }
            else
            {
                Save();
            }
        }
        
        public void MinigameFinished(MinigameType type)
        {
            // Minigames are recorded only after the tutorial is complete, and each type is
            // recorded only once.
            if(IsComplete && !IsMinigameFinished(type))
            {
                m_MinigamesFinished.Add(type);
                Save();
            }
        }

        public bool IsMinigameFinished(MinigameType type)
        {
            return m_MinigamesFinished.Contains(type);
        }

		/// <summary>
		/// Returns whether the onboarding has been triggered at least once in the current area.
		/// </summary>
		/// <param name="current">The current area.</param>
		/// <returns></returns>
		public bool HasOnboardingTriggered(TutorialArea current)
		{
			// An area counts as triggered only if its state has handed out at least one event id.
			return m_Onboardings.Exists(o => o.Area == current && o.GetRemovedCount() > 0);
		}

        /// <summary>
        /// Gets the current standalone run.
        /// </summary>
        /// <param name="area"></param>
        /// <returns></returns>
        public TutorialStandalone GetCurrentStandalone(TutorialArea area)
        {
            return Singleton<Data>.Instance.Tutorial.Standalones[area];
        }

        /// <summary>
        /// Sets the deck stage.
        /// </summary>
        /// <param name="stage">Stage to set.</param>
        public void SetDeckStage(DeckStage stage)
        {
            DeckStage = stage;
        }

		/// <summary>
		/// Gets the current onboarding event Id.
		/// </summary>
		/// <param name="area">The area.</param>
		/// <returns>The event Id if valid, otherwise null.</returns>
		public string GetCurrentOnboardingId(TutorialArea area)
		{
			// Ensure re-engagement can only happen post-tutorial.
			if (IsComplete)
			{
				// Takes the ordered ids for the area, removes the ones already used, and hands out
				// the first one left.
				List<string> ids          = Singleton<Data>.Instance.Tutorial.Onboardings[area].Extract(o => o.Id);
				OnboardingAreaState state = GetOnboardingState(area);
				List<string> removed      = state.GetRemovedEventIds();

				removed.ForEach(r => ids.Remove(r));

				if (ids.Count > 0)
				{
					// Marks the id as used before returning it, so the next call moves on to the
					// next id.
					state.AddId(ids[0]);

					TutorialArea nextArea = Singleton<Data>.Instance.Tutorial.FindOnboarding(ids[0]).NextArea;
					// Showing this event also clears onboardings tied to the area it leads to.
					RemoveOnboardingIds(nextArea);

					state.ResetCount();
					Save();

					return ids[0];
				}
			}

			// Returns null before tutorial completion or once every id in the area has been used.
			return null;
		}

        /// <summary>
        /// Removes all onboardings from associated area list.
        /// </summary>
        /// <param name="area">The area to reset.</param>
        public void RemoveOnboardingIds(TutorialArea area)
        {
            // Ensure that re-engagement can only happen post-tutorial.
            if (IsComplete)
            {
                var ids = Singleton<Data>.Instance.Tutorial.FindOnboardingsToRemove(area);

                foreach (TutorialArea row in ids.Keys)
                {
                    OnboardingAreaState state = GetOnboardingState(row);
                    state.RemoveAllIds(ids[row]);
                }

                Save();
            }
        }

        /// <summary>
        /// Increases the count for re-run onboardings and enables completion of the 
        /// cycle for client. Increases the onboarding state count given an area.
        /// </summary>
        /// <param name="area">The area.</param>
		public void IncreaseOnboardingCount(TutorialArea area)
		{
            // Ensure that re-engagement can only happen post-tutorial.
            if (IsComplete)
            {
                OnboardingAreaState state = GetOnboardingState(area);
                state.IncreaseCount();

                Save();
            }
        }

        /// <summary>
        /// Gets the onboarding state given an area.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <returns></returns>
        public OnboardingAreaState GetOnboardingState(TutorialArea area)
        {
            OnboardingAreaState state = m_Onboardings.Find(o => o.Area == area);

            // A missing state is created only after tutorial completion; before that, this can
            // return null.
            if (IsComplete && state == null)
            {
                var onboardingState = new OnboardingAreaState();
                onboardingState.Initialise(area);
                m_Onboardings.Add(onboardingState);

                Save();
                return onboardingState;
            }

            return state;
        }

		/// <summary>
		/// Retrieves a data instance by Id.
		/// </summary>
		/// <param name="id">The id to check for.</param>
		/// <returns>
		/// The data instance if found, otherwise null.
		/// </returns>
		public Tutorial GetSpecialEvent(string id)
		{
			return Singleton<Data>.Instance.Tutorial.SpecialEvents.FindById(id);
		}

        /// <summary>
        /// Increases the event index by one.
        /// </summary>
        public void IncreaseEventIndex()
        {
            // Can reach Events.Count, one past the last valid index, while SetEventIndex stops at
            // Count - 1.
            if (EventIndex < Singleton<Data>.Instance.Tutorial.Events.Count)
            {
                EventIndex ++;
            }
        }

        /// <summary>
        /// Sets the index directly by a defined position.
        /// </summary>
        /// <param name="index">The index.</param>
        public void SetEventIndex(int index)
        {
            if (index >= 0 && index < Singleton<Data>.Instance.Tutorial.Events.Count)
            {
                EventIndex = index;
            }
        }

        /// <summary>
        /// Updates the event index by a defined persistence position.
        /// </summary>
        public void UpdateEventIndex()
        {
            var resets = Singleton<Data>.Instance.Tutorial.DialogResets;

            // Stages without a matching reset entry leave the index unchanged.
            if ((int)Persistence < resets.Count)
            {
                int value = Singleton<Data>.Instance.Tutorial.DialogResets[(int)Persistence];
                SetEventIndex(value);
            }
        }

		/// <summary>
		/// Determines whether a standalone area has been completed.
		/// </summary>
		/// <param name="area">The area to check for.</param>
		/// <returns>True if the standalone has been completed.</returns>
		public bool IsStandaloneComplete(TutorialArea area)
		{
			return GetStandaloneIndex(area) > 0;
		}

        /// <summary>
        /// Increases the standalone index.
        /// </summary>
        /// <param name="area">The state to increase the index for.</param>
        public void IncreaseStandaloneIndex(TutorialArea area)
        {
            // Each standalone area can be completed once, moving its index from 0 to 1.
            if (IsComplete && !IsStandaloneComplete(area))
            {
				m_Standalones[area]++;
                Save();
            }
        }

		/// <summary>
		/// Gets the current index for state.
		/// </summary>
		/// <param name="area">The current state.</param>
		/// <returns>The current index for that state.</returns>
		private int GetStandaloneIndex(TutorialArea area)
		{
			// Before completion the key is not created, so reading an area that was never stored
			// throws.
			if (IsComplete && !m_Standalones.ContainsKey(area))
			{
				m_Standalones.Add(area, 0);
				Save();
			}

			return m_Standalones[area];
		}

		/// <summary>
		/// Called on tutorial completion.
		/// </summary>
		/// <param name="user">The user.</param>
		private void OnTutorialComplete(UserProfile user)
		{
			// Analytics
			Singleton<MMAFAnalytics>.Instance.TutorialComplete();
			MMAFAnalytics.OsTutorial(state: true);

			// Resets the play-session counter so first-time tracking starts again after the
			// tutorial.
			user.FirstTime.PlaySessions = 0;
		}

		/// <summary>
		/// Resets the states against the indexes.
		/// </summary>
		public void ResetStandalones()
		{
			var keys = Utilities.GetValues<TutorialArea>();

			// Reset indexes.
			for (int i = 0; i < keys.Count; i++)
			{
				m_Standalones[keys[i]] = 0;
			}

			Save();
		}

		/// <summary>
		/// Resets the onboarding states.
		/// </summary>
		public void ResetOnboardings()
		{
			m_Onboardings.Clear();
			Save();
		}

        /// <summary>
        /// Resets the minigame state class.
        /// </summary>
        public void ResetMinigames()
        {
            m_MinigamesFinished.Clear();
            Save();
        }

        /// <summary>
        /// Re-engages tutorial ability to build a deck.
        /// </summary>
        public void ResetDeck()
        {
            IsDeckComplete = false;
            SetDeckStage(DeckStage.AddingMove);

            UnityEngine.Debug.LogWarning("Tutorial decks have been reset!");

            Save();
        }

		/// <summary>
		/// Completes the deck.
		/// </summary>
		public void CompleteDeck()
		{
			// Analytics
			Singleton<MMAFAnalytics>.Instance.DeckCreated();

			SetDeckStage(DeckStage.Complete);
			IsDeckComplete = true;
			Save();
		}

        /// <summary>
        /// Called when the state has been deserialised from file.
        /// </summary>
        /// <param name="profile">The user's profile.</param>
        public override void OnDeserialised(UserProfile profile)
        {
			if (NeedsUpgrade)
			{
				// An unfinished tutorial on an old save removes every fighter and restarts from
				// the first stage.
				if (!IsComplete)
				{
					profile.Fighters.ForEach(f => profile.RemoveFighter(f.Id));
					profile.ResetActiveId();

					SetPersistence(profile, TutorialStage.None);
				}
				else
				{
					// Clears the flag so that SetPersistence is allowed to run and redo the
					// completion steps.
					IsComplete = false;
					SetPersistence(profile, TutorialStage.Complete);
				}
			}

			var countKeys = OnboardingAreaState.MaxCounts.Keys.ToList();
			// Drops onboarding states for any area without a MaxCounts entry, since IncreaseCount
			// would throw for them.
			m_Onboardings.RemoveAll(o => !countKeys.Contains(o.Area));

			Debugger.SetTutorial(Persistence);
		}

        /// <summary>
        /// Serialises the state.
        /// </summary>
        /// <returns>The json string.</returns>
        public override JsonObject SerialiseState()
        {
            var json = new Dictionary<string, JsonObject>()
            {
                { "p", ((int)Persistence).ToJson()        },
                { "s", m_Standalones.ToJson()             },
                { "o", m_Onboardings.ToJson()             },
                { "c", IsComplete.ToJson()                },
                { "d", IsDeckComplete.ToJson()            },
            };

            List<int> minigames = m_MinigamesFinished.Extract(d => (int)d);
            json.Add("m", minigames.ToJson());

            return json.ToJson();
        }

        /// <summary>
        /// Deserialises the state.
        /// </summary>
        /// <param name="json">The json.</param>
        public override void DeserialiseState(JsonObject json)
        {
            json.Try("p", obj =>
            {
                Persistence = (TutorialStage)obj.Int;
            },
            "persistence");

            json.Try("s", obj =>
            {
                m_Standalones = obj.ToEnumIntDict<TutorialArea>();
            },
            "standalones");

            json.Try("o", obj =>
            {
                m_Onboardings = obj.ToList<OnboardingAreaState>();
            },
            "onboardings");

            json.Try("c", obj =>
            {
                IsComplete = obj.Boolean;
            },
            "complete");

            json.Try("d", obj =>
            {
                IsDeckComplete = obj.Boolean;
            });

            json.Try("m", obj =>
            {
                m_MinigamesFinished = obj.ToListEnum<MinigameType>();
            },
            "minigames");
        }
    }
}

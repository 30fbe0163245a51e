using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A store of local tournament states.
    /// </summary>
    public class TournamentStateCollection : UserSaveState
    {
        //============================================================================
        //	PUBLIC PROPERTIES
        //============================================================================

        /// <summary>
        /// All the states.
        /// </summary>
        public List<TournamentState> States { get; private set; }

        //============================================================================
        //	CONSTRUCTORS
        //============================================================================

        /// <summary>
        /// Initializes a new instance of the <see cref="TournamentStateCollection"/> class.
        /// </summary>
        public TournamentStateCollection()
        {
            // Starts empty so the lookups and serialisation never see a null list before anything
            // has been loaded.
            States = new List<TournamentState>();
        }

        //============================================================================
        //	PUBLIC FUNCTIONS
        //============================================================================

        /// <summary>
        /// Adds a tournament to the local states.
        /// </summary>
        /// <param name="tournament">The tournament to add.</param>
        /// <param name="joinId">The join Id.</param>
        public void AddTournament(Tournament tournament, string joinId)
        {
            // Duplicate joins are ignored, so calling this again for a tournament already held
            // adds nothing and skips the save.
            if (!HasEntered(tournament.Id))
            {
                var tournamentState = new TournamentState(tournament, joinId);
                States.Add(tournamentState);
                Save();
            }
        }

        /// <summary>
        /// Clears the local states this user has of tournaments.
        /// </summary>
        public void ClearOldTournaments()
        {
            // Walks the list by index and steps back after each removal so the entry that shifts
            // into the freed slot is still checked.
            for (int i = 0; i < States.Count; i++)
            {
                var state = States[i];

                if (state.HasExpired())
                {
                    States.RemoveAt(i);
                    // Without this decrement, two expired states in a row would leave the second
                    // one in place.
                    i--;
                }
            }
        }

        /// <summary>
        /// Removes a tournament state from local.
        /// </summary>
        /// <param name="tournament">The tournament to remove.</param>
        public void RemoveTournament(Tournament tournament)
        {
            // Matches on the tournament id, so a tournament that was never joined is a no-op.
            var state = States.Find(s => s.UniqueId == tournament.Id);

            if (state != null)
            {
                bool hasEnded    = tournament.Status == TournamentStatus.Expired;
                bool isOldSeason = state.IsOldSeason(tournament);

                // The state is only dropped once the tournament has expired or belongs to an older
                // season; a live tournament keeps its local entry.
                if (hasEnded || isOldSeason)
                {
                    States.Remove(state);
                    Save();
                }
            }
        }

        /// <summary>
        /// Determines whether the tournament's standings can be viewed.
        /// </summary>
        /// <param name="tournament">The tournament to check.</param>
        /// <returns>true if the tournament is viewable, otherwise false.</returns>
        public bool IsViewable(Tournament tournament)
        {
            bool hasEntered = HasEntered(tournament.Id);
            bool canView    = tournament.CanView();

            // Both checks must pass: the user must hold a local state and the tournament itself
            // must report that it can be viewed.
            return hasEntered && canView;
        }

        /// <summary>
        /// Checks to see whether a tournament has already been joined.
        /// </summary>
        /// <param name="id">The unique id of the tournament to check.</param>
        /// <returns>true if the tournament is already in the user's
        /// account, otherwise false.</returns>
        public bool HasEntered(string id)
        {
            return GetState(id) != null;
        }

        /// <summary>
        /// Returns the tournament state from this collection given supplied tournament id.
        /// </summary>
        /// <param name="id">Id of tournament state to return.</param>
        /// <returns>The state that matches the supplied tournament id.</returns>
        public TournamentState GetState(string id)
        {
            return States.Find(t => t.UniqueId == id);
        }

        /// <summary>
        /// Called when the tracking has been deserialised from the cache.
        /// </summary>
        /// <param name="user">A copy of the user profile.</param>
        public override void OnDeserialised(UserProfile user)
        {
            base.OnDeserialised(user);

            // Entries that come back with no unique id can never be matched by GetState, so they
            // are dropped after loading.
            States.RemoveAll(s => string.IsNullOrEmpty(s.UniqueId));
        }

        /// <summary>
        /// Serialises the state.
        /// </summary>
        /// <returns>The json string.</returns>
        public override JsonObject SerialiseState()
        {
            return States.ToJson();
        }

        /// <summary>
        /// Deserialises the state.
        /// </summary>
        /// <param name="json">The json.</param>
        public override void DeserialiseState(JsonObject json)
        {
            // Replaces the whole list, so any states added before loading are discarded.
            States = json.ToList<TournamentState>();
        }
    }
}

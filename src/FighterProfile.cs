/*
 * Holds one fighter's full game state as a set of sub-state objects and moves it to and from JSON.
 * The parameterless constructor creates every sub-state and hooks belt unlocks; the preset and
 * info constructors then replace some of them with seeded ones. Serialise and MatchSerialise wrap
 * the sub-state JSON under the fighter's id, and the match form carries only the parts needed in a
 * fight. Deserialise fills the existing sub-states in place, and OnDeserialised must follow it to
 * link them to the owning user and this profile. m_SaveStates is rebuilt wherever sub-states may
 * change, so ContainsState sees the current instances.
 */
using System.Collections.Generic;
using System.Linq;
using LanbeTia.Unity.Json;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class FighterProfile : ISerialisable, IDeserialisable, IGameData
    {
        public const string StateId = "state";
        public const string EnergyId = "energy";
        public const string SoftId = "soft";
        public const string NicknameId = "nickname";
        public const string HistoryId = "history";
        public const string TeamId = "team";
        public const string CustomisationId = "customise";
        public const string InventoryId = "inventory";
        public const string SkillId = "skills";
        public const string DeckId = "deck";
        public const string TrainingId = "training";
        public const string StoryId = "story";
        public const string MessageId = "messages";

        /// <summary>
        /// Holds references to the current sub-state objects and is rebuilt by BuildSaveStateList;
        /// if a sub-state property is replaced without a rebuild, it still points at the old
        /// object.
        /// </summary>
        List<SaveState> m_SaveStates;

        /// <summary>
        /// Current value of the "soft" currency read during Deserialise; it is only recorded here,
        /// is not kept as a sub-state and is not written back by Serialise.
        /// </summary>
        public int OldSoftValue { get; private set; }
        public string Id { get { return State.Id; } }
        public string Name
        {
            get { return Nickname.CurrentName; }
        }

        public UserProfile User { get; private set; }

        public FighterState State { get; private set; }
        public CurrencyState Energy { get; private set; }
        public HistoryState History { get; private set; }
        public CustomiseState Customisation { get; private set; }
        public EquipmentState Equipment { get; private set; }
        public NicknameState Nickname { get; private set; }
        public TeamState Team { get; private set; }
        public SkillStateCollection Skills { get; private set; }
        public DeckStateCollection Decks { get; private set; }
        public TrainingState Training { get; private set; }
        public StoryState Story { get; private set; }
        public MessageStateCollection Messages { get; private set; }
        public TournamentRequirement TournamentImpediment { get; set; }

        /// <summary>
        /// Contains used for save/load detection, rather than (object == object) or object.Equals()
        /// </summary>
        public bool ContainsState(SaveState state)
        {
            return m_SaveStates.Contains(state);
        }

        /// <summary>
        /// Chains to the parameterless constructor, then swaps in preset-seeded customisation,
        /// nickname and team. The save-state list must therefore be rebuilt to point at the new
        /// objects.
        /// </summary>
        public FighterProfile(FighterPreset preset) : this()
        {
            Customisation = new CustomiseState(preset);
            Nickname = new NicknameState(preset);
            Team = new TeamState(preset);
            BuildSaveStateList();
        }

        /// <summary>
        /// Follows the same pattern as the preset constructor for the seven sub-states the info
        /// supplies; Energy, History, Equipment, Story and Messages keep their empty defaults.
        /// </summary>
        public FighterProfile(FighterInfo info) : this()
        {
            Customisation = new CustomiseState(info);
            Skills = new SkillStateCollection(info);
            Decks = new DeckStateCollection(info);
            Training = new TrainingState(info);
            Nickname = new NicknameState(info);
            State = new FighterState(info);
            Team = new TeamState(info);
            BuildSaveStateList();
        }

        public FighterProfile()
        {
            State = new FighterState();
            Energy = new CurrencyState(CurrencyType.Energy);
            History = new HistoryState();
            Customisation = new CustomiseState();
            Equipment = new EquipmentState();
            Nickname = new NicknameState();
            Team = new TeamState();
            Training = new TrainingState();
            Skills = new SkillStateCollection();
            Decks = new DeckStateCollection();
            Story = new StoryState();
            Messages = new MessageStateCollection();
            // The belt-unlock handler is attached to the Training instance created here.
            Training.BeltUnlocked += OnTrainingBeltUnlocked;
            TournamentImpediment = TournamentRequirement.None;
            BuildSaveStateList();
        }

        public void Initialise(UserProfile user)
        {
            State.Initialise(user, true);
            User = user;
        }

        public bool IsGameState()
        {
            // Returns true only when a game user exists and this exact instance is the global
            // current fighter, compared by reference.
            return (GameState.User != null && GameState.Fighter != null && GameState.Fighter == this);
        }

        public void AddCooldownsToManager()
        {
            if (IsGameState())
            {
                // Every timer in the shared manager is cleared before this fighter's energy
                // cooldown is added. For any fighter other than the active one, the call does
                // nothing.
                MonoSingleton<TimerManager>.Instance.RemoveAll();
                State.AddEnergyCooldown();
            }
        }

        public string GetDisciplineStyle()
        {
            return ConcatenateStyles(GetDisciplineStyles().Extract(d => d.ToLongLocalisedString()));
        }

        public List<Discipline> GetDisciplineStyles()
        {
            // With no primary disciplines, the result is just MMA, whatever training has unlocked.
            if (State.PrimaryDisciplines.Count == 0)
                return new List<Discipline> { Discipline.MMA };

            var unlockedDisciplines = Training.GetUnlockedDisciplines();

            // Unlocked disciplines are sorted by belt, then by order. White belts are dropped and
            // at most the first two are kept.
            var disciplineStates = unlockedDisciplines.Extract(Training.GetDisciplineState).OrderBy(d => d.Belt).ThenBy(d => d.Order).ToList();
            disciplineStates = disciplineStates.FindAll(b => b.Belt != DisciplineBelt.White);
            disciplineStates = disciplineStates.GetRange(0, MathsExtensions.Min(disciplineStates.Count, 2));
            var primaryDisciplines = State.PrimaryDisciplines;
            // Primary disciplines then top the list up until it is as long as the primary list,
            // skipping any already present or not valid. Example: primaries [A, B] and one kept
            // state C give [C, A], because after adding A the count reaches two and B is not
            // added.
            for (int i = 0; i < primaryDisciplines.Count; i++)
                if (disciplineStates.Count < primaryDisciplines.Count)
                    if (!disciplineStates.Exists(d => d.Discipline == primaryDisciplines[i]))
                        if (Data.Instance.Training.IsValidDiscipline(primaryDisciplines[i]))
                            disciplineStates.Add(new DisciplineState(primaryDisciplines[i]));

            return disciplineStates.Extract(d => d.Discipline);
        }

        string ConcatenateStyles(List<string> styles)
        {
            // Joins with ", " and then trims the trailing separator: ["Boxing", "Judo"] becomes
            // "Boxing, Judo, " and then "Boxing, Judo".
            string disciplineString = string.Empty;
            foreach (var discipline in styles)
                disciplineString += discipline + ", ";

            var removeFrom = disciplineString.Length;
            if (removeFrom > 0)
                return disciplineString.Remove(removeFrom - 2, 2);
            // Only reached for an empty list, which returns an empty string after logging.
            Debug.LogError("No styles for fighter!! : " + State.Id);
            return disciplineString;
        }

        void OnTrainingBeltUnlocked(Discipline discipline, DisciplineBelt belt)
        {
            Customisation.SetBeltColour(belt);
            // The belt colour is always updated; the message and toast only appear when training
            // allows a new discipline to be unlocked.
            if (Data.Instance.Training.CanUnlockNewDiscipline())
            {
                Messages.AddMessage(MessageFactory.DisciplineUnlock(), false);
                CanvasSingleton<Toaster>.Instance.AddSlice(ToastFactory.Discipline(), false);
            }
        }

        public JsonObject MatchSerialise()
        {
            // Builds a reduced copy for matches with only state, deck, customisation, nickname and
            // team, wrapped under the fighter id just as in Serialise.
            var fighter = new Dictionary<string, JsonObject>();

            fighter.Add(StateId, State.ToJson());
            fighter.Add(DeckId, Decks.ToJson());
            fighter.Add(CustomisationId, Customisation.ToJson());
            fighter.Add(NicknameId, Nickname.ToJson());
            fighter.Add(TeamId, Team.ToJson());

            var match = new Dictionary<string, JsonObject>();
            match.Add(State.Id, fighter.ToJson());
            return match.ToJson();
        }

        public JsonObject Serialise()
        {
            var fighter = new Dictionary<string, JsonObject>();
            fighter.Add(StateId, State.ToJson());
            fighter.Add(EnergyId, Energy.ToJson());
            fighter.Add(HistoryId, History.ToJson());
            fighter.Add(TeamId, Team.ToJson());
            fighter.Add(CustomisationId, Customisation.ToJson());
            fighter.Add(InventoryId, Equipment.ToJson());
            fighter.Add(TrainingId, Training.ToJson());
            fighter.Add(SkillId, Skills.ToJson());
            fighter.Add(DeckId, Decks.ToJson());
            fighter.Add(StoryId, Story.ToJson());
            fighter.Add(NicknameId, Nickname.ToJson());
            fighter.Add(MessageId, Messages.ToJson());

            var data = fighter.ToJson();

            var profile = new Dictionary<string, JsonObject>();
            profile.Add(State.Id, data);
            return profile.ToJson();
        }

        public void Deserialise(JsonObject json)
        {
            // Accepts either the fighter object itself or one wrapped in "data"; the local json
            // variable is replaced with the inner object.
            json.Try("data", obj => { json = obj; });

            // Each section is optional, and a missing key leaves that sub-state as it was.
            // Messages use DeserialiseState rather than Deserialise.
            json.Try(SoftId, obj => { OldSoftValue = obj.To<CurrencyState>().Current; });
            json.Try(EnergyId, obj => { Energy.Deserialise(obj); });
            json.Try(StateId, obj => { State.Deserialise(obj); });
            json.Try(CustomisationId, obj => { Customisation.Deserialise(obj); });
            json.Try(InventoryId, obj => { Equipment.Deserialise(obj); });
            json.Try(TrainingId, obj => { Training.Deserialise(obj); });
            json.Try(SkillId, obj => { Skills.Deserialise(obj); });
            json.Try(DeckId, obj => { Decks.Deserialise(obj); });
            json.Try(StoryId, obj => { Story.Deserialise(obj); });
            json.Try(TeamId, obj => { Team.Deserialise(obj); });
            json.Try(HistoryId, obj => { History.Deserialise(obj); });
            json.Try(NicknameId, obj => { Nickname.Deserialise(obj); });
            json.Try(MessageId, obj => { Messages.DeserialiseState(obj); });

            // Rebuilt so the list matches the current sub-state references.
            BuildSaveStateList();
        }

        /// <summary>
        /// Second pass after Deserialise, run once the owning user is known; Energy, History,
        /// Nickname, Team and Story get no such call.
        /// </summary>
        public void OnDeserialised(UserProfile user)
        {
            State.OnDeserialised(user, this);
            Training.OnDeserialised(user, this);
            Equipment.OnDeserialised(user, this);
            Customisation.OnDeserialised(user, this);
            Skills.OnDeserialised(user, this);
            Decks.OnDeserialised(user, this);
            Messages.OnDeserialised(user, this);
        }

        void BuildSaveStateList()
        {
            m_SaveStates = new List<SaveState> { State, Energy, History, Customisation, Equipment, Nickname, Team, Messages, Training, Skills, Decks, Story };
        }
    }
}

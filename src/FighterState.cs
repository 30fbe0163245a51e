using System;
using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A fighter's core: its id and owner, slot index, level and experience, record, primary
    /// disciplines and the energy refill cooldown.
    /// </summary>
    public class FighterState : FighterSaveState
    {
        #region Constructors
        /// <summary>A new fighter, with a new id.</summary>
        public FighterState()
        {
            Id = Guid.NewGuid().ToString("N").Substring(0, 24);
            Index = -1;
            Level = 1;
            PrimaryDisciplines = new List<Discipline>();
            m_Max = new Dictionary<RewardType, int>();
        }

        public FighterState(FighterInfo info) : this()
        {
            Id = info.Id;
            Level = info.Level;
            PrimaryDisciplines = new List<Discipline>(info.Disciplines);
        }
        #endregion

        #region Fields
        private Dictionary<RewardType, int> m_Max;
        #endregion

        #region Properties
        public string Id { get; private set; }
        public string UserId { get; private set; }

        /// <summary>The slot the fighter holds among its user's fighters.</summary>
        public int Index { get; private set; }
        public int Level { get; private set; }

        /// <summary>The experience gained within the current level.</summary>
        public int Exp { get; private set; }
        public int Wins { get; private set; }
        public int Losses { get; private set; }
        public List<Discipline> PrimaryDisciplines { get; private set; }

        /// <summary>The energy that refills on its own: the game's, with the rises that rewards gave.</summary>
        public int MaxEnergy { get { return Data.Instance.Fighter.MaxEnergy + GetMax(RewardType.MaxEnergy); } }

        /// <summary>The cooldown until the next point of energy, or null while energy is full.</summary>
        public Cooldown EnergyCooldown { get; private set; }
        #endregion

        #region Methods
        /// <summary>Ties the fighter to its user, taking the first free slot index when asked and still unset.</summary>
        public void Initialise(UserProfile user, bool assignIndex)
        {
            UserId = user.Id;
            if (assignIndex && Index < 0)
            {
                Index = user.GetNextIndex();
            }
        }

        public void ForceLevel(int level)
        {
            Level = level;
        }

        /// <summary>Adds experience, going up a level each time the next level's experience is reached.</summary>
        public void AddExp(int exp)
        {
            Exp += exp;
            var next = Data.Instance.Fighter.GetLevelInfo(Level + 1);
            while (next != null && Exp >= next.Exp)
            {
                Exp -= next.Exp;
                Level++;
                next = Data.Instance.Fighter.GetLevelInfo(Level + 1);
            }
            Save();
        }

        /// <summary>The rise in a maximum (energy, health, stamina) that rewards have given.</summary>
        public int GetMax(RewardType type)
        {
            int amount;
            m_Max.TryGetValue(type, out amount);
            return amount;
        }

        public void AddMax(RewardType type, int amount)
        {
            m_Max[type] = GetMax(type) + amount;
            Save();
        }

        /// <summary>
        /// Runs the energy refill of the game's fighter in the timer manager while its energy is
        /// below the maximum.
        /// </summary>
        public void AddEnergyCooldown()
        {
            var energy = GameState.Fighter.Energy;
            energy.SpentCurrency -= OnEnergySpent;
            energy.SpentCurrency += OnEnergySpent;
            if (EnergyCooldown == null && energy.Current < MaxEnergy)
            {
                EnergyCooldown = new Cooldown(CooldownType.Energy.ToString(), Data.Instance.Fighter.EnergyHours, CooldownType.Energy);
            }
            if (EnergyCooldown != null)
            {
                MonoSingleton<TimerManager>.Instance.AddNew(EnergyCooldown, OnEnergyRefilled);
            }
        }

        private void OnEnergySpent(CurrencyType type, int amount)
        {
            AddEnergyCooldown();
        }

        /// <summary>Gives a point of energy for each refill period that has passed, then starts the next.</summary>
        private void OnEnergyRefilled(Cooldown cooldown)
        {
            var data = Data.Instance.Fighter;
            var energy = GameState.Fighter.Energy;
            var points = 1 + (int)((Game.Time - cooldown.Expire).TotalHours / data.EnergyHours);
            MonoSingleton<TimerManager>.Instance.Remove(cooldown.Id);
            EnergyCooldown = null;
            energy.Add(Math.Max(0, Math.Min(points, MaxEnergy - energy.Current)));
            AddEnergyCooldown();
            Save();
        }

        public override JsonObject SerialiseState()
        {
            var json = new Dictionary<string, JsonObject>
            {
                { "id", Id.ToJson() },
                { "uid", UserId.ToJson() },
                { "i", Index.ToJson() },
                { "l", Level.ToJson() },
                { "e", Exp.ToJson() },
                { "w", Wins.ToJson() },
                { "lo", Losses.ToJson() },
                { "pd", PrimaryDisciplines.Extract(d => (int)d).ToJson() },
                { "mx", m_Max.ToJson() },
            };
            if (EnergyCooldown != null)
            {
                json.Add("ecd", EnergyCooldown.ToJson());
            }
            return json.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            json.Try("id", obj => Id = obj.String);
            json.Try("uid", obj => UserId = obj.String);
            json.Try("i", obj => Index = obj.Int);
            json.Try("l", obj => Level = obj.Int);
            json.Try("e", obj => Exp = obj.Int);
            json.Try("w", obj => Wins = obj.Int);
            json.Try("lo", obj => Losses = obj.Int);
            json.Try("pd", obj => PrimaryDisciplines = obj.ToListEnum<Discipline>());
            json.Try("mx", obj => m_Max = obj.ToEnumIntDict<RewardType>());
            json.Try("ecd", obj => EnergyCooldown = obj.To<Cooldown>());
        }
        #endregion
    }
}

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
            this.Id = Guid.NewGuid().ToString("N").Substring(0, 24);
            this.Index = -1;
            this.Level = 1;
            this.PrimaryDisciplines = new List<Discipline>();
            this.m_Max = new Dictionary<RewardType, int>();
        }

        public FighterState(FighterInfo info) : this()
        {
            this.Id = info.Id;
            this.Level = info.Level;
            this.PrimaryDisciplines = new List<Discipline>(info.Disciplines);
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
        public int MaxEnergy { get { return Data.Instance.Fighter.MaxEnergy + this.GetMax(RewardType.MaxEnergy); } }

        /// <summary>The cooldown until the next point of energy, or null while energy is full.</summary>
        public Cooldown EnergyCooldown { get; private set; }
        #endregion

        #region Methods
        /// <summary>Ties the fighter to its user, taking the first free slot index when asked and still unset.</summary>
        public void Initialise(UserProfile user, bool assignIndex)
        {
            this.UserId = user.Id;
            if (assignIndex && this.Index < 0)
            {
                this.Index = user.GetNextIndex();
            }
        }

        public void ForceLevel(int level)
        {
            this.Level = level;
        }

        /// <summary>Adds experience, going up a level each time the next level's experience is reached.</summary>
        public void AddExp(int exp)
        {
            this.Exp += exp;
            var next = Data.Instance.Fighter.GetLevelInfo(this.Level + 1);
            while (next != null && this.Exp >= next.Exp)
            {
                this.Exp -= next.Exp;
                this.Level++;
                next = Data.Instance.Fighter.GetLevelInfo(this.Level + 1);
            }
            this.Save();
        }

        /// <summary>The rise in a maximum (energy, health, stamina) that rewards have given.</summary>
        public int GetMax(RewardType type)
        {
            int amount;
            this.m_Max.TryGetValue(type, out amount);
            return amount;
        }

        public void AddMax(RewardType type, int amount)
        {
            this.m_Max[type] = this.GetMax(type) + amount;
            this.Save();
        }

        /// <summary>
        /// Runs the energy refill of the game's fighter in the timer manager while its energy is
        /// below the maximum.
        /// </summary>
        public void AddEnergyCooldown()
        {
            var energy = GameState.Fighter.Energy;
            energy.SpentCurrency -= this.OnEnergySpent;
            energy.SpentCurrency += this.OnEnergySpent;
            if (this.EnergyCooldown == null && energy.Current < this.MaxEnergy)
            {
                this.EnergyCooldown = new Cooldown(CooldownType.Energy.ToString(), Data.Instance.Fighter.EnergyHours, CooldownType.Energy);
            }
            if (this.EnergyCooldown != null)
            {
                MonoSingleton<TimerManager>.Instance.AddNew(this.EnergyCooldown, this.OnEnergyRefilled);
            }
        }

        private void OnEnergySpent(CurrencyType type, int amount)
        {
            this.AddEnergyCooldown();
        }

        /// <summary>Gives a point of energy for each refill period that has passed, then starts the next.</summary>
        private void OnEnergyRefilled(Cooldown cooldown)
        {
            var data = Data.Instance.Fighter;
            var energy = GameState.Fighter.Energy;
            var points = 1 + (int)((Game.Time - cooldown.Expire).TotalHours / data.EnergyHours);
            MonoSingleton<TimerManager>.Instance.Remove(cooldown.Id);
            this.EnergyCooldown = null;
            energy.Add(Math.Max(0, Math.Min(points, this.MaxEnergy - energy.Current)));
            this.AddEnergyCooldown();
            this.Save();
        }

        public override JsonObject SerialiseState()
        {
            var json = new Dictionary<string, JsonObject>
            {
                { "id", this.Id.ToJson() },
                { "uid", this.UserId.ToJson() },
                { "i", this.Index.ToJson() },
                { "l", this.Level.ToJson() },
                { "e", this.Exp.ToJson() },
                { "w", this.Wins.ToJson() },
                { "lo", this.Losses.ToJson() },
                { "pd", this.PrimaryDisciplines.Extract(d => (int)d).ToJson() },
                { "mx", this.m_Max.ToJson() },
            };
            if (this.EnergyCooldown != null)
            {
                json.Add("ecd", this.EnergyCooldown.ToJson());
            }
            return json.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            json.Try("id", obj => this.Id = obj.String);
            json.Try("uid", obj => this.UserId = obj.String);
            json.Try("i", obj => this.Index = obj.Int);
            json.Try("l", obj => this.Level = obj.Int);
            json.Try("e", obj => this.Exp = obj.Int);
            json.Try("w", obj => this.Wins = obj.Int);
            json.Try("lo", obj => this.Losses = obj.Int);
            json.Try("pd", obj => this.PrimaryDisciplines = obj.ToListEnum<Discipline>());
            json.Try("mx", obj => this.m_Max = obj.ToEnumIntDict<RewardType>());
            json.Try("ecd", obj => this.EnergyCooldown = obj.To<Cooldown>());
        }
        #endregion
    }
}

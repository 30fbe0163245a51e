using System;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Something the player is given: an amount of a currency or a stat, or an item (a move, a
    /// nickname, a piece of equipment) named by its id.
    /// </summary>
    public class Reward : GameData, IDeserialisable
    {
        #region Constructors
        public Reward()
        {
            this.ShowTitle = true;
            this.Location = RewardLocation.Misc;
        }

        public Reward(RewardType type, int amount) : this()
        {
            this.Type = type;
            this.Value = amount.ToString();
        }

        public Reward(RewardType type, string value) : this()
        {
            this.Type = type;
            this.Value = value;
        }
        #endregion

        #region Properties
        public RewardType Type { get; private set; }

        /// <summary>The amount, or the id of the item given.</summary>
        public string Value { get; private set; }

        /// <summary>Whether the reward stays with the user, to be given to every fighter made later.</summary>
        public bool IsUserLevel { get; private set; }

        public bool ShowTitle { get; set; }
        public RewardLocation Location { get; set; }

        /// <summary>The amount as text, or the item's id.</summary>
        public string Summary { get { return this.Value; } }
        #endregion

        #region Methods
        public int GetInt()
        {
            int amount;
            return int.TryParse(this.Value, out amount) ? amount : 0;
        }

        /// <summary>Soft and hard currency and energy are currencies.</summary>
        public bool IsCurrency()
        {
            return this.Type == RewardType.Soft || this.Type == RewardType.Hard || this.Type == RewardType.Energy;
        }

        public CurrencyType GetCurrencyType()
        {
            if (!this.IsCurrency())
            {
                throw new InvalidOperationException(this.Type + " is not a currency.");
            }
            return (CurrencyType)(int)this.Type;
        }

        /// <summary>Gives the reward to the current user and fighter.</summary>
        public void Award()
        {
            this.Award(GameState.User, GameState.Fighter);
        }

        /// <summary>
        /// Gives the reward to the user and the fighter: a discipline rank names the discipline,
        /// a bundle the ids of its rewards, separated by commas.
        /// </summary>
        public void Award(UserProfile user, FighterProfile fighter)
        {
            switch (this.Type)
            {
                case RewardType.Soft: user.Soft.Add(this.GetInt()); break;
                case RewardType.Hard: user.Hard.Add(this.GetInt()); break;
                case RewardType.Energy: fighter.Energy.Add(this.GetInt()); break;
                case RewardType.MaxEnergy:
                case RewardType.MaxHealth:
                case RewardType.MaxStamina: fighter.State.AddMax(this.Type, this.GetInt()); break;
                case RewardType.Move: fighter.Skills.Add(this.Value); break;
                case RewardType.Nickname: fighter.Nickname.Add(this.Value); break;
                case RewardType.Equipment: fighter.Equipment.Add(this.Value); break;
                case RewardType.DisciplineRank: fighter.Training.RankUp(this.Value.ParseEnum<Discipline>(true)); break;
                case RewardType.Bundle:
                    foreach (string id in this.Value.Split(','))
                    {
                        Data.Instance.Rewards.GetReward(id.Trim()).Award(user, fighter);
                    }
                    break;
            }
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("id", obj => this.m_Id = obj.String);
            json.Try("type", obj => this.Type = obj.ToEnum<RewardType>());
            json.Try("value", obj => this.Value = obj.String, "amount");
            json.Try("user", obj => this.IsUserLevel = obj.Boolean);
            json.Try("title", obj => this.ShowTitle = obj.Boolean);
            json.Try("location", obj => this.Location = obj.ToEnum<RewardLocation>());
        }

        public override string ToString()
        {
            return this.Type + ":" + this.Value;
        }
        #endregion
    }
}

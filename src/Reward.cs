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
            ShowTitle = true;
            Location = RewardLocation.Misc;
        }

        public Reward(RewardType type, int amount) : this()
        {
            Type = type;
            Value = amount.ToString();
        }

        public Reward(RewardType type, string value) : this()
        {
            Type = type;
            Value = value;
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
        public string Summary { get { return Value; } }
        #endregion

        #region Methods
        public int GetInt()
        {
            int amount;
            return int.TryParse(Value, out amount) ? amount : 0;
        }

        /// <summary>Soft and hard currency and energy are currencies.</summary>
        public bool IsCurrency()
        {
            return Type == RewardType.Soft || Type == RewardType.Hard || Type == RewardType.Energy;
        }

        public CurrencyType GetCurrencyType()
        {
            if (!IsCurrency())
            {
                throw new InvalidOperationException(Type + " is not a currency.");
            }
            return (CurrencyType)Type;
        }

        /// <summary>Gives the reward to the current user and fighter.</summary>
        public void Award()
        {
            Award(GameState.User, GameState.Fighter);
        }

        /// <summary>
        /// Gives the reward to the user and the fighter: a discipline rank names the discipline,
        /// a bundle the ids of its rewards, separated by commas.
        /// </summary>
        public void Award(UserProfile user, FighterProfile fighter)
        {
            switch (Type)
            {
                case RewardType.Soft: user.Soft.Add(GetInt()); break;
                case RewardType.Hard: user.Hard.Add(GetInt()); break;
                case RewardType.Energy: fighter.Energy.Add(GetInt()); break;
                case RewardType.MaxEnergy:
                case RewardType.MaxHealth:
                case RewardType.MaxStamina: fighter.State.AddMax(Type, GetInt()); break;
                case RewardType.Move: fighter.Skills.Add(Value); break;
                case RewardType.Nickname: fighter.Nickname.Add(Value); break;
                case RewardType.Equipment: fighter.Equipment.Add(Value); break;
                case RewardType.DisciplineRank: fighter.Training.RankUp(Value.ParseEnum<Discipline>(true)); break;
                case RewardType.Bundle:
                    foreach (string id in Value.Split(','))
                    {
                        Data.Instance.Rewards.GetReward(id.Trim()).Award(user, fighter);
                    }
                    break;
            }
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("id", obj => m_Id = obj.String);
            json.Try("type", obj => Type = obj.ToEnum<RewardType>());
            json.Try("value", obj => Value = obj.String, "amount");
            json.Try("user", obj => IsUserLevel = obj.Boolean);
            json.Try("title", obj => ShowTitle = obj.Boolean);
            json.Try("location", obj => Location = obj.ToEnum<RewardLocation>());
        }

        public override string ToString()
        {
            return Type + ":" + Value;
        }
        #endregion
    }
}

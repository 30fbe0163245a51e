/*
 * Holds one tournament read from JSON. Deserialise fills the identity, status, level limits, start
 * time, duration, costs and ranked rewards, and derives EndTime from the start plus the duration.
 * Status drives the queries: IsRemove and CanView filter tournaments, GetActiveTime picks the time
 * a countdown runs to, and CreateCountdownTimer builds a timer from it. Costs are per-currency
 * Cost lists used for affordability checks, CanJoin and paying, and GetReward maps a finishing
 * place to the reward whose range covers it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanbeTia.Unity.Json;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class Tournament : IDeserialisable, IGameData
    {
        #region Constants and Enums

        #endregion

        #region Properties

        public string Id { get; private set; }
        public string Name { get; private set; }
        public string TournamentId { get; private set; }
        public int Season { get; private set; }

        /// <summary>
        /// Checked first in CanJoin, where a VIP tournament is decided by the user's VIP status
        /// alone.
        /// </summary>
        public bool IsVipTournament;
        public bool IsSponsored { get; private set; }

        /// <summary>
        /// Defaults kept until Deserialise reads trnMinLevel and trnMaxLevel; CanJoin treats both
        /// bounds as inclusive.
        /// </summary>
        public int minLevelRequired = 1;
        public int maxLevelPermited = 99;

        public TournamentStatus Status { get; private set; }
        public TournamentType Type { get; private set; }
        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }

        public List<Cost> JoinCost { get; private set; }
        public List<Cost> FightCost { get; private set; }

        #endregion

        #region Fields

        List<TournamentReward> m_Rewards;

        /// <summary>
        /// None counts as unset; GetArena replaces it.
        /// </summary>
        ArenaType m_ArenaType;
        public string m_ImageId { get; private set; }
        /// <summary>
        /// Minutes, added to StartTime to give EndTime.
        /// </summary>
        float m_Duration;

        #endregion

        #region Methods

        public bool IsRemove()
        {
            // Expired, Complete and Finished count as over; any other status keeps the tournament.
            if (Status == TournamentStatus.Expired) return true;
            if (Status == TournamentStatus.Complete) return true;
            if (Status == TournamentStatus.Finished) return true;
            return false;
        }

        public bool CanView()
        {
            if (Status == TournamentStatus.Running) return true;
            return false;
        }

        public ArenaType GetArena()
        {
            if (m_ArenaType == ArenaType.None) //this prevents crashes on tournaments the have none or outdated as the arena type
            {
                return ArenaType.ImmafLarge;
            }
            return m_ArenaType;
        }
        public TournamentReward GetReward(int place)
        {
            // Returns the first reward whose inclusive range holds the place, or null when none
            // does; place 3 matches a reward with min 2 and max 5.
            return m_Rewards.Find(p => p.InRange(place) == true);
        }

        public int GetJoinCost(CurrencyType type)
        {
            // Only positive prices are stored, so a currency with no entry costs 0.
            var cost = JoinCost.Find(c => c.Type == type);
            if (HasJoinCost(type))
                return cost.Price;
            else return 0;
        }
        public int GetFightCost(CurrencyType type)
        {
            var cost = FightCost.Find(c => c.Type == type);
            if (HasFightCost(type))
                return cost.Price;
            else
                return 0;
        }
        public bool HasFightCost(CurrencyType type)
        {
            return FightCost.Find(c => c.Type == type) != null;
        }
        public bool HasJoinCost(CurrencyType type)
        {
            return JoinCost.Find(c => c.Type == type) != null;
        }

        public DateTime? GetActiveTime()
        {
            // Running counts down to EndTime, while Stopped and Pending count down to StartTime.
            // Every other status gives null, meaning there is no countdown.
            switch (Status)
            {
                case TournamentStatus.Running: return EndTime;
                case TournamentStatus.Stopped: return StartTime;
                case TournamentStatus.Pending: return StartTime;
                case TournamentStatus.Finished: 
                case TournamentStatus.Expired: return null;
                default: return null;
            }
        }

        public Timer CreateCountdownTimer(Action onComplete)
        {
            var activeTime = GetActiveTime();
            if (activeTime.HasValue)
            {
                // The seconds come from TimeRemaining on the chosen time. A status with no active
                // time yields a null timer, which callers must handle.
                return new Timer((float)activeTime.Value.TimeRemaining().TotalSeconds, onComplete);
            }
            return null;
        }

        public void Test()
        {
            string iso = "2016-06-06T10:10:10.195Z";
            var t = GetUtcTime(iso);
            t = t.AddMinutes(1445);
        }

        public void PayToJoin()
        {
            // Spends every join cost in turn; affordability is checked separately by
            // CanAffordJoin.
            foreach (var entry in JoinCost)
            {
                entry.Spend();
            }
        }
        public void PayToFight()
        {
            foreach (var entry in FightCost)
            {
               entry.Spend();
            }
        }

        public bool CanAffordFight()
        {
            // All is true on an empty list, so a tournament with no fight costs is always
            // affordable.
            return FightCost.All(c => c.CanAfford());
        }

        public bool CanAffordJoin()
        {
            return JoinCost.All(c => c.CanAfford());
        }

        public bool CanJoin()
        {            
            // The VIP branch records Vip and returns the user's VIP status directly, skipping the
            // level and currency checks. The other checks run in order (min level, max level,
            // currency) and set TournamentImpediment only when they fail.
            if (IsVipTournament)
            {
                GameState.Fighter.TournamentImpediment = TournamentRequirement.Vip;
                return GameState.User.IsVip;
            }
            if ( GameState.Fighter.State.Level < minLevelRequired)
            {
                GameState.Fighter.TournamentImpediment = TournamentRequirement.MinLevel;
                return false;
            }
            if(GameState.Fighter.State.Level > maxLevelPermited)
            {
                GameState.Fighter.TournamentImpediment = TournamentRequirement.MaxLevel;
                return false;
            }
            if(!CanAffordJoin())
            {
                GameState.Fighter.TournamentImpediment = TournamentRequirement.Currency;
                return false;
            }
            return true;
        }


        public void Deserialise(JsonObject json)
        {
            json.Try("_id", obj => Id = obj.String);
            json.Try("trnTitle", obj => Name = obj.String);
            json.Try("trnLeague", obj => TournamentId = obj.String);
            json.Try("trnSeason", obj => Season = obj.ParseInt());
            // The first two characters are dropped before a case-insensitive enum parse, and
            // trnType is read the same way.
            json.Try("trnState", obj => Status = obj.String.Remove(0, 2).ParseEnum<TournamentStatus>(true));
            json.Try("trnType", obj => Type = obj.String.Remove(0, 2).ParseEnum<TournamentType>(true));
            json.Try("trnMinLevel", obj => minLevelRequired = obj.ParseInt(1));
            json.Try("trnMaxLevel", obj => maxLevelPermited = obj.ParseInt(99));
            json.Try("trnIsVip", obj => IsVipTournament = obj.Boolean);
            json.Try("isSponsored", obj => IsSponsored = obj.Boolean);
            json.Try("trnStadium", obj => m_ArenaType = obj.String.ParseEnum<ArenaType>(true));
            // trnTimer must match the exact format GetUtcTime expects.
            json.Try("trnTimer", obj => StartTime = GetUtcTime(obj.String));
            json.Try("trnDuration", obj => m_Duration = obj.ParseFloat(-1));

            // The cost lists are created before GetTournamentCosts adds to them, so they are empty
            // rather than null when no costs are read.
            JoinCost = new List<Cost>();
            FightCost = new List<Cost>();
            json.Try("trnImage", obj => m_ImageId = obj.String);
            // Computed only after both StartTime and m_Duration are read; a start of 10:00 with a
            // trnDuration of 90 ends at 11:30.
            EndTime = StartTime.AddMinutes(m_Duration);
            GetTournamentCosts(json);

            m_Rewards = new List<TournamentReward>();
            // Unlike the fields above, this one is not wrapped in Try. Entries are keyed by
            // 1-based position strings: index 0 reads key "1", index 1 reads key "2", and so on up
            // to the count.
            var rewards = json["trnRewards"];
            for (int i = 0; i < rewards.Count; i++)
            {
                var index = (i + 1).ToString();
                m_Rewards.Add(rewards[index].To<TournamentReward>());
            }
        }
        #region Helpers
        /// <summary>
        /// Reads trnCosts.Join and trnCosts.Fight, each with optional Hard, Soft and Energy prices.
        /// Only prices above zero become Cost entries, added in that currency order, so a price of
        /// 0 leaves that currency free.
        /// </summary>
        void GetTournamentCosts(JsonObject json)
        {
            json.Try("trnCosts", obj =>
            {
                if (obj.Contains("Join"))
                {
                    var join = obj["Join"];
                    if (join.Contains("Hard"))
                    {
                        var price = join["Hard"].ParseInt();
                        if (price > 0)
                        {
                            JoinCost.Add(new Cost(CurrencyType.Hard, price));
                        }
                    }
                    if (join.Contains("Soft"))
                    {
                        var price = join["Soft"].ParseInt();
                        if (price > 0)
                        {
                            JoinCost.Add(new Cost(CurrencyType.Soft, price));
                        }
                    }
                    if (join.Contains("Energy"))
                    {
                        var price = join["Energy"].ParseInt();
                        if (price > 0)
                        {
                            JoinCost.Add(new Cost(CurrencyType.Energy, price));
                        }
                    }
                }
                if (obj.Contains("Fight"))
                {
                    var fight = obj["Fight"];
                    if (fight.Contains("Hard"))
                    {
                        var price = fight["Hard"].ParseInt();
                        if (price > 0)
                        {
                            FightCost.Add(new Cost(CurrencyType.Hard, price));
                        }
                    }
                    if (fight.Contains("Soft"))
                    {
                        var price = fight["Soft"].ParseInt();
                        if (price > 0)
                        {
                            FightCost.Add(new Cost(CurrencyType.Soft, price));
                        }
                    }
                    if (fight.Contains("Energy"))
                    {
                        var price = fight["Energy"].ParseInt();
                        if (price > 0)
                        {
                            FightCost.Add(new Cost(CurrencyType.Energy, price));
                        }
                    }
                }
            });
        }
        #endregion

        static DateTime GetUtcTime(string time)
        {
            // Expects exactly yyyy-MM-ddTHH:mm:ss.fffZ, with a literal T and Z and three fraction
            // digits, and reads it as UTC. Any other shape, such as a timestamp without
            // milliseconds, throws FormatException.
            return DateTime.ParseExact(time, "yyyy-MM-dd\\THH:mm:ss.fff\\Z", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal);
        }
        #endregion
    }
}

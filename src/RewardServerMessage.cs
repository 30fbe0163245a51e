/*
 * Decodes a reward sent by the server, checks it against a base64 JSON receipt, and lets
 * CheckForReward award it and claim it. Deserialise collects either one prize or a list and marks
 * the message invalid if any prize is invalid. It then validates the receipt against the first
 * prize and reads where the reward came from. CheckForReward walks the reward states in a
 * collection, awards every qualifying message, and saves the game state once if anything was
 * claimed.
 */
using System.Collections.Generic;
using System.Linq;
using LanbeTia.Unity.Json;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class RewardServerMessage : ServerMessage
    {
        #region Variables
        /// <summary>
        /// Set from the auto key; CheckForReward awards a message only when this is true.
        /// </summary>
        private bool m_AutoClaim;
        private string m_Receipt;
        private int m_Version;
        #endregion

        #region Construct
        public RewardServerMessage()
        {
            Type = ServerMessageType.Reward;
            m_AutoClaim = false;
            m_Version = 0;
            m_Receipt = string.Empty;
            IsValid = false;

            Prizes = new List<Prize>();
            IsPrize = false;

            Location = RewardFrom.Support;
            LocationValues = new List<string>();
        }
        #endregion

        #region Properties
        #region Statics
        /// <summary>
        /// Prize types whose receipt check compares the numeric Amount rather than the Value
        /// string.
        /// </summary>
        private static readonly List<RewardType> AmountTypes = new List<RewardType>()
        {
            RewardType.Soft,
            RewardType.Hard,
            RewardType.Energy
        };
        #endregion

        public bool IsValidVersion
        {
            // A receipt whose app version is newer than the running one fails this check, so its
            // reward is not auto-claimed.
            get { return m_Version <= Game.VersionInt; }
        }

        public bool IsValid { get; private set; }

        public List<Prize> Prizes { get; private set; }

        public bool IsPrize { get; private set; }

        public RewardFrom Location { get; private set; }

        public List<string> LocationValues { get; private set; }
        #endregion
        
        #region Deserialise
        public override void Deserialise(JsonObject json)
        {
            base.Deserialise(json);

            IsValid = true;

            //Get the auto claim, the version and the receipt to compare later
            json.Try("auto", obj => { m_AutoClaim = obj.Boolean; });
            
            // Without a list key the whole object is parsed as one prize and IsPrize stays false.
            // With a list key, IsPrize becomes true, which DeserialiseReceipt reads, so this step
            // must run before the receipt check.
            if (!json.Contains("list"))
            {
                Prizes.Add(json.To<Prize>());
            }
            else
            {
                json.Try("list", obj => { Prizes = obj.ToList<Prize>(); });

                IsPrize = true;
            }

            //Make sure all the prizes are valid
            for (int i = 0; i < Prizes.Count; i++)
            {
                if (!Prizes[i].IsValid)
                {
                    IsValid = false;
                    break;
                }
            }
            
            //Now deserialise the receipt to ensure it matches the prize amount
            if (IsValid)
            {
                // The receipt is checked against the first prize only. For a list, the check
                // ignores the prize and only needs v to read as 0.
                IsValid = DeserialiseReceipt(json, Prizes[0]);
            }

            //Expose the location from
            if (json.Contains("loc"))
            {
                Location = json["loc"].String.ParseEnum<RewardFrom>(false);

                if (json.Contains("locVal"))
                {
                    LocationValues = json["locVal"].ToListString();
                }
            }
            else
            {
                // A missing loc key means the reward is treated as coming from support, with a
                // single default location value.
                Location = RewardFrom.Support;
                LocationValues.Add("default");
            }
        }

        private bool DeserialiseReceipt(JsonObject json, Prize prize)
        {
            json.Try("receipt", obj => { m_Receipt = obj.String; });

            if (!string.IsNullOrEmpty(m_Receipt))
            {
                JsonObject receipt = m_Receipt.DecodeStringFromBase64().ParseJson();

                string vString = string.Empty;
                int vInt = -1;

                string appVersion = string.Empty;

                receipt.Try("a", obj => { appVersion = obj.String; });
                receipt.Try("v", obj => { vString = obj.String; });
                receipt.Try("v", obj => { vInt = obj.Int; });

                m_Version = appVersion.GetVersionInt();

                // For example, a Soft prize with Amount 500 gives check "500", so a single-prize
                // receipt must carry v "500"; other prize types are compared by their Value.
                string check = AmountTypes.Contains(prize.Type) ? prize.Amount.ToString() : prize.Value;

                if (!IsPrize)
                {
                    return (vString == check);
                }
                else
                {
                    return (vInt == 0);
                }
            }

            return false;
        }
        #endregion

        public static void CheckForReward(MessageStateCollection collection, System.Action onClaimed)
        {
            bool claimed = false;

            List<MessageState> claims = collection.Messages.FindAll(f => f.Type == MessageAreaType.Reward);

            for (int i = 0; i < claims.Count; i++)
            {
                RewardServerMessage message = claims[i].GetRewardMessage();

                // A null from GetRewardMessage skips the entry. A message is awarded only when it
                // is valid, not from a newer version, set to auto-claim and not already claimed,
                // so calling this again does not award it twice.
                if (message != null)
                {
                    //Confirm validity before claim
                    if (message.IsValid && message.IsValidVersion && message.m_AutoClaim && claims[i].Status != MessageStatus.Claimed)
                    {
                        //Award the rewards
                        for (int j = 0; j < message.Prizes.Count; j++)
                        {
                            Reward reward = message.Prizes[j].Reward;
                            reward.Award();
                        }

                        //Mark the message as claimed
                        collection.ClaimMessage(claims[i].Id);
                        claimed = true;
                    }
                }
            }

            // The callback and both saves run once per call, after all claims, and only if
            // something was claimed; AttemptedReward is set either way.
            if (claimed)
            {
                onClaimed.AttemptInvoke();
                //Save this response to the server, and to the cache
                GameState.SaveToCache(false);
                GameState.SaveToServer(null);
            }

            GameState.AttemptedReward = true;
        }
    }
}

/*
 * Static helpers that each build a MessageState for one message area, attach item data, and for
 * some areas force the display text. Info builds its title and summaries from the
 * "message-info-title-", "-short-" and "-long-" keys plus the info id. CustomInfo uses the given
 * text directly and is the only helper that passes false to the constructor. Reward stores the raw
 * JSON, parses it as a RewardServerMessage, and when the message is valid builds a long summary
 * from a location line and a comma-separated prize list.
 */
using System.Collections.Generic;
using System.Text;
using LanbeTia.Unity.Json;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public static class MessageFactory
    {
        public static MessageState Friend(string userId, string username, MessageStatus state)
        {
            MessageState m = new MessageState(MessageAreaType.Friend, true);

            m.SetShortSummary(username);
            m.SetLongSummary(username);
            m.SetStatus(state);

            // The item is a two-element list with the user id first and the username second.
            m.SetItem(new List<string>()
            {
                userId,
                username
            });

            return m;
        }

		public static MessageState DisciplineUnlock()
		{
			return new MessageState(MessageAreaType.Discipline, true);
		}

        public static MessageState Welcome()
        {
            MessageState m = new MessageState(MessageAreaType.Welcome, true);
            m.SetItem("welcome");

            return m;
        }

        public static MessageState Cheat()
        {
            MessageState m = new MessageState(MessageAreaType.Cheat, true);
            m.SetItem("win");

            return m;
        }

        public static MessageState Info(string info)
        {
            MessageState m = new MessageState(MessageAreaType.Info, true);
            m.SetItem(info);
            m.ForceName(Singleton<Localiser>.Instance.Localise("message-info-title-" + info));
            m.ForceShortSummary(Singleton<Localiser>.Instance.Localise("message-info-short-" + info));
            m.ForceLongSummary(Singleton<Localiser>.Instance.Localise("message-info-long-" + info));

            return m;
        }

        public static MessageState CustomInfo(string title, string shortSummary, string longSummary)
        {
            MessageState m = new MessageState(MessageAreaType.CustomInfo, false);
            m.SetItem(title);
            m.SetItem(shortSummary);
            m.SetItem(longSummary);
            m.ForceName(title);
            m.ForceShortSummary(shortSummary);
            m.ForceLongSummary(longSummary);

            return m;
        }

        public static MessageState BrokenReward(string json)
        {
            MessageState m = new MessageState(MessageAreaType.BrokenReward, true);
            m.SetItem(json);

            return m;
        }

        /// <summary>
        /// The JsonObject overloads serialise to a string, so the stored item is always raw JSON
        /// text.
        /// </summary>
        public static MessageState BrokenReward(LanbeTia.Unity.Json.JsonObject json)
        {
            return BrokenReward(json.ToString());
        }

        public static MessageState Reward(LanbeTia.Unity.Json.JsonObject json, MessageStatus status)
        {
            return Reward(json.ToString(), status);
        }

        public static MessageState Reward(string jsonString, MessageStatus status)
        {
            MessageState m = new MessageState(MessageAreaType.Reward, true);

            // Status and item are set before parsing, so a message whose JSON is not valid still
            // keeps them but gets no forced long summary.
            m.SetStatus(status);
            m.SetItem(jsonString);

            RewardServerMessage message = jsonString.ParseJson().To<RewardServerMessage>();

            if (message.IsValid)
            {
                string topText = string.Empty;

                switch (message.Location)
                {
                    case RewardFrom.League:

                        // For a league, LocationValues[0] selects the division name key and
                        // LocationValues[1] is passed as the second format argument.
                        string divStr = Singleton<Localiser>.Instance.Localise("leaderboardleague-name-" + message.LocationValues[0]);

                        topText = Singleton<Localiser>.Instance.Localise("message-reward-league", divStr, message.LocationValues[1]);

                        break;

                    case RewardFrom.Tournament:

                        topText = Singleton<Localiser>.Instance.Localise("message-reward-tournament", message.LocationValues[0], message.LocationValues[1]);

                        break;

                    case RewardFrom.Minigame:

                        topText = Singleton<Localiser>.Instance.Localise("message-reward-minigame", message.LocationValues[0]);

                        break;

                    case RewardFrom.Support:

                        topText = Singleton<Localiser>.Instance.Localise("message-reward-support-" + message.LocationValues[0]);
                        break;
                }

                StringBuilder rewards = new StringBuilder();

                // Two prizes yield "first, second", where each part is localised from
                // "message-reward-<lowercased type>" with that reward's summary as the argument.
                for (int i = 0; i < message.Prizes.Count; i++)
                {
                    Reward reward = message.Prizes[i].Reward;

                    if (i > 0)
                    {
                        rewards.Append(", ");
                    }

                    //Localize the word given the reward type
                    string local = Singleton<Localiser>.Instance.Localise("message-reward-" + reward.Type.ToString().ToLower(), reward.Summary);

                    rewards.Append(local);
                }

                // A location that matches no case leaves topText empty, so the summary then begins
                // with the two line breaks.
                m.ForceLongSummary(topText + "\n\n" + Singleton<Localiser>.Instance.Localise("message-reward-long", rewards.ToString()));
            }


            return m;
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The user ids in each of the user's friend lists.
    /// </summary>
    public class FriendState : UserSaveState
    {
        #region Constants
        /// <summary>The most friends a user may have.</summary>
        public const int MaxFriends = 50;
        #endregion

        #region Fields
        private Dictionary<FriendList, List<string>> m_Lists;
        #endregion

        #region Constructors
        public FriendState()
        {
            m_Lists = new Dictionary<FriendList, List<string>>();
        }
        #endregion

        #region Properties
        public bool IsMax { get { return Get(FriendList.Friend).Count >= MaxFriends; } }
        #endregion

        #region Methods
        /// <summary>Whether the id is in any list.</summary>
        public bool Contains(string id)
        {
            return Contains(FriendList.All, id);
        }

        /// <summary>Whether the id is in the list (All: in any list).</summary>
        public bool Contains(FriendList list, string id)
        {
            return list == FriendList.All ? m_Lists.Values.Any(l => l.Contains(id)) : Get(list).Contains(id);
        }

        /// <summary>Adds the id to the list; checkServer also sends the change to the server.</summary>
        public void Add(FriendList list, string id, bool checkServer = false)
        {
            if (!Get(list).Contains(id))
            {
                Get(list).Add(id);
                Changed(checkServer);
            }
        }

        public void Remove(FriendList list, string id, bool checkServer = false)
        {
            if (Get(list).Remove(id))
            {
                Changed(checkServer);
            }
        }

        /// <summary>The ids in the list.</summary>
        public List<string> Get(FriendList list)
        {
            if (!m_Lists.ContainsKey(list))
            {
                m_Lists.Add(list, new List<string>());
            }
            return m_Lists[list];
        }

        private void Changed(bool checkServer)
        {
            Save();
            if (checkServer)
            {
                GameState.SaveToServer();
            }
        }

        public override JsonObject SerialiseState()
        {
            return m_Lists.Where(l => l.Value.Count > 0).ToDictionary(l => ((int)l.Key).ToString(), l => l.Value.ToJson()).ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            m_Lists = json.Object.ToDictionary(l => (FriendList)int.Parse(l.Key), l => l.Value.ToListString());
        }
        #endregion
    }
}

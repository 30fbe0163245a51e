/*
 * Keeps a fighter's current name and the ids of the nicknames it owns, and stores both as a JSON
 * object under the short keys "n" and "o".
 */
using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The name a fighter goes by.
    /// </summary>
    public class NicknameState : FighterSaveState
    {
        #region Constructors
        /// <summary>
        /// Starts with an empty name and an empty list, so the other constructors and Add never
        /// meet a null list.
        /// </summary>
        public NicknameState()
        {
            CurrentName = string.Empty;
            Owned = new List<string>();
        }

        public NicknameState(FighterPreset preset) : this()
        {
            CurrentName = preset.Name;
        }

        public NicknameState(FighterInfo info) : this()
        {
            CurrentName = info.Name;
        }
        #endregion

        #region Properties
        public string CurrentName { get; private set; }

        /// <summary>The ids of the nicknames the fighter has been given.</summary>
        public List<string> Owned { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// Ignores an id that is already owned, so the list holds each id once and Save runs only
        /// when something was added.
        /// </summary>
        public void Add(string id)
        {
            if (!Owned.Contains(id))
            {
                Owned.Add(id);
                Save();
            }
        }

        public override JsonObject SerialiseState()
        {
            return new Dictionary<string, JsonObject> { { "n", CurrentName.ToJson() }, { "o", Owned.ToJson() } }.ToJson();
        }

        /// <summary>
        /// A key that is absent from the JSON keeps the value the constructor gave.
        /// </summary>
        public override void DeserialiseState(JsonObject json)
        {
            json.Try("n", obj => CurrentName = obj.String);
            json.Try("o", obj => Owned = obj.ToListString());
        }
        #endregion
    }
}

using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A fighter's decks of moves, kept as read.
    /// </summary>
    public class DeckStateCollection : FighterSaveState
    {
        #region Fields
        private JsonObject m_Decks;
        #endregion

        #region Constructors
        public DeckStateCollection()
        {
        }

        /// <summary>The decks of a fighter of the game, saved as this state saves.</summary>
        public DeckStateCollection(FighterInfo info)
        {
            if (info.Deck != null)
            {
                Deserialise(info.Deck);
            }
        }
        #endregion

        #region Methods
        public override JsonObject SerialiseState()
        {
            return m_Decks ?? new Dictionary<string, JsonObject>().ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            m_Decks = json;
        }
        #endregion
    }
}

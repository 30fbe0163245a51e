/*
 * Builds the story map's nodes from the "nodes" JSON array, and GetNode then finds a node by its
 * id. An entry whose type is "fight" becomes a FightNode, whose cost is its energy value in Energy
 * currency. Any other entry becomes a plain GameData.
 */
using System.Collections.Generic;
using System.Linq;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The story map's nodes; a node of type "fight" is a <see cref="FightNode"/> with its number
    /// and energy cost.
    /// </summary>
    public class StoryData : IDeserialisable
    {
        #region Fields
        private List<GameData> m_Nodes = new List<GameData>();
        #endregion

        #region Methods
        public GameData GetNode(string id)
        {
            return m_Nodes.FindById(id);
        }

        public void Deserialise(JsonObject json)
        {
            // This replaces the whole list, but only when "nodes" is present.
            json.Try("nodes", obj => m_Nodes = obj.Array.Select(n => CreateNode(n)).ToList());
        }

        private static GameData CreateNode(JsonObject json)
        {
            // Unlike the other fields, "id" is read without Try. Name and type default to null,
            // and number and energy default to 0, so a fight node without "energy" costs 0 energy.
            string id = json["id"].String, name = null, type = null;
            int number = 0, energy = 0;
            json.Try("name", obj => name = obj.String);
            json.Try("type", obj => type = obj.String);
            json.Try("number", obj => number = obj.Int);
            json.Try("energy", obj => energy = obj.Int);
            return type == "fight" ? new FightNode(id, name, number, new Cost(CurrencyType.Energy, energy)) : new GameData(id, name);
        }
        #endregion
    }
}

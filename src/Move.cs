using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The move a skill plays: its name, the body parts it targets, whether it attacks or defends
    /// and the cage position it is played from.
    /// </summary>
    public class Move : IDeserialisable
    {
        #region Properties
        public string Name { get; private set; }
        public List<BodyPart> Targets { get; private set; } = new List<BodyPart>();
        public Category Category { get; private set; }
        public CagePosition Position { get; private set; } = CagePosition.Standing;
        #endregion

        #region Methods
        public void Deserialise(JsonObject json)
        {
            json.Try("name", obj => Name = obj.String);
            json.Try("targets", obj => Targets = obj.ToListEnum<BodyPart>());
            json.Try("category", obj => Category = obj.ToEnum<Category>());
            json.Try("position", obj => Position = obj.ToEnum<CagePosition>());
        }
        #endregion
    }
}

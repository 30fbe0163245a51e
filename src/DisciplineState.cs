/*
 * Saves a discipline's state as a small JSON object. Serialise writes the discipline and belt as
 * integer enum values and the order under the short keys d, b and o. Deserialise reads the same
 * keys back.
 */
using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A discipline that a fighter trains: its belt and the order it was taken up in.
    /// </summary>
    public class DisciplineState : ISerialisable, IDeserialisable
    {
        #region Constructors
        /// <summary>
        /// Starts at White, and Discipline keeps its enum default until it is set.
        /// </summary>
        public DisciplineState()
        {
            Belt = DisciplineBelt.White;
        }

        public DisciplineState(Discipline discipline) : this()
        {
            Discipline = discipline;
        }
        #endregion

        #region Properties
        public Discipline Discipline { get; private set; }
        public DisciplineBelt Belt { get; set; }
        public int Order { get; set; }
        #endregion

        #region Methods
        public JsonObject Serialise()
        {
            return new Dictionary<string, JsonObject>
            {
                { "d", ((int)Discipline).ToJson() },
                { "b", ((int)Belt).ToJson() },
                { "o", Order.ToJson() },
            }.ToJson();
        }

        public void Deserialise(JsonObject json)
        {
            // A key missing from the JSON leaves that property as it was, so an empty object gives
            // a White belt and order 0.
            json.Try("d", obj => Discipline = obj.ToEnum<Discipline>());
            json.Try("b", obj => Belt = obj.ToEnum<DisciplineBelt>());
            json.Try("o", obj => Order = obj.Int);
        }
        #endregion
    }
}

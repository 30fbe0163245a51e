using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A training session: the discipline it trains, what it costs, whether it is a gatekeeper
    /// fight, and its objectives, one a star, the hardest last.
    /// </summary>
    public class TrainingSession : GameData, IDeserialisable
    {
        #region Properties
        public DisciplineInfo Discipline { get; private set; } = new DisciplineInfo(Mmaf.Discipline.None);
        public Cost Cost { get; private set; } = new Cost(CurrencyType.Energy, 0);
        public bool IsGatekeeper { get; private set; }
        public List<TrainingObjective> Objectives { get; private set; } = new List<TrainingObjective>();
        #endregion

        #region Methods
        public virtual void Deserialise(JsonObject json)
        {
            json.Try("id", obj => m_Id = obj.String);
            json.Try("name", obj => m_Name = obj.String);
            json.Try("discipline", obj => Discipline = new DisciplineInfo(obj.ToEnum<Discipline>()));
            json.Try("cost", obj => Cost = new Cost(obj["type"].ToEnum<CurrencyType>(), obj["price"].Int));
            json.Try("gatekeeper", obj => IsGatekeeper = obj.Boolean);
            json.Try("objectives", obj => Objectives = obj.ToList<TrainingObjective>());
        }
        #endregion
    }
}

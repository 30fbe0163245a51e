using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A genome of AI weights (see <see cref="AiWeight"/>) with the fitness it earned, to be bred:
    /// cloned, crossed with another at a random point and mutated. Its text form is JSON:
    /// {"f": fitness, "g": [genes]}.
    /// </summary>
    public class GeneticAiInfo : IDeserialisable
    {
        #region Constants
        private const double MaxGene = 2d;
        private const double MutationSize = 0.5d;
        private const int MutationPercent = 10;
        #endregion

        #region Fields
        private List<double> m_Genes = new List<double>();
        #endregion

        #region Properties
        public float Fitness { get; set; }
        public AiWeight Weight { get { return new AiWeight(m_Genes); } }
        #endregion

        #region Methods
        public static GeneticAiInfo CreateRandom()
        {
            var info = new GeneticAiInfo();
            for (int i = 0; i < AiWeight.GeneCount; i++)
            {
                info.m_Genes.Add(Utilities.GetRandom(0d, MaxGene));
            }
            return info;
        }

        public GeneticAiInfo Clone()
        {
            return new GeneticAiInfo { m_Genes = m_Genes.Clone(), Fitness = Fitness };
        }

        /// <summary>Takes the other's genes from a random point to the end.</summary>
        public void Cross(GeneticAiInfo other)
        {
            for (int i = Utilities.GetRandom(1, m_Genes.Count); i < m_Genes.Count; i++)
            {
                m_Genes[i] = other.m_Genes[i];
            }
        }

        /// <summary>Moves some genes (one in ten) by up to half a point, never below zero.</summary>
        public void Mutate()
        {
            for (int i = 0; i < m_Genes.Count; i++)
            {
                if (Utilities.GetRandomBool(MutationPercent))
                {
                    m_Genes[i] = System.Math.Max(0d, m_Genes[i] + Utilities.GetRandom(-MutationSize, MutationSize));
                }
            }
        }

        public string ConvertToString()
        {
            var json = new Dictionary<string, JsonObject>();
            json.Add("f", Fitness.ToJson());
            json.Add("g", m_Genes.Extract(g => g.ToJson()).ToJson());
            return json.ToJson().ToString();
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("f", obj => Fitness = obj.Float);
            json.Try("g", obj => m_Genes = obj.Array.Extract(g => g.Double));
        }
        #endregion
    }
}

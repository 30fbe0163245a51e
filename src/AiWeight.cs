using System.Collections.Generic;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// How much an AI values a skill: per point of damage and of defence, for hitting two and
    /// three targets, and, per secondary type, its attribute and modifier. Read from a row of
    /// genes in that order, as a <see cref="GeneticAiInfo"/> holds them.
    /// </summary>
    public class AiWeight
    {
        #region Constants
        /// <summary>Damage, defence, the two target weights, then two per secondary type.</summary>
        public static readonly int GeneCount = 4 + 2 * Utilities.GetCount<SecondaryType>();
        #endregion

        #region Constructors
        public AiWeight(IList<double> genes)
        {
            Damage = genes[0];
            Defense = genes[1];
            Targets = new Tuple<double, double>(genes[2], genes[3]);
            Values = new Dictionary<SecondaryType, Tuple<double, double>>();
            var types = Utilities.GetValues<SecondaryType>();
            for (int i = 0; i < types.Count; i++)
            {
                Values[types[i]] = new Tuple<double, double>(genes[4 + 2 * i], genes[5 + 2 * i]);
            }
        }
        #endregion

        #region Properties
        public double Damage { get; private set; }
        public double Defense { get; private set; }
        public Tuple<double, double> Targets { get; private set; }
        public Dictionary<SecondaryType, Tuple<double, double>> Values { get; private set; }
        #endregion
    }
}

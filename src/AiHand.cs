using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A set of skills a <see cref="ComputerAi"/> can play together: their summed weight and the
    /// chance of choosing it, the weight plus one raised to the power of the AI's difficulty.
    /// </summary>
    public class AiHand
    {
        #region Constructors
        public AiHand(List<Skill> skills, double weight, double power)
        {
            Skills = skills;
            Weight = weight;
            Chance = Math.Pow(weight + 1d, power);
        }
        #endregion

        #region Properties
        public List<Skill> Skills { get; private set; }
        public double Weight { get; private set; }
        public double Chance { get; private set; }
        #endregion

        #region Methods
        public string GetValues(Color colour)
        {
            return ("W " + Weight.ToString("N2") + " - C " + Chance.ToString("N2")).Recolour(colour);
        }
        #endregion
    }
}

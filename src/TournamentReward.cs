/*
 * One reward band: a list of prizes for finishing places from min to max, read from the list, min
 * and max JSON fields.
 */
using System.Collections.Generic;
using LanbeTia.Unity.Json;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    public class TournamentReward : IDeserialisable
    {
        #region Constants and Enums

        #endregion

        #region Properties

        public List<Prize> Prizes { get { return m_Prizes.Clone(); } }

        #endregion

        #region Fields

        List<Prize> m_Prizes;

        int m_Min;
        int m_Max;

        #endregion

        #region Methods

        public bool InRange(int value)
        {
            // Both ends count: with min 1 and max 3, places 1, 2 and 3 match and place 4 does not.
            if (value >= m_Min && value <= m_Max)
                return true;
            return false;
        }
        public void Deserialise(JsonObject json)
        {
            var prizes = json["list"];
            m_Prizes = prizes.ToList<Prize>();
            m_Min = json["min"].Int;
            m_Max = json["max"].Int;
        }
        #endregion
    }
}

using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 A fighter level of the game data: the experience it takes to reach it from the level
    /// before, and the rewards given on reaching it.
    /// </summary>
    public class FighterLevel : IDeserialisable
    {
        #region Properties
        public int Exp { get; private set; }

        public List<Reward> Rewards { get; private set; }
        #endregion

        #region Methods
        public FighterLevel()
        {
            Rewards = new List<Reward>();
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("exp", obj => Exp = obj.Int);
            json.Try("rewards", obj => Rewards = obj.ToList<Reward>());
        }
        #endregion
    }
}

using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A card a fighter plays: a move with its value (damage dealt or blocked), the stamina it
    /// costs and its secondary effect, at a level. Its id is the skill's id and level, "s12-3".
    /// </summary>
    public class Skill : IDeserialisable
    {
        #region Fields
        private string m_SkillId;
        private int m_Level = 1;
        #endregion

        #region Properties
        public string Id { get { return m_SkillId + "-" + m_Level; } }
        public Move Move { get; private set; } = new Move();
        public int Value { get; private set; }
        public int Stamina { get; private set; }
        public SecondaryEffect Secondary { get; private set; } = new SecondaryEffect();
        #endregion

        #region Methods
        public bool HasTarget(BodyPart part)
        {
            return Move.Targets.Contains(part);
        }

        public bool HasActiveSecondary()
        {
            return Secondary.Attribute != SecondaryType.None;
        }

        public int GetCurrentLevel()
        {
            return m_Level;
        }

        public void SetLevel(int level)
        {
            m_Level = level;
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("id", obj => m_SkillId = obj.String);
            json.Try("level", obj => m_Level = obj.Int);
            json.Try("value", obj => Value = obj.Int);
            json.Try("stamina", obj => Stamina = obj.Int);
            json.Try("secondary", obj => Secondary = obj.To<SecondaryEffect>());
            Move = json.To<Move>();
        }
        #endregion
    }
}

using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A fighter's look: the belt colour it wears and the parts it was made with, kept as read.
    /// </summary>
    public class CustomiseState : FighterSaveState
    {
        #region Fields
        private JsonObject m_Look;
        #endregion

        #region Constructors
        public CustomiseState()
        {
            Belt = DisciplineBelt.White;
        }

        public CustomiseState(FighterPreset preset) : this()
        {
            m_Look = preset.Look;
        }

        /// <summary>The look of a fighter of the game, saved as this state saves.</summary>
        public CustomiseState(FighterInfo info) : this()
        {
            if (info.Look != null)
            {
                Deserialise(info.Look);
            }
        }
        #endregion

        #region Properties
        public DisciplineBelt Belt { get; private set; }
        #endregion

        #region Methods
        public void SetBeltColour(DisciplineBelt belt)
        {
            Belt = belt;
            Save();
        }

        public override JsonObject SerialiseState()
        {
            var json = new Dictionary<string, JsonObject> { { "b", ((int)Belt).ToJson() } };
            if (m_Look != null)
            {
                json.Add("l", m_Look);
            }
            return json.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            json.Try("b", obj => Belt = obj.ToEnum<DisciplineBelt>());
            json.Try("l", obj => m_Look = obj);
        }
        #endregion
    }
}

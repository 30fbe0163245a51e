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
            this.Belt = DisciplineBelt.White;
        }

        public CustomiseState(FighterPreset preset) : this()
        {
            this.m_Look = preset.Look;
        }

        /// <summary>The look of a fighter of the game, saved as this state saves.</summary>
        public CustomiseState(FighterInfo info) : this()
        {
            if (info.Look != null)
            {
                this.Deserialise(info.Look);
            }
        }
        #endregion

        #region Properties
        public DisciplineBelt Belt { get; private set; }
        #endregion

        #region Methods
        public void SetBeltColour(DisciplineBelt belt)
        {
            this.Belt = belt;
            this.Save();
        }

        public override JsonObject SerialiseState()
        {
            var json = new Dictionary<string, JsonObject> { { "b", ((int)this.Belt).ToJson() } };
            if (this.m_Look != null)
            {
                json.Add("l", this.m_Look);
            }
            return json.ToJson();
        }

        public override void DeserialiseState(JsonObject json)
        {
            json.Try("b", obj => this.Belt = obj.ToEnum<DisciplineBelt>());
            json.Try("l", obj => this.m_Look = obj);
        }
        #endregion
    }
}

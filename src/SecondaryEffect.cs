using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The secondary effect of a skill: its type and up to two values (a chance in percent, an
    /// amount or a multiplier, as the type reads them).
    /// </summary>
    public class SecondaryEffect : IDeserialisable
    {
        #region Properties
        public SecondaryType Attribute { get; private set; }
        public int Value1 { get; private set; }
        public int Value2 { get; private set; }
        #endregion

        #region Methods
        public void Deserialise(JsonObject json)
        {
            json.Try("type", obj => Attribute = obj.ToEnum<SecondaryType>());
            json.Try("v1", obj => Value1 = obj.Int);
            json.Try("v2", obj => Value2 = obj.Int);
        }
        #endregion
    }
}

using LanbeTia.Unity.Json;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// How a piece of equipment is shown off when it is given: the animation the fighter plays
    /// and where the camera stands.
    /// </summary>
    public class EquipmentAnimation : GameData, IDeserialisable
    {
        #region Properties
        public string AnimationName { get; private set; }
        public Vector3 Position { get; private set; }
        public Quaternion Rotation { get; private set; }
        #endregion

        #region Methods
        public void Deserialise(JsonObject json)
        {
            json.Try("id", obj => m_Id = obj.String);
            json.Try("animation", obj => AnimationName = obj.String);
            json.Try("position", obj => Position = new Vector3(obj[0].Float, obj[1].Float, obj[2].Float));
            json.Try("rotation", obj => Rotation = Quaternion.Euler(obj[0].Float, obj[1].Float, obj[2].Float));
        }
        #endregion
    }
}

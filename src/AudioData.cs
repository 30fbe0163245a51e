using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The audio table: the commentary lines.
    /// </summary>
    public class AudioData : IDeserialisable
    {
        #region Fields
        private List<CommentaryInfo> m_Commentary = new List<CommentaryInfo>();
        #endregion

        #region Methods
        /// <summary>The lines for the event, in combat or on the screens.</summary>
        public List<CommentaryInfo> GetCommentaryByType(CommType type, bool combat)
        {
            return m_Commentary.FindAll(c => c.Type == type && c.Combat == combat);
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("commentary", obj => m_Commentary = obj.ToList<CommentaryInfo>());
        }
        #endregion
    }
}

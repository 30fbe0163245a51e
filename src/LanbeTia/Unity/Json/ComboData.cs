using System.Collections.Generic;

namespace LanbeTia.Unity.Json
{
    /// <summary>
    /// An entry of a choice list (a combo box): an id, a display name, whether it is the one
    /// selected, and the entries under it.
    /// </summary>
    public class ComboData : GameData
    {
        #region Fields
        protected bool m_Selected;
        private readonly List<ComboData> m_SubData = new List<ComboData>();
        #endregion

        #region Constructors
        public ComboData(string id, string name, bool selected)
            : base(id, name)
        {
            m_Selected = selected;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The entries under this one.
        /// </summary>
        public List<ComboData> SubData { get { return m_SubData; } }
        #endregion
    }
}

using LanbeTia.Unity.Mmaf;

namespace LanbeTia.Unity
{
    /// <summary>
    /// The base of an item of game data: an id and a display name.
    /// </summary>
    public class GameData : IGameData
    {
        #region Fields
        protected string m_Id;
        protected string m_Name;
        #endregion

        #region Constructors
        public GameData()
        {
        }

        public GameData(string id, string name)
        {
            this.m_Id = id;
            this.m_Name = name;
        }
        #endregion

        #region Properties
        public virtual string Id { get { return this.m_Id; } }
        public virtual string Name { get { return this.m_Name; } }
        #endregion
    }
}

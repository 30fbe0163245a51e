namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A department of the shop.
    /// </summary>
    public class Department : GameData
    {
        #region Constructors
        public Department(string id, string name) : base(id, name)
        {
        }
        #endregion
    }
}

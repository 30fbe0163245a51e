namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The discipline a training session trains.
    /// </summary>
    public class DisciplineInfo
    {
        #region Constructors
        public DisciplineInfo(Discipline type)
        {
            Type = type;
        }
        #endregion

        #region Properties
        public Discipline Type { get; private set; }
        #endregion
    }
}

namespace LanbeTia.Unity.Mmaf
{
    public partial class Data
    {
        #region Fields
        private AudioData m_Audio;
        #endregion

        #region Properties
        /// <summary>The audio table, read from Data/Audio on first use.</summary>
        public AudioData Audio { get { return m_Audio ?? (m_Audio = Load<AudioData>("Data/Audio")); } }
        #endregion
    }
}

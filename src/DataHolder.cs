/*
 * Each table's path defaults to its name under Data/. When Data.Initialise gets no holder it
 * builds a new one, so the tables load from these defaults.
 */
using System;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Names the plain JSON resources that <see cref="Data"/> loads its tables from.
    /// </summary>
    [Serializable]
    public class DataHolder
    {
        #region Fields
        /// <summary>
        /// SerializeField lets Unity store these private paths with the object that holds this
        /// class, and stored values replace the initial ones.
        /// </summary>
        [SerializeField]
        private string m_Fighter = "Data/Fighter";
        [SerializeField]
        private string m_Rewards = "Data/Rewards";
        [SerializeField]
        private string m_Stock = "Data/Stock";
        [SerializeField]
        private string m_Achievements = "Data/Achievements";
        [SerializeField]
        private string m_Story = "Data/Story";
        [SerializeField]
        private string m_Tutorial = "Data/Tutorial";
        [SerializeField]
        private string m_Training = "Data/Training";
        #endregion

        #region Properties
        /// <summary>
        /// The paths are read-only here; only serialization or the defaults set them.
        /// </summary>
        public string Fighter { get { return m_Fighter; } }
        public string Rewards { get { return m_Rewards; } }
        public string Stock { get { return m_Stock; } }
        public string Achievements { get { return m_Achievements; } }
        public string Story { get { return m_Story; } }
        public string Tutorial { get { return m_Tutorial; } }
        public string Training { get { return m_Training; } }
        #endregion
    }
}

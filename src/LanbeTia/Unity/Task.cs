using System;
using LanbeTia.Unity.Mmaf;

namespace LanbeTia.Unity
{
    /// <summary>
    /// Calls back once it has been incremented a given number of times.
    /// </summary>
    public class Task
    {
        #region Fields
        private readonly int m_Count;
        private readonly Action m_Callback;
        private int m_Current;
        #endregion

        #region Constructors
        public Task(int count, Action callback)
        {
            m_Count = count;
            m_Callback = callback;
        }
        #endregion

        #region Properties
        public bool IsComplete { get { return m_Current >= m_Count; } }
        #endregion

        #region Methods
        /// <summary>Counts one step; the callback runs on the last.</summary>
        public void Increment()
        {
            m_Current++;
            if (m_Current == m_Count)
            {
                m_Callback.AttemptInvoke();
            }
        }
        #endregion
    }
}

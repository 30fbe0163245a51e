using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Listens for log messages within the game.
    /// </summary>
    public class LogDisplay : MonoBehaviour
    {
        /// <summary>
        /// Subscribe to log received callback.
        /// </summary>
        void OnEnable()
        {
            // Subscribes in OnEnable and unsubscribes in OnDisable, so a disabled display gets no
            // log callbacks.
            Application.logMessageReceived += HandleLog;
        }

        /// <summary>
        /// Unsubscribe to log received callback.
        /// </summary>
        void OnDisable()
        {
            Application.logMessageReceived -= HandleLog;
        }

        /// <summary>
        /// Handles the log.
        /// </summary>
        /// <param name="logString">The log string.</param>
        /// <param name="stackTrace">The stack trace.</param>
        /// <param name="type">The type.</param>
        private void HandleLog(string logString, string stackTrace, LogType type)
        { }

        /// <summary>
        /// Writes a warning, which reaches HandleLog through the log callback while the display is
        /// enabled.
        /// </summary>
        public void Test()
        {
            Debug.LogWarning("Test Button Pressed");
        }
    }
}

/*
 * Keeps a rolling log of the latest breadcrumbs and the current tutorial stage in static state
 * shared by the whole app; LeaveBreadcrumb also writes each breadcrumb to the Unity log.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Keeps what a crash report should tell: the tutorial stage and the last breadcrumbs left.
    /// </summary>
    public static class Debugger
    {
        #region Constants
        private const int MaxBreadcrumbs = 20;
        #endregion

        #region Fields
        private static readonly List<string> s_Breadcrumbs = new List<string>();
        #endregion

        #region Properties
        public static TutorialStage Tutorial { get; private set; }
        public static List<string> Breadcrumbs { get { return s_Breadcrumbs.Clone(); } }
        #endregion

        #region Methods
        public static void SetTutorial(TutorialStage stage)
        {
            Tutorial = stage;
        }

        public static void LeaveBreadcrumb(string breadcrumb)
        {
            // When full, the oldest entry is dropped before adding, so the list never exceeds 20:
            // the 21st call removes the first breadcrumb and keeps the second to the twenty-first.
            if (s_Breadcrumbs.Count >= MaxBreadcrumbs)
            {
                s_Breadcrumbs.RemoveAt(0);
            }
            s_Breadcrumbs.Add(breadcrumb);
            Debug.Log("Breadcrumb: " + breadcrumb);
        }
        #endregion
    }
}

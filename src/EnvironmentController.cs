using UnityEngine;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 The root of an environment scene (the place shown behind the screens): holds the
    /// camera points, scroll paths and minigame sets, found by name below it. Each environment has its own
    /// subclass, and its scene is named after it, "Controller" becoming "Environment".
    /// </summary>
    public class EnvironmentController : MonoBehaviour
    {
        #region Methods
        /// <summary>The scene of the environment of that type name, e.g. GymController is in GymEnvironment.</summary>
        public static string GetSceneName(string environment)
        {
            const string Suffix = "Controller";
            return environment.EndsWith(Suffix) ? environment.Substring(0, environment.Length - Suffix.Length) + "Environment" : environment;
        }

        /// <summary>The path of that name below the environment, or null.</summary>
        public MonoBehaviour GetPath(string name)
        {
            return transform.FindComponent<MonoBehaviour>(name);
        }

        /// <summary>
        /// Where the session's minigame is set (its player and partners below it): the child
        /// "Minigames/&lt;discipline&gt;/&lt;minigame type&gt;", else "Minigames/&lt;discipline&gt;".
        /// </summary>
        public Transform GetMinigameRootForCurrentSession(MinigameSession session, Discipline discipline)
        {
            Transform root = transform.Find("Minigames/" + discipline);
            return root != null ? root.Find(session.Type.ToString()) ?? root : null;
        }
        #endregion
    }
}

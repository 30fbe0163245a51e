using System.Linq;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The training session being played and the result of its attempt (a minigame's score),
    /// which earns a star for each objective it reaches.
    /// </summary>
    public class TrainingInfo : Singleton<TrainingInfo>
    {
        #region Properties
        public TrainingSession Session { get; set; }
        public int Score { get; set; }

        /// <summary>Whether the session is a sparring fight rather than a minigame.</summary>
        public bool IsSparring { get { return Session != null && !(Session is MinigameSession); } }
        #endregion

        #region Methods
        /// <summary>The stars of the attempt; reset clears the attempt for the next one.</summary>
        public int GetStarsAwarded(bool reset)
        {
            int stars = Session == null ? 0 : Session.Objectives.Count(o => Score >= o.Value);
            if (reset)
                Score = 0;
            return stars;
        }
        #endregion
    }
}

/*
 * Holds the achievement table read from JSON and advances the user's achievement states after a
 * training session. UpdateActive adds one to each active, incomplete achievement that counts the
 * session, completes those reaching Max, then re-initialises the user's states.
 */
using System.Collections.Generic;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The achievement table.
    /// </summary>
    public class AchievementData : IDeserialisable
    {
        #region Constructors
        public AchievementData()
        {
            // Starts empty, so the list is not null before Deserialise runs.
            Achievements = new List<Achievement>();
        }
        #endregion

        #region Properties
        public List<Achievement> Achievements { get; private set; }
        #endregion

        #region Methods
        public Achievement GetAchievement(string id)
        {
            return Achievements.FindById(id);
        }

        /// <summary>
        /// Counts a finished training session towards the user's active achievements, completes
        /// those that reach their count, and starts tracking the ones that these open.
        /// </summary>
        public void UpdateActive(TrainingSession session)
        {
            var states = GameState.User.Achievements;
            foreach (var achievement in states.GetActive())
            {
                // An achievement with no session named counts every session.
                if (!states.CheckComplete(achievement) && (string.IsNullOrEmpty(achievement.Session) || achievement.Session == session.Id))
                {
                    var state = states.UpdateRequirements(achievement.Id, 1, achievement.Max);
                    // With Max 3 and two sessions counted before, this one brings Progress to 3
                    // and completes it.
                    if (state.Progress >= achievement.Max)
                    {
                        states.Complete(achievement.Id);
                    }
                }
            }
            // Called once, after every count and completion in the loop.
            states.Initialise();
        }

        public void Deserialise(JsonObject json)
        {
            json.Try("achievements", obj => Achievements = obj.ToList<Achievement>());
        }
        #endregion
    }
}

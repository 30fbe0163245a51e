using System.Collections;
using UnityEngine;
using LanbeTia.Unity.Json;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// The game's data tables, read from the plain JSON resources that a <see cref="DataHolder"/>
    /// names. Other tables live in partial files beside this one.
    /// </summary>
    public partial class Data : Singleton<Data>
    {
        #region Properties
        public FighterData Fighter { get; private set; }
        public RewardData Rewards { get; private set; }
        public StockData Stock { get; private set; }
        public AchievementData Achievements { get; private set; }
        public StoryData Story { get; private set; }
        public TutorialData Tutorial { get; private set; }
        public TrainingData Training { get; private set; }
        #endregion

        #region Methods
        /// <summary>Loads the tables, one a frame.</summary>
        public IEnumerator Initialise(DataHolder holder)
        {
            holder = holder ?? new DataHolder();
            Rewards = Load<RewardData>(holder.Rewards);
            yield return null;
            Fighter = Load<FighterData>(holder.Fighter);
            yield return null;
            Stock = Load<StockData>(holder.Stock);
            yield return null;
            Achievements = Load<AchievementData>(holder.Achievements);
            yield return null;
            Story = Load<StoryData>(holder.Story);
            yield return null;
            Tutorial = Load<TutorialData>(holder.Tutorial);
            yield return null;
            Training = Load<TrainingData>(holder.Training);
        }

        /// <summary>Reads a table from its resource; an empty table when the resource is missing.</summary>
        private static T Load<T>(string path) where T : IDeserialisable, new()
        {
            var json = Utilities.LoadJson(path);
            if (json == null)
            {
                Debug.LogError("Data not found: " + path);
                return new T();
            }
            return json.To<T>();
        }
        #endregion
    }
}

using System;

namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// 『Mmaf』 Dialog of the quests: lists the user's open quests; claiming a complete one gives
    /// its reward and raises <see cref="QuestClaimed"/>.
    /// </summary>
    public class QuestDialog : Dialog
    {
        #region Events
        public event Action QuestClaimed = () => { };
        #endregion

        #region Fields
        private QuestTilePanel m_Quests;
        #endregion

        #region Methods
        protected override void Awake()
        {
            base.Awake();
            m_Quests = GetComponentInChildren<QuestTilePanel>();
            m_Quests.Selected += OnQuestSelected;
        }

        protected override void Start()
        {
            base.Start();
            Populate();
        }

        private void Populate()
        {
            m_Quests.Populate(GameState.User.Quests.Open, TransitionDirection.None, null);
        }

        /// <summary>Only a complete quest shows the claim button that selects its tile.</summary>
        private void OnQuestSelected(QuestTile tile)
        {
            CanvasSingleton<Dialogger>.Instance.Reward().Initialise(tile.Item);
            QuestClaimed();
            Populate();
        }
        #endregion
    }
}

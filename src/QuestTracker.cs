namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// Moves the open quests on from the game state: each follows one count, named by its stat
    /// ("level" and "wins" of the current fighter, "sessions" played by the user).
    /// </summary>
    public static class QuestTracker
    {
        #region Methods
        public static void UpdateGameState()
        {
            UserProfile user = GameState.User;
            FighterProfile fighter = GameState.Fighter;
            foreach (Quest quest in user.Quests.Open)
            {
                switch (quest.Stat)
                {
                    case "level": if (fighter != null) { quest.Track(fighter.State.Level); } break;
                    case "wins": if (fighter != null) { quest.Track(fighter.State.Wins); } break;
                    case "sessions": quest.Track(user.FirstTime.PlaySessions); break;
                }
            }
        }
        #endregion
    }
}

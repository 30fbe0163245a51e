/*
 * Holds the string identifiers for 25 achievements and 9 leaderboards as constants, so other code
 * refers to each by a compiler-checked name instead of a repeated literal. Every name starts with
 * achievement_ or leaderboard_, and every value follows the same pattern: for
 * achievement_yellow_belt the value is YOUR_ACHIEVEMENT_ID_ followed by YELLOW_BELT.
 */
namespace mmaf
{
    /// <summary>
    /// Static, so it cannot be instantiated; the members are const, so their text is copied into
    /// each call site at compile time, and code compiled in another assembly keeps the old text
    /// until rebuilt.
    /// </summary>
    public static class GPGSIds
    {
        /// <summary>
        /// Members are not sorted, and achievement and leaderboard entries are mixed, so the name
        /// prefix is the only grouping.
        /// </summary>
        public const string achievement_second_rounder = "YOUR_ACHIEVEMENT_ID_SECOND_ROUNDER";
        public const string achievement_i_must_break_you = "YOUR_ACHIEVEMENT_ID_I_MUST_BREAK_YOU";
        public const string achievement_yellow_belt = "YOUR_ACHIEVEMENT_ID_YELLOW_BELT";
        public const string achievement_a_true_underdog_story = "YOUR_ACHIEVEMENT_ID_A_TRUE_UNDERDOG_STORY";
        public const string achievement_jack_of_all_trades = "YOUR_ACHIEVEMENT_ID_JACK_OF_ALL_TRADES";
        public const string achievement_hell_for_leather = "YOUR_ACHIEVEMENT_ID_HELL_FOR_LEATHER";
        public const string achievement_rock_n_roll = "YOUR_ACHIEVEMENT_ID_ROCK_N_ROLL";
        public const string achievement_death_touch = "YOUR_ACHIEVEMENT_ID_DEATH_TOUCH";
        public const string achievement_green_belt = "YOUR_ACHIEVEMENT_ID_GREEN_BELT";
        /// <summary>
        /// Leaderboard values begin with YOUR_LEADERBOARD_ID_, matching the leaderboard_ prefix of
        /// the name.
        /// </summary>
        public const string leaderboard_tristar = "YOUR_LEADERBOARD_ID_TRISTAR";
        public const string achievement_cursed = "YOUR_ACHIEVEMENT_ID_CURSED";
        public const string leaderboard_elite_mma = "YOUR_LEADERBOARD_ID_ELITE_MMA";
        public const string leaderboard_team_nova_unio = "YOUR_LEADERBOARD_ID_TEAM_NOVA_UNIO";
        public const string leaderboard_team_samurai = "YOUR_LEADERBOARD_ID_TEAM_SAMURAI";
        public const string achievement_knockout_artist = "YOUR_ACHIEVEMENT_ID_KNOCKOUT_ARTIST";
        public const string achievement_first_rounder = "YOUR_ACHIEVEMENT_ID_FIRST_ROUNDER";
        public const string leaderboard_grapplers_quest = "YOUR_LEADERBOARD_ID_GRAPPLERS_QUEST";
        public const string achievement_bloodsport = "YOUR_ACHIEVEMENT_ID_BLOODSPORT";
        public const string leaderboard_all_fighters = "YOUR_LEADERBOARD_ID_ALL_FIGHTERS";
        public const string achievement_contender = "YOUR_ACHIEVEMENT_ID_CONTENDER";
        public const string achievement_friendly_dispute = "YOUR_ACHIEVEMENT_ID_FRIENDLY_DISPUTE";
        public const string achievement_buddy_brawl = "YOUR_ACHIEVEMENT_ID_BUDDY_BRAWL";
        public const string leaderboard_london_shootfighters = "YOUR_LEADERBOARD_ID_LONDON_SHOOTFIGHTERS";
        public const string leaderboard_sbg = "YOUR_LEADERBOARD_ID_SBG";
        public const string achievement_orange_belt = "YOUR_ACHIEVEMENT_ID_ORANGE_BELT";
        public const string leaderboard_american_top_team = "YOUR_LEADERBOARD_ID_AMERICAN_TOP_TEAM";
        public const string achievement_blue_belt = "YOUR_ACHIEVEMENT_ID_BLUE_BELT";
        public const string achievement_purple_belt = "YOUR_ACHIEVEMENT_ID_PURPLE_BELT";
        public const string achievement_third_rounder = "YOUR_ACHIEVEMENT_ID_THIRD_ROUNDER";
        public const string achievement_slaying_werewolves_since_2016 = "YOUR_ACHIEVEMENT_ID_SLAYING_WEREWOLVES_SINCE_2016";
        public const string achievement_loser = "YOUR_ACHIEVEMENT_ID_LOSER";
        public const string achievement_red_belt = "YOUR_ACHIEVEMENT_ID_RED_BELT";
        public const string achievement_midas_touch = "YOUR_ACHIEVEMENT_ID_MIDAS_TOUCH";
        /// <summary>
        /// A new entry needs its name prefix and value pattern kept in step by hand, since nothing
        /// checks one against the other.
        /// </summary>
        public const string achievement_one_trick_pony = "YOUR_ACHIEVEMENT_ID_ONE_TRICK_PONY";
    }
}

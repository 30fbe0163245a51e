/*
 * Holds one fight's setup and outcome. Each constructor wraps both profiles in new MatchFighter
 * objects and starts an empty MatchResult. Location and the sponsored-tournament flag can still be
 * changed afterwards through their setters.
 */
namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// A fight between the player and an opponent: its type, where it was started from, the two
    /// fighters and the result.
    /// </summary>
    public class Match
    {
        #region Constructors
        /// <summary>
        /// Gives a PvE match with no location and null profiles, so both fighters exist but carry
        /// no profile.
        /// </summary>
        public Match() : this(MatchType.PvE, GameLocation.None, null, null)
        {
        }

        public Match(MatchType type, GameLocation location, FighterProfile player, FighterProfile opponent)
        {
            Type = type;
            Location = location;
            Player = new MatchFighter(player);
            Opponent = new MatchFighter(opponent);
            Result = new MatchResult();
        }
        #endregion

        #region Properties
        public MatchType Type { get; private set; }
        public GameLocation Location { get; private set; }
        /// <summary>
        /// False until SetIsSponsoredTournament is called, since neither constructor sets it.
        /// </summary>
        public bool IsSponsoredTournament { get; private set; }
        public MatchFighter Player { get; private set; }
        public MatchFighter Opponent { get; private set; }
        public MatchResult Result { get; private set; }
        #endregion

        #region Methods
        public void SetLocation(GameLocation location)
        {
            Location = location;
        }

        public void SetIsSponsoredTournament(bool sponsored)
        {
            IsSponsoredTournament = sponsored;
        }
        #endregion
    }
}

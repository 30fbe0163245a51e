/*
 * Holds the game's enumerations. Every member carries an explicit integer, so adding a member
 * never renumbers the others, but changing a value changes what any stored or cast integer means.
 * A type whose zero member is not None still defaults to that zero member; for example, an unset
 * AiType reads as Hardest.
 */
namespace LanbeTia.Unity.Mmaf
{
    /// <summary>
    /// None is 0, so a default-initialised field reads as no account state rather than Guest.
    /// </summary>
    public enum AccountState
    {
        None   = 0,
        Guest  = 1,
        Active = 2,
    }

    /// <summary>
    /// Among values 0 to 4 a larger value names an easier setting. The members from Rand 5 onward
    /// do not continue that scale. Hardest is the default.
    /// </summary>
    public enum AiType
    {
        Hardest          = 0,
        Hard             = 1,
        Medium           = 2,
        Easy             = 3,
        Easiest          = 4,
        Rand             = 5,
        Agressive        = 6,
        Fixed            = 7,
        Thoughtful       = 8,
        EasyThoughtful   = 9,
        MediumThoughtful = 10,
        HardThoughtful   = 11,
        Calculating      = 12,
    }

    /// <summary>
    /// Player and opponent variants sit on adjacent values, such as KickboxingSwingBarPlayer 11 and
    /// KickboxingSwingBarOpponent 12. The player member is not always odd, though: CombatVsPlayer
    /// is 36. So parity alone does not separate the two sides.
    /// </summary>
    public enum AnimatorType
    {
        None                       = 0,
        Coach                      = 1,
        Combat                     = 2,
        Announcer                  = 3,
        RingGirl                   = 4,
        Referee                    = 5,
        ScreenIdle                 = 6,
        ShopIdle                   = 7,
        MuayThaiTapToFill          = 8,
        MuayThaiGolfBar            = 9,
        KickboxingTapToFill        = 10,
        KickboxingSwingBarPlayer   = 11,
        KickboxingSwingBarOpponent = 12,
        BoxingTapToFill            = 13,
        BoxingMatchColours         = 14,
        WrestlingGolfBarPlayer     = 15,
        WrestlingGolfBarOpponent   = 16,
        WrestlingDotToDotPlayer    = 17,
        WrestlingDotToDotOpponent  = 18,
        JuJitsuDotToDotPlayer      = 19,
        JuJitsuDotToDotOpponent    = 20,
        JuJitsuMatchColoursPlayer  = 21,
        JuJitsuMatchColoursOpponent = 22,
        CommentatorTJ              = 23,
        CommentatorJavier          = 24,
        Rewards                    = 25,
        TaleofTapes                = 26,
        FighterCreationIdle        = 27,
        AchievementIdle            = 28,
        FighterPresetIdle          = 29,
        Cameraman                  = 30,
        Pleb                       = 31,
        GroundPleb                 = 32,
        EquipmentReward            = 33,
        TrainVsCoach               = 34,
        TrainVsPlayer              = 35,
        CombatVsPlayer             = 36,
        CombatVsOpponent           = 37,
        Magazine                   = 38,
        Dancing                    = 39,
        VersusScreen               = 40,
    }

    /// <summary>
    /// None is 0, and the named arenas run from 1 to 14 without gaps.
    /// </summary>
    public enum ArenaType
    {
        None              = 0,
        Alienware         = 1,
        BadBoy            = 2,
        Bamma             = 3,
        Cellucor          = 4,
        FusionFc          = 5,
        Hayabusa          = 6,
        ImmafLarge        = 7,
        ImmafMedium       = 8,
        NorthAmericanFc   = 9,
        Pancrase          = 10,
        Resurrection      = 11,
        Superior          = 12,
        UltimateChallenge = 13,
        Wsof              = 14,
    }

    public enum BobblesType
    {
        None   = 0,
        Normal = 1,
        Story  = 2,
    }

    /// <summary>
    /// None at 0 is the default, and the three body parts take 1 to 3.
    /// </summary>
    public enum BodyPart
    {
        None  = 0,
        Head  = 1,
        Torso = 2,
        Leg   = 3,
    }

    /// <summary>
    /// Several names here also appear in ArenaType with other values. An integer cast between the
    /// two enums therefore lands on a different name.
    /// </summary>
    public enum Brand
    {
        None                = 0,
        MmaFederation       = 1,
        Alienware           = 2,
        Americana           = 3,
        BadBoy              = 4,
        Bamma               = 5,
        BattleBalm          = 6,
        BonyAcai            = 7,
        Cellucor            = 8,
        ClinchGear          = 9,
        EightLimbz          = 10,
        FightChix           = 11,
        Fuji                = 12,
        Hayabusa            = 13,
        Jaco                = 14,
        Kaobon              = 15,
        KoClothing          = 16,
        LeelaGames          = 17,
        Legacy              = 18,
        Pancrase            = 19,
        Revgear             = 20,
        SafeJawz            = 21,
        Scramble            = 22,
        SmugglingDuds       = 23,
        Wsof                = 24,
        AmericanTopTeam     = 25,
        BasRutten           = 26,
        GrapplersQuest      = 27,
        LondonShootFighters = 28,
        StraightBlastGym    = 29,
        Tristar             = 30,
        Samurai             = 31,
        NovaUniao           = 32,
        RoufusSport         = 33,
    }

    /// <summary>
    /// There is no None member, so Blue at 0 is the default.
    /// </summary>
    public enum ButtonColour
    {
        Blue   = 0,
        Dark   = 1,
        Green  = 2,
        Light  = 3,
        Purple = 4,
        Red    = 5,
        Yellow = 6,
    }

    /// <summary>
    /// The single gestures are powers of two, and the combined members are their bitwise unions:
    /// TapAndDrag 3 = Tap 1 | Drag 2, TapAndLongPress 5 = 1 | 4, and TapDragAndLongPress 7 = 1 | 2
    /// | 4. Drag with LongPress, 6, has no named member. Because the type has no Flags attribute,
    /// such a value prints as a plain number.
    /// </summary>
    public enum ButtonMask
    {
        Tap                 = 1,
        Drag                = 2,
        LongPress           = 4,
        TapAndDrag          = 3,
        TapAndLongPress     = 5,
        TapDragAndLongPress = 7,
    }

    public enum ButtonSfx
    {
        None      = 0,
        Primary   = 1,
        Secondary = 2,
        Fight     = 3,
    }

    public enum ButtonShrink
    {
        None  = 0,
        Small = 1,
        Large = 2,
    }

    /// <summary>
    /// Normal is 0, so an unset trigger reads as Normal.
    /// </summary>
    public enum ButtonTrigger
    {
        Normal     = 0,
        Pressed    = 1,
        ValidTap   = 2,
        InvalidTap = 3,
    }

    /// <summary>
    /// Each Top member plus 5 gives its Bottom counterpart: FullGuardTop 2 pairs with
    /// FullGuardBottom 7, and BackMountTop 6 with BackMountBottom 11. So 2 to 6 are the top
    /// positions and 7 to 11 the bottom ones. Standing 1 has no pair.
    /// </summary>
    public enum CagePosition
    {
        None            = 0,
        Standing        = 1,
        FullGuardTop    = 2,
        HalfGuardTop    = 3,
        SideMountTop    = 4,
        FullMountTop    = 5,
        BackMountTop    = 6,
        FullGuardBottom = 7,
        HalfGuardBottom = 8,
        SideMountBottom = 9,
        FullMountBottom = 10,
        BackMountBottom = 11,
    }

    public enum CallType
    {
        None            = 0,
        Messages        = 1,
        Connection      = 2,
        Date            = 3,
        Lobby           = 4,
        Login           = 5,
        FriendsFighters = 6,
        Save            = 7,
        Campaign        = 8,
    }

    public enum Category
    {
        None    = 0,
        Offence = 1,
        Defence = 2,
    }

    /// <summary>
    /// The base and derived forms are separate values: Request 3 and Requesting 8, Accept 4 and
    /// Accepted 9, Reject 5 and Rejected 10, Join 12 and Joining 11. A check for one never matches
    /// the other.
    /// </summary>
    public enum ChallengeState
    {
        None       = 0,
        Waiting    = 1,
        Choosing   = 2,
        Request    = 3,
        Accept     = 4,
        Reject     = 5,
        Cancelled  = 6,
        Quit       = 7,
        Requesting = 8,
        Accepted   = 9,
        Rejected   = 10,
        Joining    = 11,
        Join       = 12,
        Old        = 13,
    }

    public enum CharacterFx
    {
        Level = 0,
        Exp   = 1,
    }

    /// <summary>
    /// There is no None member, so RewardEquipment at 0 is the default.
    /// </summary>
    public enum CharacterType
    {
        RewardEquipment = 0,
        RewardMan       = 1,
        VersusMan       = 2,
        DancingMan      = 3,
        MagazineMan     = 4,
    }

    /// <summary>
    /// Random is 0, so it is the default.
    /// </summary>
    public enum CoinStatus
    {
        Random   = 0,
        Player   = 1,
        Opponent = 2,
    }

    /// <summary>
    /// Colour, ButtonColour and EquipmentColour number shared names differently. Black is 0 here
    /// but 1 in EquipmentColour, and Red is 5 here and in ButtonColour but 6 in EquipmentColour. A
    /// cast between these types therefore changes the colour.
    /// </summary>
    public enum Colour
    {
        Black          = 0,
        White          = 1,
        CornflowerBlue = 2,
        Orange         = 3,
        Green          = 4,
        Red            = 5,
        Player         = 6,
        Danger         = 7,
        DarkGrey       = 8,
    }

    public enum CombatCardFx
    {
        CardSelection = 0,
        CardWeakness  = 1,
        PerkShort     = 2,
        PerkLong      = 3,
    }

    /// <summary>
    /// Equals is 1 here but 2 in ObjectiveComparison, and the strict GreaterThan here sits at 0
    /// where ObjectiveComparison has the inclusive GreaterEquals. An integer cast between the two
    /// changes the comparison.
    /// </summary>
    public enum CommCompare
    {
        GreaterThan = 0,
        Equals      = 1,
        LessThan    = 2,
        NotEqual    = 3,
    }

    /// <summary>
    /// Values run from 0 to 29 without gaps, with None at 0 as the default.
    /// </summary>
    public enum CommCondition
    {
        None               = 0,
        Tag                = 1,
        Secondary          = 2,
        CagePosition       = 3,
        Offense            = 4,
        SecondaryTriggered = 5,
        DamageDone         = 6,
        DamageBlocked      = 7,
        DamageTaken        = 8,
        DamageDealt        = 9,
        StaminaUsed        = 10,
        DistanceMoved      = 11,
        TurnCount          = 12,
        PlayerStamina      = 13,
        OpponentStamina    = 14,
        PlayerHealth       = 15,
        OpponentHealth     = 16,
        MovesUsed          = 17,
        Remaining          = 18,
        Amount             = 19,
        Player             = 20,
        RoundCount         = 21,
        TKO                = 22,
        KO                 = 23,
        Submission         = 24,
        Points             = 25,
        Weakness           = 26,
        IsSubmission       = 27,
        Success            = 28,
        LastRound          = 29,
    }

    /// <summary>
    /// Each start/end pair sits on adjacent values with the start first: StartTurn 3 and EndTurn 4,
    /// StartRound 9 and EndRound 10, MinigameStart 14 and MinigameEnd 15.
    /// </summary>
    public enum CommType
    {
        None             = 0,
        AnimationStarted = 1,
        Impact           = 2,
        StartTurn        = 3,
        EndTurn          = 4,
        TurnTimer        = 5,
        MoveSelection    = 6,
        Lock             = 7,
        RingGirl         = 8,
        StartRound       = 9,
        EndRound         = 10,
        MatchEnd         = 11,
        General          = 12,
        RoundTimer       = 13,
        MinigameStart    = 14,
        MinigameEnd      = 15,
    }

    public enum Commentator
    {
        None = 0,
        TJ   = 1,
        Javi = 2,
    }

    /// <summary>
    /// There is no None member, so League at 0 is the default. Energy is 4 here but 2 in
    /// CurrencyType.
    /// </summary>
    public enum CooldownType
    {
        League       = 0,
        RewardZone   = 1,
        Tournament   = 2,
        Conditioning = 3,
        Energy       = 4,
        Token        = 5,
        SponsorDay   = 6,
    }

    /// <summary>
    /// Soft, Hard and Energy share the values 0, 1 and 2 with RewardType, so a cast keeps those
    /// three names. Value 3, however, is Real here but MaxEnergy in RewardType.
    /// </summary>
    public enum CurrencyType
    {
        Soft   = 0,
        Hard   = 1,
        Energy = 2,
        Real   = 3,
    }

    public enum DeckCardFx
    {
        CardNew     = 0,
        CardPickup  = 1,
        ClonePickup = 2,
        CloneDrop   = 3,
    }

    /// <summary>
    /// The values rise from AddingMove 0 through UpgradingMove 1 to Complete 2, so a numeric
    /// comparison follows declaration order.
    /// </summary>
    public enum DeckStage
    {
        AddingMove    = 0,
        UpgradingMove = 1,
        Complete      = 2,
    }

    /// <summary>
    /// There is no None member, so BlimpFist at 0 is the default.
    /// </summary>
    public enum DecorationType
    {
        BlimpFist         = 0,
        ThumpSign         = 1,
        CloudCity         = 2,
        CloudAirport1     = 3,
        CloudAirport2     = 4,
        CloudAirport3     = 5,
        BlimpAirportFist  = 6,
        BlimpAirportBeach = 7,
        RunwayFist        = 8,
        RunwayBeach       = 9,
        MmaFmSign         = 10,
        Helipad           = 11,
        Plane             = 12,
    }

    public enum Direction
    {
        None  = 0,
        Up    = 1,
        Down  = 2,
        Left  = 3,
        Right = 4,
    }

    /// <summary>
    /// None is 0, the disciplines take 1 to 9, and Misc comes last at 10.
    /// </summary>
    public enum Discipline
    {
        None       = 0,
        Basic      = 1,
        Boxing     = 2,
        Kickboxing = 3,
        Karate     = 4,
        MuayThai   = 5,
        Wrestling  = 6,
        Judo       = 7,
        JuJitsu    = 8,
        MMA        = 9,
        Misc       = 10,
    }

    /// <summary>
    /// Belts rise from White 1 to Black 9 in declaration order, so comparing two belts numerically
    /// follows that order. None at 0 sorts below every belt.
    /// </summary>
    public enum DisciplineBelt
    {
        None   = 0,
        White  = 1,
        Red    = 2,
        Orange = 3,
        Yellow = 4,
        Green  = 5,
        Blue   = 6,
        Purple = 7,
        Brown  = 8,
        Black  = 9,
    }

    /// <summary>
    /// Basic is 0, so it is the default.
    /// </summary>
    public enum DrawType
    {
        Basic           = 0,
        Ordered         = 1,
        DisciplineRules = 2,
        Deck            = 3,
    }

    /// <summary>
    /// The skin tones occupy the final block, 19 to 24, after White at 18.
    /// </summary>
    public enum EquipmentColour
    {
        None        = 0,
        Black       = 1,
        DarkBlue    = 2,
        Blue        = 3,
        Purple      = 4,
        Pink        = 5,
        Red         = 6,
        Orange      = 7,
        MidOrange   = 8,
        Yellow      = 9,
        LightYellow = 10,
        Green       = 11,
        Cyan        = 12,
        DarkGrey    = 13,
        Grey        = 14,
        LightGrey   = 15,
        DarkBrown   = 16,
        LightBrown  = 17,
        White       = 18,
        SkinLight   = 19,
        SkinFair    = 20,
        SkinTanned  = 21,
        SkinOlive   = 22,
        SkinBrown   = 23,
        SkinBlack   = 24,
    }

    /// <summary>
    /// Layers run from 0 to 22 without gaps.
    /// </summary>
    public enum EquipmentLayer
    {
        None          = 0,
        Hat           = 1,
        Hair          = 2,
        Face          = 3,
        Eyes          = 4,
        Beard         = 5,
        FaceAccessory = 6,
        TorsoInner    = 7,
        TorsoMedium   = 8,
        TorsoOuter    = 9,
        Hands         = 10,
        LegInner      = 11,
        LegOuter      = 12,
        KneeSupports  = 13,
        KneeArmour    = 14,
        AnkleSupports = 15,
        AnkleArmour   = 16,
        BodyTattoo    = 17,
        FaceTattoo    = 18,
        MouthGuard    = 19,
        Glasses       = 20,
        ArmAccessory  = 21,
        Feet          = 22,
    }

    /// <summary>
    /// Values run from 0 to 89 without gaps, so a type appended at 90 leaves every existing value
    /// unchanged.
    /// </summary>
    public enum EquipmentType
    {
        None                 = 0,
        GlovesFingerless     = 1,
        TudoShorts           = 2,
        BoardShorts          = 3,
        KickboxingPants      = 4,
        ThaiShorts           = 5,
        Leggings             = 6,
        GiPants              = 7,
        GiTopSleeved         = 8,
        GiTopSleeveless      = 9,
        Vest                 = 10,
        RashGuardShort       = 11,
        RashGuardLong        = 12,
        TeeShirt             = 13,
        HoodieSleeved        = 14,
        HoodieSleeveless     = 15,
        SweatshirtSleeved    = 16,
        SweatshirtSleeveless = 17,
        TracksuitTop         = 18,
        KneeSupports         = 19,
        AnkleSupports        = 20,
        ShinArmour1          = 21,
        ShinArmour2          = 22,
        ShinArmour3          = 23,
        ShinArmour4          = 24,
        O2Trainer            = 25,
        BaseballHat          = 26,
        Beanie               = 27,
        HeadGear             = 28,
        ElevationMask        = 29,
        Mullet               = 30,
        Afro                 = 31,
        Bushy                = 32,
        Shaved               = 33,
        CornRows             = 34,
        Spiky                = 35,
        Monk                 = 36,
        Pony                 = 37,
        SideParting          = 38,
        Short                = 39,
        BigFull              = 40,
        Bravo                = 41,
        CloseFull            = 42,
        CloseGoatee          = 43,
        FullGoatee           = 44,
        Soul                 = 45,
        AsianMoustache       = 46,
        BigFullChops         = 47,
        BigFullPI            = 48,
        BigFullWolf          = 49,
        Chinstrap            = 50,
        CloseFullChinny      = 51,
        CloseFullSides       = 52,
        CloseThinMoustache   = 53,
        SoulLong             = 54,
        Twirl                = 55,
        VikingChin           = 56,
        VikingLong           = 57,
        GiTopSleevedRolled   = 58,
        GiTopSleevedRipped   = 59,
        GiPantsRipped        = 60,
        ThaiWraps            = 61,
        Bandana              = 62,
        Beret                = 63,
        BlindFold            = 64,
        Daredevil            = 65,
        EyePatch             = 66,
        Glasses              = 67,
        HandWraps            = 68,
        HockeyMask           = 69,
        LegWraps             = 70,
        Necker               = 71,
        Undies               = 72,
        ArmWraps             = 73,
        ElbowWraps           = 74,
        Shades               = 75,
        Goggles              = 76,
        AfroBunches          = 77,
        BandanaHair          = 78,
        BigMohawk            = 79,
        SmallMohawk          = 80,
        Guile                = 81,
        BruceLee             = 82,
        Marine               = 83,
        TopKnot              = 84,
        ShirtShort           = 85,
        KungFuPants          = 86,
        Monacle              = 87,
        TopHat               = 88,
        Shoes                = 89,
    }

    /// <summary>
    /// Success is 0, so a default-initialised status reads as Success. The three failure members
    /// follow at 1 to 3.
    /// </summary>
    public enum FacebookLoginStatus
    {
        Success   = 0,
        LoginFail = 1,
        GraphFail = 2,
        MergeFail = 3,
    }

    /// <summary>
    /// There is no None member, so ReviewEnjoyed at 0 is the default.
    /// </summary>
    public enum FirstTime
    {
        ReviewEnjoyed  = 0,
        ReviewAsked    = 1,
        ShareReward    = 2,
        FreeEnergy     = 3,
        IapBought      = 4,
        MemphisShown   = 5,
        DeckBasicLevel = 6,
        DeckFull       = 7,
        LeaguesSeen    = 8,
    }

    /// <summary>
    /// This type, FriendStatus and FriendRequestState reuse names with different values. Pending is
    /// 1 here but 3 in FriendStatus, and Request is 2 in FriendStatus but 4 in FriendRequestState.
    /// Casts between these types do not keep the name.
    /// </summary>
    public enum FriendList
    {
        Friend   = 0,
        Pending  = 1,
        Requests = 2,
        Blocked  = 3,
        All      = 4,
        Npc      = 5,
    }

    public enum FriendRequestState
    {
        None    = 0,
        Accept  = 1,
        Reject  = 2,
        Cancel  = 3,
        Request = 4,
        Remove  = 5,
    }

    public enum FriendStatus
    {
        None     = 0,
        Accepted = 1,
        Request  = 2,
        Pending  = 3,
        Search   = 4,
    }

    public enum FriendType
    {
        None     = 0,
        MMAF     = 1,
        Facebook = 2,
        Platform = 3,
        Random   = 4,
        Npc      = 5,
    }

    /// <summary>
    /// Quick 2, Ranked 8 and RankedQuick 9 are three separate values. A check for Quick does not
    /// match RankedQuick.
    /// </summary>
    public enum GameLocation
    {
        None        = 0,
        Tournament  = 1,
        Quick       = 2,
        Friend      = 3,
        Sparring    = 4,
        Minigame    = 5,
        Practice    = 6,
        Story       = 7,
        Ranked      = 8,
        RankedQuick = 9,
    }

    /// <summary>
    /// Discipline is 0, so it is the default.
    /// </summary>
    public enum GateType
    {
        Discipline = 0,
        Stars      = 1,
    }

    public enum HelpshiftFaq
    {
        DailyChallenge  = 0,
        DeckStats       = 1,
        SkillPreview    = 2,
        Sponsor         = 3,
        SessionOverview = 4,
    }

    /// <summary>
    /// None at 0 comes before the three languages at 1 to 3.
    /// </summary>
    public enum LanguageType
    {
        None                = 0,
        English             = 1,
        BrazilianPortuguese = 2,
        Spanish             = 3,
    }

    /// <summary>
    /// Streak is 0, so it is the default.
    /// </summary>
    public enum LeaderboardAccoladeType
    {
        Streak = 0,
        Favour = 1,
        Health = 2,
    }

    public enum LeaderboardType
    {
        None       = 0,
        Leagues    = 1,
        Tournament = 2,
        Friends    = 3,
    }

    /// <summary>
    /// Left and right members alternate. Left takes the odd values 1, 3, 5 and 7, and right the
    /// even values 2, 4, 6 and 8. The central points follow at 9 to 12.
    /// </summary>
    public enum Locations
    {
        None       = 0,
        LeftHand   = 1,
        RightHand  = 2,
        LeftKnee   = 3,
        RightKnee  = 4,
        LeftFoot   = 5,
        RightFoot  = 6,
        LeftElbow  = 7,
        RightElbow = 8,
        Center     = 9,
        Chest      = 10,
        Neck       = 11,
        Hip        = 12,
    }

    /// <summary>
    /// None is 2, not 0. An unset field therefore reads as Unlocked, not None.
    /// </summary>
    public enum Locked
    {
        Unlocked = 0,
        Locked   = 1,
        None     = 2,
    }

    /// <summary>
    /// PvE is 0 and the default. There is no None member.
    /// </summary>
    public enum MatchType
    {
        PvE      = 0,
        PvP      = 1,
        EvE      = 2,
        Sparring = 3,
        Spectate = 4,
        Tutorial = 5,
    }

    /// <summary>
    /// Accolade is 0 and the default, and the values run to CustomInfo 13 without gaps.
    /// </summary>
    public enum MessageAreaType
    {
        Accolade       = 0,
        Challenge      = 1,
        Friend         = 2,
        Revenge        = 3,
        Tournament     = 4,
        League         = 5,
        TournamentOver = 6,
        Welcome        = 7,
        Cheat          = 8,
        Info           = 9,
        Reward         = 10,
        Discipline     = 11,
        BrokenReward   = 12,
        CustomInfo     = 13,
    }

    /// <summary>
    /// The values are Read 0, Unclaimed 1, Unread 2 and Claimed 3, so an unset status reads as
    /// Read.
    /// </summary>
    public enum MessageStatus
    {
        Read      = 0,
        Unclaimed = 1,
        Unread    = 2,
        Claimed   = 3,
    }

    public enum MinigameObject
    {
        Punchbag  = 0,
        BAS       = 1,
        Allstrike = 2,
        Opponent  = 3,
    }

    /// <summary>
    /// Perfect is 0 and Fail is 2, so a lower value is the better result and the default is
    /// Perfect.
    /// </summary>
    public enum MinigameSuccess
    {
        Perfect = 0,
        Success = 1,
        Fail    = 2,
    }

    /// <summary>
    /// TapToFill is 0, so it is the default.
    /// </summary>
    public enum MinigameType
    {
        TapToFill    = 0,
        DotToDot     = 1,
        SwingBar     = 2,
        GolfBar      = 3,
        MatchColours = 4,
    }

    public enum MovePool
    {
        None     = 0,
        Standing = 1,
        Ground   = 2,
    }

    /// <summary>
    /// There is no None member, so World at 0 is the default.
    /// </summary>
    public enum MoveType
    {
        World  = 0,
        Local  = 1,
        Anchor = 2,
    }

    /// <summary>
    /// NaggingOne to NaggingSeven take 4 to 10, so Nagging 3 plus n gives the nth member. For
    /// example, 3 + 5 = 8 is NaggingFive.
    /// </summary>
    public enum NotificationType
    {
        Energy       = 0,
        Conditioning = 1,
        Sponsor      = 2,
        Nagging      = 3,
        NaggingOne   = 4,
        NaggingTwo   = 5,
        NaggingThree = 6,
        NaggingFour  = 7,
        NaggingFive  = 8,
        NaggingSix   = 9,
        NaggingSeven = 10,
    }

    /// <summary>
    /// StorageUnavailable is 0, so a default status reads as that failure. The failures
    /// DownloadFailed 3 and LoadingFailed 5 sit between the progress steps, and Complete 6 comes
    /// last, so value order is not a success scale.
    /// </summary>
    public enum ObbStatus
    {
        StorageUnavailable = 0,
        CheckingObb        = 1,
        DownloadingObb     = 2,
        DownloadFailed     = 3,
        LoadingObb         = 4,
        LoadingFailed      = 5,
        Complete           = 6,
    }

    /// <summary>
    /// GreaterEquals at 0 is inclusive, unlike CommCompare's strict GreaterThan at the same value.
    /// </summary>
    public enum ObjectiveComparison
    {
        GreaterEquals = 0,
        Less          = 1,
        Equals        = 2,
    }

    public enum OnboardingType
    {
        None     = 0,
        Nickname = 1,
        Quest    = 2,
        Moves    = 3,
        Career   = 4,
    }

    public enum ParticleType
    {
        None         = 0,
        ImpactTiny   = 1,
        ImpactSmall  = 2,
        ImpactLarge  = 3,
        DefenseSmall = 4,
        DefenseLarge = 5,
        Submission   = 6,
        Takedown     = 7,
        SuperMove    = 8,
        Evade        = 9,
        Stun         = 10,
        Hold         = 11,
        Stamina      = 12,
    }

    /// <summary>
    /// Offline is 0, so it is the default.
    /// </summary>
    public enum PlayerStatus
    {
        Offline    = 0,
        InTraining = 1,
        InCombat   = 2,
        InGym      = 3,
    }

    public enum ProductLabel
    {
        None      = 0,
        Exclusive = 1,
        Limited   = 2,
        Hot       = 3,
        New       = 4,
    }

    /// <summary>
    /// Both is 0, so it is the default.
    /// </summary>
    public enum ProductViewMode
    {
        Both    = 0,
        Owned   = 1,
        Unowned = 2,
    }

    public enum QuestType
    {
        Career   = 0,
        Training = 1,
        Misc     = 2,
        Basic    = 3,
        Vip      = 4,
    }

    /// <summary>
    /// Login is 0, so it is the default.
    /// </summary>
    public enum QuestVipType
    {
        Login        = 0,
        Facebook     = 1,
        Twitter      = 2,
        FighterLevel = 3,
        InviteFriend = 4,
    }

    public enum RewardFrom
    {
        League     = 0,
        Tournament = 1,
        Minigame   = 2,
        Support    = 3,
    }

    public enum RewardLocation
    {
        Level = 0,
        Fight = 1,
        Quest = 2,
        Misc  = 3,
    }

    /// <summary>
    /// Only values 0 to 2 line up by name with CurrencyType. From 3 onward the names differ.
    /// </summary>
    public enum RewardType
    {
        Soft           = 0,
        Hard           = 1,
        Energy         = 2,
        MaxEnergy      = 3,
        MaxHealth      = 4,
        MaxStamina     = 5,
        Move           = 6,
        Nickname       = 7,
        Equipment      = 8,
        DisciplineRank = 9,
        Bundle         = 10,
    }

    /// <summary>
    /// There are 18 members, running from 0 to 17 without gaps.
    /// </summary>
    public enum SaveStateType
    {
        User        = 0,
        Energy      = 1,
        Soft        = 2,
        Inventory   = 3,
        State       = 4,
        Achievement = 5,
        Sponsor     = 6,
        League      = 7,
        Leaderboard = 8,
        Skill       = 9,
        Training    = 10,
        Deck        = 11,
        Customise   = 12,
        Nickname    = 13,
        History     = 14,
        Team        = 15,
        Messages    = 16,
        Area        = 17,
    }

    /// <summary>
    /// No member has the value 0, so default(ScrollDirection) is an unnamed value. The two members
    /// are negatives of each other: Vertical -1 and Horizontal 1.
    /// </summary>
    public enum ScrollDirection
    {
        Vertical   = -1,
        Horizontal = 1,
    }
}

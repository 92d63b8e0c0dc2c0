//This enumeration shows what reward tiers are currently in the game
public enum EBPRewardType
{
    /// <summary>
    /// Explicit numbers, 100 to 119, do not change if members are reordered. No member is 0, so an
    /// unset field matches none.
    /// </summary>
    Generic = 100,
    StageTile = 101,
    DaubTile = 102,
    PuzzleTile = 103,
    GlobalBingo = 104,
    SingleBingo = 105,
    DoubleBingo = 106,
    TripleBingo = 107,
    MegaBingo = 108,
    BingoMedal1 = 109,
    BingoMedal2 = 110,
    BingoMedal3 = 111,
    PowerupTile = 112,
    SpecialTile = 113,
    MapTile = 114,
    CollectionTile = 115,
    Jackpot = 116,
    SpecialObjectPayout = 117,
    MapPayout = 118,
    QuickDaub = 119,
    UnknownReward = 120,
    // Names the summary views use for the rewards of these tiles.
    CollectionStar = CollectionTile,
    SpecialObject = SpecialTile,
    MapPiece = MapTile,
    SpecialPayout = SpecialObjectPayout,
}

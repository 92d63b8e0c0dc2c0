/// <summary>
/// Names 25 network data kinds; values are implicit, 0 to 24 in declaration order, so inserting or
/// reordering members renumbers later ones.
/// </summary>
public enum BPNetworkDataType
{
    LimitedOffer,
    Features,
    Modes,
    RewardGroups,
    Stages,
    LevelRequirements,
    LevelBonuses,
    Collections,
    Themes,
    FacebookShareImages,
    GameSettings,
    PurchaseScales,
    SimpleBotTiming,
    CherryConverter,
    RewardDistributors,
    RiggedGames,
    JackpotEvents,
    Goals,
    PowerupCards,
    CultureFunnel,
    Store,
    Catalogue,
    FarmCollections,
    HudIcons,
    LocalNotifications,
}

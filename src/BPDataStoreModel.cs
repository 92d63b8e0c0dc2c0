/*
 * Holds one typed reference-data depot per record kind for the game and swaps in fresh depots when
 * a newer store arrives. The constructor creates each depot bound to this model and registers it
 * under a string key equal to its field name. The overridden base-class properties hand those same
 * depots out under unprefixed names. OnDataStoreUpdated takes another instance of this class and
 * lets the base class process it first. Then, depot by depot, it adopts the incoming depot only
 * when it exists and reports itself valid, and re-registers it under the same key, so the result
 * can mix old and new depots.
 */
using System;
using Bingo;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events;
using Velrilix.Framework.Casual.Goals;
using Velrilix.Framework.Casual.Sales;
using Velrilix.Framework.Casual.UserProfilers;
using Velrilix.Library.ReferenceData;
using RDRewardGroup = Velrilix.Framework.Casual.RDRewardGroup;
using RDCollectionEventData = Velrilix.Framework.Casual.RDCollectionEventData;

/// <summary>
/// Extends the casual framework's store model with the game's own depots. Each public field holds
/// the live depot for one record type and is reassigned during an update, so code that wants
/// refreshed data should read the field, or its overriding property, at use time rather than keep
/// an earlier reference.
/// </summary>
public class BPDataStoreModel : CasualDataStoreModel
{
    //Reference Data
    public DepotEntity<RDGameSetting> M25_GameSettings;
    /// <summary>
    /// Still created and registered in the constructor and still refreshed in OnDataStoreUpdated,
    /// so dropping this depot means removing the field, its registration and its update block
    /// together.
    /// </summary>
    [Obsolete]
    public DepotEntity<RDMiniEvent> MiniEvents;
    /// <summary>
    /// Holds the legacy collectible item type and is separate from M27_CollectionItems, which is
    /// the depot the CollectionItems override returns.
    /// </summary>
    public DepotEntity<RDLegacyCollectibleItem> M25_CollectibleItems;
    public DepotEntity<RDCollectionItem> M27_CollectionItems;
    public DepotEntity<RDCollectionEvent> M27_CollectionEvents;
    public DepotEntity<RDCollectionEventArt> M25_CollectionEventArtSets;
    /// <summary>
    /// RDCollectionEventData and RDRewardGroup resolve through the using aliases at the top to the
    /// Velrilix.Framework.Casual types; the overrides of CollectionEventDataSets and RewardGroups
    /// below use the same resolved types, so the field types must keep matching them.
    /// </summary>
    public DepotEntity<RDCollectionEventData> M25_CollectionEventDataSets;
    public DepotEntity<RDRewardGroup> M27_RewardGroups;
    public DepotEntity<RDJingotTest> M25_JingotTests;
    public DepotEntity<RDRemoteBundle> M25_RemoteBundles;
    public DepotEntity<RDAlert> M28_Alerts;
    public DepotEntity<RDGoal> M25_Goals;
    public DepotEntity<RDGoalSet> M25_GoalSets;
    public DepotEntity<RDGoalSetItem> M25_GoalSetItems;
    public DepotEntity<RDGoalEvent> M25_GoalEvents;
    public DepotEntity<RDScaleSet> M25_ScaleSets;
    /// <summary>
    /// Fields with the _4_5 suffix follow the same rule as the prefixed ones: the string key
    /// registered for each is the field name exactly, both in the constructor and in the update.
    /// </summary>
    public DepotEntity<RDRewardScaleSet> RewardScaleSets_4_5;
    public DepotEntity<RDUserSegment> M25_UserSegments;
    public DepotEntity<RDFeature> M25_Features;
    public DepotEntity<RDLevelRequirement> M25_LevelRequirements;
    public DepotEntity<RDPetLevelsSet> M25_PetLevelsSets;
    public DepotEntity<RDPurchaseScale> M25_PurchaseScales;
    public DepotEntity<RDPowerupCardSlotMachine> M25_PowerupCardSlotMachines;
    public DepotEntity<RDCultureFunnel> M25_CultureFunnels;
    public DepotEntity<RDLevelBonus> M25_LevelBonuses;
    public DepotEntity<RDFacebookShareImage> M25_FacebookShareImages;
    public DepotEntity<RDSimpleBotTiming> M25_BotTimings;
    public DepotEntity<RDCherryConverter> M25_CherryConverter;
    /// <summary>
    /// Exposed to the base class through the singular RewardDistributor property rather than a
    /// plural one.
    /// </summary>
    public DepotEntity<RDRewardDistributor> M27_RewardDistributors;
    public DepotEntity<RDRiggedGame> M25_RiggedGames;
    /// <summary>
    /// The store depot has no override here; like most fields without one, it is reached directly
    /// by name.
    /// </summary>
    public DepotEntity<RDStore> Stores_4_5;
    public DepotEntity<RDStoreItem> M29_StoreItems;
    public DepotEntity<RDJackpot> M25_JackpotEvents;
    public DepotEntity<RDHudIcon> M25_HudIcons;
    public DepotEntity<RDDailyBonusItem> M25_DailyBonusItems;
    public DepotEntity<RDPowerupItem> M25_PowerupItems;
    public DepotEntity<RDMetaDataItem> M25_MetadataItems;
    public DepotEntity<RDDauberItem> M25_DauberItems;
    public DepotEntity<RDSpecialObjectItem> M25_SpecialObjectItems;
    public DepotEntity<RDStage> M29_Stages;
    public DepotEntity<RDMode> M27_Modes;
    public DepotEntity<RDBingoPattern> M25_BingoPatterns;
    public DepotEntity<RDDynamicSaleItem> M25_DynamicSaleItems;
    public DepotEntity<RDSaleItem> M25_SaleItems;
    public DepotEntity<RDProduct> M28_Products;
    public DepotEntity<RDFarmCollectionEvent> M27_FarmCollectionEvents;
    public DepotEntity<RDFarmCrop> M25_FarmCrops;
    public DepotEntity<RDLocalNotification> M25_LocalNotifications;
    public DepotEntity<RDSpinner> M27_SpinnerItems;
    public DepotEntity<RDPetAdventureSet> M30_PetAdventureSets;
    public DepotEntity<RDPetAdventure> M30_PetAdventures;
    public DepotEntity<RDPetItem> M29_PetItems;
    public DepotEntity<RDExtraCallsPriceTierSet> M25_ExtraCallsPriceTiers;
    public DepotEntity<RDTileBoosterEvent> M25_TileBoosterEvents;
    /// <summary>
    /// The leaderboard layer, config, interval and event depots all back base-class overrides, so
    /// swapping any of them changes what the framework's leaderboard code receives.
    /// </summary>
    public DepotEntity<RDLeaderboardLayer> LeaderboardLayers_4_5;
    public DepotEntity<RDLeaderboardConfig> LeaderboardConfigs_4_5;
    public DepotEntity<RDLeaderboardInterval> M25_LeaderboardIntervals;
    public DepotEntity<RDLeaderboardEvent> M25_LeaderboardEvents;
    public DepotEntity<RDSpecialStageConfig> M25_SpecialStageConfigs;
    public DepotEntity<RDStageEvent> StageEvents;
    public DepotEntity<RDEventTicketItem> M29_EventTicketItems;
    public DepotEntity<RDFeatureEvent> FeatureEvents;
    public DepotEntity<RDStageModifierGroup> M29_StageModifierGroups;
    public DepotEntity<RDClubConfiguration> ClubConfigurations;
    /// <summary>
    /// Returned by the LTOSets override; the update path reads the incoming value through that
    /// property rather than this field, and both give the same object.
    /// </summary>
    public DepotEntity<RDLTOSet> LTOSets_4_5;
    public DepotEntity<RDLocalNotificationEvent> M27_LocalNotificationEvents;
    public DepotEntity<RDAdConfig> AdConfigs;
    public DepotEntity<RDQuickDaubConfig> QuickDaubConfigs;
    public DepotEntity<RDStageArt> StageArt;
    /// <summary>
    /// Declared last and also registered last in the constructor.
    /// </summary>
    public DepotEntity<RDDripItem> M30_DripItems;

    /// <summary>
    /// Creates each depot empty with this model as its owner and registers it. The assignment
    /// inside each argument makes the field and the registered depot the same object.
    /// OnDataStoreUpdated repeats this exact pattern to keep them paired after a swap.
    /// </summary>
    public BPDataStoreModel()
    {
        // Keys are the field names verbatim, and OnDataStoreUpdated reuses the same literals;
        // changing a key in one place but not the other would stop the update from registering
        // under the key the constructor used.
        RegisterDepot("M27_CollectionItems", M27_CollectionItems = new DepotEntity<RDCollectionItem>(this));
        RegisterDepot("M27_CollectionEvents", M27_CollectionEvents = new DepotEntity<RDCollectionEvent>(this));
        RegisterDepot("M25_CollectionEventArtSets", M25_CollectionEventArtSets = new DepotEntity<RDCollectionEventArt>(this));
        RegisterDepot("M25_CollectionEventDataSets", M25_CollectionEventDataSets = new DepotEntity<RDCollectionEventData>(this));
        RegisterDepot("M27_RewardGroups", M27_RewardGroups = new DepotEntity<RDRewardGroup>(this));
        RegisterDepot("M25_JingotTests", M25_JingotTests = new DepotEntity<RDJingotTest>(this));
        RegisterDepot("M25_RemoteBundles", M25_RemoteBundles = new DepotEntity<RDRemoteBundle>(this));
        RegisterDepot("M28_Alerts", M28_Alerts = new DepotEntity<RDAlert>(this));
        RegisterDepot("LeaderboardLayers_4_5", LeaderboardLayers_4_5 = new DepotEntity<RDLeaderboardLayer>(this));
        RegisterDepot("LeaderboardConfigs_4_5", LeaderboardConfigs_4_5 = new DepotEntity<RDLeaderboardConfig>(this));
        RegisterDepot("M25_LeaderboardIntervals", M25_LeaderboardIntervals = new DepotEntity<RDLeaderboardInterval>(this));
        RegisterDepot("M25_LeaderboardEvents", M25_LeaderboardEvents = new DepotEntity<RDLeaderboardEvent>(this));
        RegisterDepot("M25_ScaleSets", M25_ScaleSets = new DepotEntity<RDScaleSet>(this));
        RegisterDepot("RewardScaleSets_4_5", RewardScaleSets_4_5 = new DepotEntity<RDRewardScaleSet>(this));
        RegisterDepot("M25_Goals", M25_Goals = new DepotEntity<RDGoal>(this));
        RegisterDepot("M25_GoalSets", M25_GoalSets = new DepotEntity<RDGoalSet>(this));
        RegisterDepot("M25_GoalSetItems", M25_GoalSetItems = new DepotEntity<RDGoalSetItem>(this));
        RegisterDepot("M25_GoalEvents", M25_GoalEvents = new DepotEntity<RDGoalEvent>(this));
        RegisterDepot("M25_GameSettings", M25_GameSettings = new DepotEntity<RDGameSetting>(this));
        RegisterDepot("M25_Features", M25_Features = new DepotEntity<RDFeature>(this));
        RegisterDepot("M25_LevelRequirements", M25_LevelRequirements = new DepotEntity<RDLevelRequirement>(this));
        RegisterDepot("M25_PetLevelsSets", M25_PetLevelsSets = new DepotEntity<RDPetLevelsSet>(this));
        RegisterDepot("M25_PurchaseScales", M25_PurchaseScales = new DepotEntity<RDPurchaseScale>(this));
        RegisterDepot("M25_PowerupCardSlotMachines", M25_PowerupCardSlotMachines = new DepotEntity<RDPowerupCardSlotMachine>(this));
        RegisterDepot("M25_CultureFunnels", M25_CultureFunnels = new DepotEntity<RDCultureFunnel>(this));
        RegisterDepot("M25_LevelBonuses", M25_LevelBonuses = new DepotEntity<RDLevelBonus>(this));
        RegisterDepot("M25_FacebookShareImages", M25_FacebookShareImages = new DepotEntity<RDFacebookShareImage>(this));
        RegisterDepot("M25_BotTimings", M25_BotTimings = new DepotEntity<RDSimpleBotTiming>(this));
        RegisterDepot("M25_CherryConverter", M25_CherryConverter = new DepotEntity<RDCherryConverter>(this));
        RegisterDepot("M27_RewardDistributors", M27_RewardDistributors = new DepotEntity<RDRewardDistributor>(this));
        RegisterDepot("M25_RiggedGames", M25_RiggedGames = new DepotEntity<RDRiggedGame>(this));
        RegisterDepot("M25_JackpotEvents", M25_JackpotEvents = new DepotEntity<RDJackpot>(this));
        RegisterDepot("M25_HudIcons", M25_HudIcons = new DepotEntity<RDHudIcon>(this));

        //Items
        RegisterDepot("MiniEvents", MiniEvents = new DepotEntity<RDMiniEvent>(this));
        // Legacy collectible depot, grouped with the item depots next to the obsolete MiniEvents
        // registration above it.
        RegisterDepot("M25_CollectibleItems", M25_CollectibleItems = new DepotEntity<RDLegacyCollectibleItem>(this));
        RegisterDepot("M25_DailyBonusItems", M25_DailyBonusItems = new DepotEntity<RDDailyBonusItem>(this));
        RegisterDepot("M25_PowerupItems", M25_PowerupItems = new DepotEntity<RDPowerupItem>(this));
        RegisterDepot("M25_MetadataItems", M25_MetadataItems = new DepotEntity<RDMetaDataItem>(this));
        RegisterDepot("M25_DauberItems", M25_DauberItems = new DepotEntity<RDDauberItem>(this));
        RegisterDepot("M25_SpecialObjectItems", M25_SpecialObjectItems = new DepotEntity<RDSpecialObjectItem>(this));
        //Stage
        RegisterDepot("M29_Stages", M29_Stages = new DepotEntity<RDStage>(this));
        // Modes sit with stages here; the update handles them in a separate block further down.
        RegisterDepot("M27_Modes", M27_Modes = new DepotEntity<RDMode>(this));

        //Bingo Pattern
        RegisterDepot("M25_BingoPatterns", M25_BingoPatterns = new DepotEntity<RDBingoPattern>(this));

        //DynamicSales
        RegisterDepot("M25_DynamicSaleItems", M25_DynamicSaleItems = new DepotEntity<RDDynamicSaleItem>(this));
        // Dynamic and plain sale items are separate depots with separate update blocks, so one can
        // be refreshed while the other keeps its old data.
        RegisterDepot("M25_SaleItems", M25_SaleItems = new DepotEntity<RDSaleItem>(this));

        //User profiler
        RegisterDepot("M25_UserSegments", M25_UserSegments = new DepotEntity<RDUserSegment>(this));

        //Farm
        RegisterDepot("M27_FarmCollectionEvents", M27_FarmCollectionEvents = new DepotEntity<RDFarmCollectionEvent>(this));
        // Farm crops pair with the farm collection events registered just above.
        RegisterDepot("M25_FarmCrops", M25_FarmCrops = new DepotEntity<RDFarmCrop>(this));
        // Local notifications are registered in the farm group but are also exposed to the base
        // class through the LocalNotifications override.
        RegisterDepot("M25_LocalNotifications", M25_LocalNotifications = new DepotEntity<RDLocalNotification>(this));

        //Spinner
        RegisterDepot("M27_SpinnerItems", M27_SpinnerItems = new DepotEntity<RDSpinner>(this));

        //Pet
        RegisterDepot("M30_PetAdventureSets", M30_PetAdventureSets = new DepotEntity<RDPetAdventureSet>(this));
        // Pet adventures are registered alongside their sets; in the update each is checked on its
        // own, so a valid adventures depot can arrive with an invalid sets depot.
        RegisterDepot("M30_PetAdventures", M30_PetAdventures = new DepotEntity<RDPetAdventure>(this));
        // Pet items carry a different prefix from the adventure depots but are registered and
        // refreshed the same way.
        RegisterDepot("M29_PetItems", M29_PetItems = new DepotEntity<RDPetItem>(this));

        //ExtraCallsPriceTiers
        RegisterDepot("M25_ExtraCallsPriceTiers", M25_ExtraCallsPriceTiers = new DepotEntity<RDExtraCallsPriceTierSet>(this));

        //Tile Booster Event Data
        RegisterDepot("M25_TileBoosterEvents", M25_TileBoosterEvents = new DepotEntity<RDTileBoosterEvent>(this));

        //Store
        RegisterDepot("M25_SpecialStageConfigs", M25_SpecialStageConfigs = new DepotEntity<RDSpecialStageConfig>(this));
        // The depots from here to the end of the constructor sit under the Store comment even
        // though several, such as StageEvents and ClubConfigurations, are not store data; the
        // grouping only affects readability.
        RegisterDepot("Stores_4_5", Stores_4_5 = new DepotEntity<RDStore>(this));
        RegisterDepot("M29_StoreItems", M29_StoreItems = new DepotEntity<RDStoreItem>(this));
        RegisterDepot("M28_Products", M28_Products = new DepotEntity<RDProduct>(this));
        RegisterDepot("StageEvents", StageEvents = new DepotEntity<RDStageEvent>(this));
        RegisterDepot("M27_LocalNotificationEvents", M27_LocalNotificationEvents = new DepotEntity<RDLocalNotificationEvent>(this));
        RegisterDepot("AdConfigs", AdConfigs = new DepotEntity<RDAdConfig>(this));
        RegisterDepot("QuickDaubConfigs", QuickDaubConfigs = new DepotEntity<RDQuickDaubConfig>(this));
        RegisterDepot("M29_EventTicketItems", M29_EventTicketItems = new DepotEntity<RDEventTicketItem>(this));
        RegisterDepot("FeatureEvents", FeatureEvents = new DepotEntity<RDFeatureEvent>(this));
        RegisterDepot("StageArt", StageArt = new DepotEntity<RDStageArt>(this));
        RegisterDepot("M29_StageModifierGroups", M29_StageModifierGroups = new DepotEntity<RDStageModifierGroup>(this));
        RegisterDepot("ClubConfigurations", ClubConfigurations = new DepotEntity<RDClubConfiguration>(this));
        RegisterDepot("M30_DripItems", M30_DripItems = new DepotEntity<RDDripItem>(this));
        // Its base-class view is the LTOSets override.
        RegisterDepot("LTOSets_4_5", LTOSets_4_5 = new DepotEntity<RDLTOSet>(this));

    }

    /// <summary>
    /// These overrides map the framework's unprefixed names onto this class's fields. Each getter
    /// reads the field on every call, so after OnDataStoreUpdated swaps a field, the property
    /// returns the new depot with no further work.
    /// </summary>
    public override DepotEntity<RDCollectionItem> CollectionItems
    {
        get { return M27_CollectionItems; }
    }

    /// <summary>
    /// Pairs with CollectionItems; both can come from the same update, but each is swapped only if
    /// its own incoming depot is valid.
    /// </summary>
    public override DepotEntity<RDCollectionEvent> CollectionEvents
    {
        get { return M27_CollectionEvents; }
    }

    public override DepotEntity<RDCollectionEventArt> CollectionEventArtSets
    {
        get { return M25_CollectionEventArtSets; }
    }

    public override DepotEntity<RDCollectionEventData> CollectionEventDataSets
    {
        get { return M25_CollectionEventDataSets; }
    }

    /// <summary>
    /// Returns the depot typed with the aliased framework RDRewardGroup, matching the base
    /// declaration.
    /// </summary>
    public override DepotEntity<RDRewardGroup> RewardGroups
    {
        get { return M27_RewardGroups; }
    }

    public override DepotEntity<RDJingotTest> JingotTests
    {
        get { return M25_JingotTests; }
    }

    public override DepotEntity<RDRemoteBundle> RemoteBundles
    {
        get { return M25_RemoteBundles; }
    }

    public override DepotEntity<RDAlert> Alerts
    {
        get { return M28_Alerts; }
    }

    /// <summary>
    /// The four goal overrides here each read a separate field, so the framework can observe new
    /// goals alongside old goal sets after a partial update.
    /// </summary>
    public override DepotEntity<RDGoal> Goals
    {
        get { return M25_Goals; }
    }

    public override DepotEntity<RDGoalSet> GoalSets
    {
        get { return M25_GoalSets; }
    }

    public override DepotEntity<RDGoalSetItem> GoalSetItems
    {
        get { return M25_GoalSetItems; }
    }

    public override DepotEntity<RDGoalEvent> GoalEvents
    {
        get { return M25_GoalEvents; }
    }

    public override DepotEntity<RDScaleSet> ScaleSets
    {
        get { return M25_ScaleSets; }
    }

    /// <summary>
    /// Backs the framework's leaderboard layers with the suffixed field rather than a prefixed one.
    /// </summary>
    public override DepotEntity<RDLeaderboardLayer> LeaderboardLayers
    {
        get { return LeaderboardLayers_4_5; }
    }

    public override DepotEntity<RDRewardScaleSet> RewardScaleSets
    {
        get { return RewardScaleSets_4_5; }
    }

    /// <summary>
    /// Singular property name over the plural M27_RewardDistributors field.
    /// </summary>
    public override DepotEntity<RDRewardDistributor> RewardDistributor
    {
        get { return M27_RewardDistributors; }
    }

    public override DepotEntity<RDUserSegment> UserSegments
    {
        get { return M25_UserSegments; }
    }

    /// <summary>
    /// OnDataStoreUpdated reads the incoming store through this same property when it swaps
    /// LTOSets_4_5.
    /// </summary>
    public override DepotEntity<RDLTOSet> LTOSets
    {
        get { return LTOSets_4_5; }
    }

    public override DepotEntity<RDFeature> Features
    {
        get { return M25_Features; }
    }

    public override DepotEntity<RDLeaderboardConfig> LeaderboardConfigs
    {
        get { return LeaderboardConfigs_4_5; }
    }

    public override DepotEntity<RDLeaderboardInterval> LeaderboardIntervals
    {
        get { return M25_LeaderboardIntervals; }
    }

    public override DepotEntity<RDLeaderboardEvent> LeaderboardEvents
    {
        get { return M25_LeaderboardEvents; }
    }

    /// <summary>
    /// Event ticket items are both exposed here and registered under their own key.
    /// </summary>
    public override DepotEntity<RDEventTicketItem> EventTicketItems
    {
        get { return M29_EventTicketItems; }
    }

    /// <summary>
    /// Local notifications and their events below come from two distinct depots with distinct
    /// update checks.
    /// </summary>
    public override DepotEntity<RDLocalNotification> LocalNotifications
    {
        get { return M25_LocalNotifications; }
    }

    public override DepotEntity<RDLocalNotificationEvent> LocalNotificationEvents
    {
        get { return M27_LocalNotificationEvents; }
    }

    /// <summary>
    /// Merges a freshly loaded store into this live one and returns whether the update was
    /// accepted. For example, if the incoming store has a valid M25_Goals but a null M25_GoalSets,
    /// Goals afterwards returns the new depot, GoalSets still returns the old one, and the method
    /// still returns true.
    /// </summary>
    public override bool OnDataStoreUpdated(StoreModel newDataStore)
    {
        // The 'as' cast yields null for any StoreModel that is not this class, and for a null
        // argument, so one check covers both.
        var updatedStore = newDataStore as BPDataStoreModel;
        if (updatedStore == null)
        {
            // Rejects the update before the base class sees it, leaving both the framework's
            // depots and these unchanged.
            BPLog.LogError("Incorrect datastore type passed for update");
            return false;
        }

        // The base update must succeed before any depot here is swapped; on failure the method
        // returns false with every field still holding its previous depot.
        if (!base.OnDataStoreUpdated(newDataStore))
            return false;

        // Each block below adopts the incoming depot only when it is non-null and IsValid returns
        // true, and otherwise keeps the current one. Assigning the field and re-registering under
        // the same key keeps the two paired, as the constructor set them up.
        if (updatedStore.M25_GameSettings != null && updatedStore.M25_GameSettings.IsValid())
        {
            // After this, the field refers to the incoming store's depot object itself, so both
            // models share it.
            RegisterDepot("M25_GameSettings", M25_GameSettings = updatedStore.M25_GameSettings);
        }

        // The collection depots feed the CollectionItems, CollectionEvents, CollectionEventArtSets
        // and CollectionEventDataSets overrides, so these swaps change what the base class sees.
        if (updatedStore.M27_CollectionItems != null && updatedStore.M27_CollectionItems.IsValid())
        {
            RegisterDepot("M27_CollectionItems", M27_CollectionItems = updatedStore.M27_CollectionItems);
        }

        if (updatedStore.M27_CollectionEvents != null && updatedStore.M27_CollectionEvents.IsValid())
        {
            RegisterDepot("M27_CollectionEvents", M27_CollectionEvents = updatedStore.M27_CollectionEvents);
        }

        if (updatedStore.M25_CollectionEventArtSets != null && updatedStore.M25_CollectionEventArtSets.IsValid())
        {
            RegisterDepot("M25_CollectionEventArtSets", M25_CollectionEventArtSets =
                updatedStore.M25_CollectionEventArtSets);
        }

        if (updatedStore.M25_CollectionEventDataSets != null && updatedStore.M25_CollectionEventDataSets.IsValid())
        {
            RegisterDepot("M25_CollectionEventDataSets", M25_CollectionEventDataSets =
                updatedStore.M25_CollectionEventDataSets);
        }

        if (updatedStore.M27_RewardGroups != null && updatedStore.M27_RewardGroups.IsValid())
        {
            RegisterDepot("M27_RewardGroups", M27_RewardGroups = updatedStore.M27_RewardGroups);
        }

        if (updatedStore.M25_JingotTests != null && updatedStore.M25_JingotTests.IsValid())
        {
            RegisterDepot("M25_JingotTests", M25_JingotTests = updatedStore.M25_JingotTests);
        }

        if (updatedStore.M25_RemoteBundles != null && updatedStore.M25_RemoteBundles.IsValid())
        {
            RegisterDepot("M25_RemoteBundles", M25_RemoteBundles = updatedStore.M25_RemoteBundles);
        }

        if (updatedStore.M28_Alerts != null && updatedStore.M28_Alerts.IsValid())
        {
            RegisterDepot("M28_Alerts", M28_Alerts = updatedStore.M28_Alerts);
        }

        // Leaderboard depots are refreshed independently; a valid config can arrive alongside an
        // invalid layer set, leaving the old layers in use.
        if (updatedStore.LeaderboardLayers_4_5 != null && updatedStore.LeaderboardLayers_4_5.IsValid())
        {
            RegisterDepot("LeaderboardLayers_4_5", LeaderboardLayers_4_5 = updatedStore.LeaderboardLayers_4_5);
        }

        if (updatedStore.LeaderboardConfigs_4_5 != null && updatedStore.LeaderboardConfigs_4_5.IsValid())
        {
            RegisterDepot("LeaderboardConfigs_4_5", LeaderboardConfigs_4_5 = updatedStore.LeaderboardConfigs_4_5);
        }

        if (updatedStore.M25_LeaderboardIntervals != null && updatedStore.M25_LeaderboardIntervals.IsValid())
        {
            RegisterDepot("M25_LeaderboardIntervals", M25_LeaderboardIntervals =
                updatedStore.M25_LeaderboardIntervals);
        }

        if (updatedStore.M25_LeaderboardEvents != null && updatedStore.M25_LeaderboardEvents.IsValid())
        {
            RegisterDepot("M25_LeaderboardEvents", M25_LeaderboardEvents = updatedStore.M25_LeaderboardEvents);
        }

        // Stages are handled earlier here than in the constructor. Each block reads only the
        // incoming store's field and writes only its own field and key, so moving blocks around
        // does not change which depots end up adopted.
        if (updatedStore.M29_Stages != null && updatedStore.M29_Stages.IsValid())
        {
            RegisterDepot("M29_Stages", M29_Stages = updatedStore.M29_Stages);
        }

        if (updatedStore.M25_Features != null && updatedStore.M25_Features.IsValid())
        {
            RegisterDepot("M25_Features", M25_Features = updatedStore.M25_Features);
        }

        if (updatedStore.M25_LevelRequirements != null && updatedStore.M25_LevelRequirements.IsValid())
        {
            RegisterDepot("M25_LevelRequirements", M25_LevelRequirements = updatedStore.M25_LevelRequirements);
        }

        if (updatedStore.M25_PetLevelsSets != null && updatedStore.M25_PetLevelsSets.IsValid())
        {
            RegisterDepot("M25_PetLevelsSets", M25_PetLevelsSets = updatedStore.M25_PetLevelsSets);
        }

        if (updatedStore.M25_PurchaseScales != null && updatedStore.M25_PurchaseScales.IsValid())
        {
            RegisterDepot("M25_PurchaseScales", M25_PurchaseScales = updatedStore.M25_PurchaseScales);
        }

        if (updatedStore.M25_PowerupCardSlotMachines != null && updatedStore.M25_PowerupCardSlotMachines.IsValid())
        {
            RegisterDepot("M25_PowerupCardSlotMachines", M25_PowerupCardSlotMachines =
                updatedStore.M25_PowerupCardSlotMachines);
        }

        if (updatedStore.M25_CultureFunnels != null && updatedStore.M25_CultureFunnels.IsValid())
        {
            RegisterDepot("M25_CultureFunnels", M25_CultureFunnels = updatedStore.M25_CultureFunnels);
        }

        if (updatedStore.M25_LevelBonuses != null && updatedStore.M25_LevelBonuses.IsValid())
        {
            RegisterDepot("M25_LevelBonuses", M25_LevelBonuses = updatedStore.M25_LevelBonuses);
        }

        if (updatedStore.M25_FacebookShareImages != null && updatedStore.M25_FacebookShareImages.IsValid())
        {
            RegisterDepot("M25_FacebookShareImages", M25_FacebookShareImages = updatedStore.M25_FacebookShareImages);
        }

        if (updatedStore.M25_BotTimings != null && updatedStore.M25_BotTimings.IsValid())
        {
            RegisterDepot("M25_BotTimings", M25_BotTimings = updatedStore.M25_BotTimings);
        }

        if (updatedStore.M25_CherryConverter != null && updatedStore.M25_CherryConverter.IsValid())
        {
            RegisterDepot("M25_CherryConverter", M25_CherryConverter = updatedStore.M25_CherryConverter);
        }

        // Swapping this field changes what the RewardDistributor override returns.
        if (updatedStore.M27_RewardDistributors != null && updatedStore.M27_RewardDistributors.IsValid())
        {
            RegisterDepot("M27_RewardDistributors", M27_RewardDistributors = updatedStore.M27_RewardDistributors);
        }

        if (updatedStore.M25_RiggedGames != null && updatedStore.M25_RiggedGames.IsValid())
        {
            RegisterDepot("M25_RiggedGames", M25_RiggedGames = updatedStore.M25_RiggedGames);
        }

        if (updatedStore.M25_JackpotEvents != null && updatedStore.M25_JackpotEvents.IsValid())
        {
            RegisterDepot("M25_JackpotEvents", M25_JackpotEvents = updatedStore.M25_JackpotEvents);
        }

        if (updatedStore.M25_HudIcons != null && updatedStore.M25_HudIcons.IsValid())
        {
            RegisterDepot("M25_HudIcons", M25_HudIcons = updatedStore.M25_HudIcons);
        }

        // The legacy collectible depot is refreshed like the rest, separately from
        // M27_CollectionItems.
        if (updatedStore.M25_CollectibleItems != null && updatedStore.M25_CollectibleItems.IsValid())
        {
            RegisterDepot("M25_CollectibleItems", M25_CollectibleItems = updatedStore.M25_CollectibleItems);
        }

        if (updatedStore.M25_DailyBonusItems != null && updatedStore.M25_DailyBonusItems.IsValid())
        {
            RegisterDepot("M25_DailyBonusItems", M25_DailyBonusItems = updatedStore.M25_DailyBonusItems);
        }

        if (updatedStore.M25_PowerupItems != null && updatedStore.M25_PowerupItems.IsValid())
        {
            RegisterDepot("M25_PowerupItems", M25_PowerupItems = updatedStore.M25_PowerupItems);
        }

        if (updatedStore.M25_MetadataItems != null && updatedStore.M25_MetadataItems.IsValid())
        {
            RegisterDepot("M25_MetadataItems", M25_MetadataItems = updatedStore.M25_MetadataItems);
        }

        if (updatedStore.M25_DauberItems != null && updatedStore.M25_DauberItems.IsValid())
        {
            RegisterDepot("M25_DauberItems", M25_DauberItems = updatedStore.M25_DauberItems);
        }

        if (updatedStore.M25_SpecialObjectItems != null && updatedStore.M25_SpecialObjectItems.IsValid())
        {
            RegisterDepot("M25_SpecialObjectItems", M25_SpecialObjectItems = updatedStore.M25_SpecialObjectItems);
        }

        // Modes are refreshed apart from stages, so the two can end up from different stores.
        if (updatedStore.M27_Modes != null && updatedStore.M27_Modes.IsValid())
        {
            RegisterDepot("M27_Modes", M27_Modes = updatedStore.M27_Modes);
        }

        if (updatedStore.M25_BingoPatterns != null && updatedStore.M25_BingoPatterns.IsValid())
        {
            RegisterDepot("M25_BingoPatterns", M25_BingoPatterns = updatedStore.M25_BingoPatterns);
        }

        if (updatedStore.M27_FarmCollectionEvents != null && updatedStore.M27_FarmCollectionEvents.IsValid())
        {
            RegisterDepot("M27_FarmCollectionEvents", M27_FarmCollectionEvents =
                updatedStore.M27_FarmCollectionEvents);
        }

        if (updatedStore.M25_FarmCrops != null && updatedStore.M25_FarmCrops.IsValid())
        {
            RegisterDepot("M25_FarmCrops", M25_FarmCrops = updatedStore.M25_FarmCrops);
        }

        if (updatedStore.M25_LocalNotifications != null && updatedStore.M25_LocalNotifications.IsValid())
        {
            RegisterDepot("M25_LocalNotifications", M25_LocalNotifications = updatedStore.M25_LocalNotifications);
        }

        if (updatedStore.M27_SpinnerItems != null && updatedStore.M27_SpinnerItems.IsValid())
        {
            RegisterDepot("M27_SpinnerItems", M27_SpinnerItems = updatedStore.M27_SpinnerItems);
        }

        if (updatedStore.M30_PetAdventureSets != null && updatedStore.M30_PetAdventureSets.IsValid())
        {
            RegisterDepot("M30_PetAdventureSets", M30_PetAdventureSets = updatedStore.M30_PetAdventureSets);
        }

        if (updatedStore.M30_PetAdventures != null && updatedStore.M30_PetAdventures.IsValid())
        {
            RegisterDepot("M30_PetAdventures", M30_PetAdventures = updatedStore.M30_PetAdventures);
        }

        if (updatedStore.M29_PetItems != null && updatedStore.M29_PetItems.IsValid())
        {
            RegisterDepot("M29_PetItems", M29_PetItems = updatedStore.M29_PetItems);
        }

        if (updatedStore.M25_TileBoosterEvents != null && updatedStore.M25_TileBoosterEvents.IsValid())
        {
            RegisterDepot("M25_TileBoosterEvents", M25_TileBoosterEvents = updatedStore.M25_TileBoosterEvents);
        }

        // The obsolete MiniEvents depot is still refreshed here, matching its registration in the
        // constructor.
        if (updatedStore.MiniEvents != null && updatedStore.MiniEvents.IsValid())
        {
            RegisterDepot("MiniEvents", MiniEvents = updatedStore.MiniEvents);
        }

        if (updatedStore.M25_DynamicSaleItems != null && updatedStore.M25_DynamicSaleItems.IsValid())
        {
            RegisterDepot("M25_DynamicSaleItems", M25_DynamicSaleItems = updatedStore.M25_DynamicSaleItems);
        }

        if (updatedStore.M25_SaleItems != null && updatedStore.M25_SaleItems.IsValid())
        {
            RegisterDepot("M25_SaleItems", M25_SaleItems = updatedStore.M25_SaleItems);
        }

        // Stores, store items and products are checked one at a time, so a store can be paired
        // with store items from the previous data when only some incoming depots are valid.
        if (updatedStore.Stores_4_5 != null && updatedStore.Stores_4_5.IsValid())
        {
            RegisterDepot("Stores_4_5", Stores_4_5 = updatedStore.Stores_4_5);
        }

        if (updatedStore.M29_StoreItems != null && updatedStore.M29_StoreItems.IsValid())
        {
            RegisterDepot("M29_StoreItems", M29_StoreItems = updatedStore.M29_StoreItems);
        }

        if (updatedStore.M28_Products != null && updatedStore.M28_Products.IsValid())
        {
            RegisterDepot("M28_Products", M28_Products = updatedStore.M28_Products);
        }

        // Updates the depot behind the UserSegments override.
        if (updatedStore.M25_UserSegments != null && updatedStore.M25_UserSegments.IsValid())
        {
            RegisterDepot("M25_UserSegments", M25_UserSegments = updatedStore.M25_UserSegments);
        }

        if (updatedStore.M25_ExtraCallsPriceTiers != null && updatedStore.M25_ExtraCallsPriceTiers.IsValid())
        {
            RegisterDepot("M25_ExtraCallsPriceTiers", M25_ExtraCallsPriceTiers = updatedStore.M25_ExtraCallsPriceTiers);
        }

        // Special stage configs are registered in the constructor's Store group and refreshed
        // here.
        if (updatedStore.M25_SpecialStageConfigs != null && updatedStore.M25_SpecialStageConfigs.IsValid())
        {
            RegisterDepot("M25_SpecialStageConfigs", M25_SpecialStageConfigs = updatedStore.M25_SpecialStageConfigs);
        }

        if (updatedStore.M25_ScaleSets != null && updatedStore.M25_ScaleSets.IsValid())
        {
            RegisterDepot("M25_ScaleSets", M25_ScaleSets = updatedStore.M25_ScaleSets);
        }

        if (updatedStore.RewardScaleSets_4_5 != null && updatedStore.RewardScaleSets_4_5.IsValid())
        {
            RegisterDepot("RewardScaleSets_4_5", RewardScaleSets_4_5 = updatedStore.RewardScaleSets_4_5);
        }

        // The goal depots are swapped one by one; when only some incoming goal depots are valid,
        // new and old goal data are mixed.
        if (updatedStore.M25_Goals != null && updatedStore.M25_Goals.IsValid())
        {
            RegisterDepot("M25_Goals", M25_Goals = updatedStore.M25_Goals);
        }

        if (updatedStore.M25_GoalSets != null && updatedStore.M25_GoalSets.IsValid())
        {
            RegisterDepot("M25_GoalSets", M25_GoalSets = updatedStore.M25_GoalSets);
        }

        if (updatedStore.M25_GoalSetItems != null && updatedStore.M25_GoalSetItems.IsValid())
        {
            RegisterDepot("M25_GoalSetItems", M25_GoalSetItems = updatedStore.M25_GoalSetItems);
        }

        // StageEvents is checked between goal set items and goal events; per the note on the
        // stages block, this placement does not affect the outcome.
        if (updatedStore.StageEvents != null && updatedStore.StageEvents.IsValid())
        {
            RegisterDepot("StageEvents", StageEvents = updatedStore.StageEvents);
        }

        if (updatedStore.M25_GoalEvents != null && updatedStore.M25_GoalEvents.IsValid())
        {
            RegisterDepot("M25_GoalEvents", M25_GoalEvents = updatedStore.M25_GoalEvents);
        }

        // Also backs the LocalNotificationEvents override.
        if (updatedStore.M27_LocalNotificationEvents != null && updatedStore.M27_LocalNotificationEvents.IsValid())
        {
            RegisterDepot("M27_LocalNotificationEvents", M27_LocalNotificationEvents =
                updatedStore.M27_LocalNotificationEvents);
        }

        if (updatedStore.AdConfigs != null && updatedStore.AdConfigs.IsValid())
        {
            RegisterDepot("AdConfigs", AdConfigs = updatedStore.AdConfigs);
        }

        if (updatedStore.QuickDaubConfigs != null && updatedStore.QuickDaubConfigs.IsValid())
        {
            RegisterDepot("QuickDaubConfigs", QuickDaubConfigs = updatedStore.QuickDaubConfigs);
        }

        if (updatedStore.M29_EventTicketItems != null && updatedStore.M29_EventTicketItems.IsValid())
        {
            RegisterDepot("M29_EventTicketItems", M29_EventTicketItems = updatedStore.M29_EventTicketItems);
        }

        if (updatedStore.FeatureEvents != null && updatedStore.FeatureEvents.IsValid())
        {
            RegisterDepot("FeatureEvents", FeatureEvents = updatedStore.FeatureEvents);
        }

        if (updatedStore.StageArt != null && updatedStore.StageArt.IsValid())
        {
            RegisterDepot("StageArt", StageArt = updatedStore.StageArt);
        }

        // Stage modifier groups are refreshed independently of the stages they go with.
        if (updatedStore.M29_StageModifierGroups != null && updatedStore.M29_StageModifierGroups.IsValid())
        {
            RegisterDepot("M29_StageModifierGroups", M29_StageModifierGroups = updatedStore.M29_StageModifierGroups);
        }

        if (updatedStore.ClubConfigurations != null && updatedStore.ClubConfigurations.IsValid())
        {
            RegisterDepot("ClubConfigurations", ClubConfigurations = updatedStore.ClubConfigurations);
        }

        // Drip items follow the same non-null and IsValid check as the rest.
        if (updatedStore.M30_DripItems != null && updatedStore.M30_DripItems.IsValid())
        {
            RegisterDepot("M30_DripItems", M30_DripItems = updatedStore.M30_DripItems);
        }

        // Checks the field but assigns through the LTOSets property, whose override returns that
        // same field, so the value registered is the one just checked.
        if (updatedStore.LTOSets_4_5 != null && updatedStore.LTOSets_4_5.IsValid())
        {
            RegisterDepot("LTOSets_4_5", LTOSets_4_5 = updatedStore.LTOSets);
        }

        // Reached whenever the type check and the base update pass, whether or not any depot here
        // was replaced.
        return true;
    }
}

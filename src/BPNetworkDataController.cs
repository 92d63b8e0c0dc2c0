/*
 * Collects game configuration from network sources keyed by BPNetworkDataType and copies it into
 * the shared reference-data store. The constructor registers each source with a store, a boolean
 * flag and a request method. Initialize gives each source a URL, falling back to GetHackURL, and
 * then builds gifting, leaderboards, inventory and goals. QueryAllSources runs gifting and the
 * inventory fetch once the callback named onCriticalComplete fires. When every source is done,
 * MigrateToDataStore converts each store into reference-data documents, saves them to a file and
 * sets DataLoaded. Update ticks the inventory only after that flag is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.NetworkData;

using Bingo.ReferenceData;
using Bingo.Deprecated;
using Velrilix.Framework.Casual;
using Velrilix.Library.PopInventory;
using RDRewardGroup = Bingo.ReferenceData.RDRewardGroup;
using RDCollectionEventData = Bingo.ReferenceData.RDCollectionEventData;

/// <summary>
/// The Obsolete attribute makes the compiler warn at every use of this class.
/// </summary>
[Obsolete("Replaced by RefData Controller")]
public class BPNetworkDataController : NetworkDataController
{
	/// <summary>
	/// Created in InitializeHackyBadData, so this stays null until Initialize has run;
	/// QueryHackSources calls it without a null check.
	/// </summary>
	public BPGifting gifting;
	public BPStageLeaderboards stageLeaderboards;
	public BPLeaderboards leaderboards;
	/// <summary>
	/// Null until Initialize runs; Update checks for null before ticking it, but QueryHackSources
	/// does not.
	/// </summary>
	public InventoryController Inventory;

    /// <summary>
    /// Not registered with RegisterNetworkObject, so the URL loop in Initialize skips it;
    /// InitializeHackyBadData configures and loads it by hand instead.
    /// </summary>
    public NDGoals goals = new NDGoals();

	/// <summary>
	/// Set to true only as the last step of MigrateToDataStore, so it stays false if any conversion
	/// step throws.
	/// </summary>
	private bool m_DataLoaded = false;
	public bool DataLoaded { get { return m_DataLoaded; } }

	public BPNetworkDataController() : base()
	{
		// Each call stores a data object under the integer value of its enum key, with a boolean
		// flag and an HTTP request method. Initialize configures URLs for exactly these keys.
		// MigrateToDataStore later fetches each store by the same key and casts it to a concrete
		// store type, so a source registered here also needs a matching block there to reach the
		// data store.
		RegisterNetworkObject((int)BPNetworkDataType.Features,                 new NDFeatures(),                 true,   Velrilix.Core.VelrilixRequestType.POST);
		RegisterNetworkObject((int)BPNetworkDataType.LevelRequirements,        new NDLevelRequirements(),        true,   Velrilix.Core.VelrilixRequestType.POST);
		RegisterNetworkObject((int)BPNetworkDataType.RewardGroups,             new NDRewardGroups(),             true,   Velrilix.Core.VelrilixRequestType.GET);
		RegisterNetworkObject((int)BPNetworkDataType.GameSettings,             new NDGameSettings(),             true,   Velrilix.Core.VelrilixRequestType.GET);
		RegisterNetworkObject((int)BPNetworkDataType.Collections,              new NDCollections(),              false,  Velrilix.Core.VelrilixRequestType.GET);
		RegisterNetworkObject((int)BPNetworkDataType.PurchaseScales,           new NDPurchaseScales(),           true,   Velrilix.Core.VelrilixRequestType.GET);
		RegisterNetworkObject((int)BPNetworkDataType.PowerupCards,             new NDPowerupCardSlotMachines(),  true,   Velrilix.Core.VelrilixRequestType.GET);
		RegisterNetworkObject((int)BPNetworkDataType.CultureFunnel,            new NDCultureFunnel(),            true,   Velrilix.Core.VelrilixRequestType.GET);
		RegisterNetworkObject((int)BPNetworkDataType.LimitedTimeOffers,        new NDDynamicLimitedOffer(),      false,  Velrilix.Core.VelrilixRequestType.GET);
		RegisterNetworkObject((int)BPNetworkDataType.LevelBonuses,             new NDLevelBonuses(),             false,  Velrilix.Core.VelrilixRequestType.POST); 
		RegisterNetworkObject((int)BPNetworkDataType.FacebookShareImages,      new NDFacebookShareImages(),      false,  Velrilix.Core.VelrilixRequestType.POST);
		RegisterNetworkObject((int)BPNetworkDataType.SimpleBotTimings,         new NDSimpleBotTimings(),         false,  Velrilix.Core.VelrilixRequestType.GET);
		RegisterNetworkObject((int)BPNetworkDataType.CherryConverter,          new NDCherryConverter(),          false,  Velrilix.Core.VelrilixRequestType.GET);
		RegisterNetworkObject((int)BPNetworkDataType.RewardDistributors,       new NDRewardDistributors(),       false,  Velrilix.Core.VelrilixRequestType.GET);
		RegisterNetworkObject((int)BPNetworkDataType.RiggedGames,              new NDRiggedGames(),              false,  Velrilix.Core.VelrilixRequestType.GET);
		RegisterNetworkObject((int)BPNetworkDataType.Stores,                   new NDStores(),                   false,  Velrilix.Core.VelrilixRequestType.GET);
		RegisterNetworkObject((int)BPNetworkDataType.Jackpots,                 new NDJackpotEvents(),            false,  Velrilix.Core.VelrilixRequestType.POST);
		RegisterNetworkObject((int)BPNetworkDataType.ItemCatalogue,            new NDItemCatalogue(),            true,  Velrilix.Core.VelrilixRequestType.GET);
		RegisterNetworkObject((int)BPNetworkDataType.FarmCollections,          new NDFarmCollections(),          false,  Velrilix.Core.VelrilixRequestType.GET);
		RegisterNetworkObject((int)BPNetworkDataType.HudIcons,          		new NDHudIcons(),          		  false,  Velrilix.Core.VelrilixRequestType.GET);
		RegisterNetworkObject((int)BPNetworkDataType.Modes, 		  		  new NDModes(),          			  true,   Velrilix.Core.VelrilixRequestType.POST);
		RegisterNetworkObject((int)BPNetworkDataType.LocalNotifications, 	  new NDLocalNotifications(),         false,  Velrilix.Core.VelrilixRequestType.GET);

		RegisterNetworkObject((int)BPNetworkDataType.Stages,                   new NDStages(),                   true,   Velrilix.Core.VelrilixRequestType.POST);
    }

	/// <summary>
	/// The URLs must be configured before base.Initialize, and the extra services come after it.
	/// userEndpoints.networkDataEndpoints is dereferenced here without a null check, so it has to
	/// be non-null.
	/// </summary>
	public void Initialize(UserEndpoints userEndpoints, string userID)
	{
		foreach (var type in m_networkDataObjects.Keys)
		{
			BPNetworkDataType bpType = (BPNetworkDataType)type;
			string value = string.Empty;
			// A server-supplied endpoint wins. Only types missing from the map fall back to
			// GetHackURL; for example, PowerupCards gets "/powerup_card_slot_machines".
			if (userEndpoints.networkDataEndpoints.ContainsKey(bpType))
			{
				value = userEndpoints.networkDataEndpoints[bpType];
			}
			else
			{
				value = GetHackURL(bpType);
			}
			// An empty route is only logged. ConfigureURL below is still called with the empty
			// string.
			if (string.IsNullOrEmpty(value))
			{
				Debug.LogWarning("Error no valid route found for: " + bpType.ToString());
			}

			// The registered object must derive from BPNetworkData to receive a URL. Otherwise the
			// error is logged and the source keeps no URL.
			var nbType = this.GetDataSource((int)bpType) as BPNetworkData;
			if (nbType != null)
			{
				nbType.ConfigureURL(value, userID);
			}
			else
			{
				Debug.LogError("Error, missing network data type: " + bpType.ToString());
			}
		}
		// This runs after every source has its URL. InitializeHackyBadData then creates the
		// gifting, leaderboard, inventory and goals objects that QueryHackSources and Update
		// depend on.
		base.Initialize();
		InitializeHackyBadData(userEndpoints, userID);
	}

	/// <summary>
	/// The inventory is ticked only after a full migration has completed and the inventory exists;
	/// the base update runs every frame regardless.
	/// </summary>
	override public void Update(float deltaTime)
	{
		if (this.DataLoaded && this.Inventory != null)
		{
			this.Inventory.Update(deltaTime);
		}
		base.Update(deltaTime);
	}

	/// <summary>
	/// Both callbacks are wrapped and may be null. On the critical callback the caller's action
	/// runs first, then the gifting and inventory queries start. On completion the migration runs
	/// before the caller's action, so the caller sees DataLoaded true and a populated data store.
	/// </summary>
	override public void QueryAllSources(Action onCriticalComplete, Action onAllComplete)
	{
		base.QueryAllSources( () => {
			if (onCriticalComplete != null)
			{
				onCriticalComplete();
			}
			QueryHackSources();
		},
		() => {
			MigrateToDataStore();

			if (onAllComplete != null)
			{
				onAllComplete();
			}
		});
	}

	/// <summary>
	/// For each registered type this fetches the store, converts its entries into reference-data
	/// documents and passes each list to SetDocuments. Every store is fetched with an "as" cast. If
	/// a store is missing or of another type, the cast yields null and the next member access
	/// throws a NullReferenceException. That stops the migration before the file is saved and
	/// before DataLoaded is set.
	/// </summary>
	void MigrateToDataStore()
	{
		// The target store is reached through the BingoPop singleton rather than held by this
		// controller.
		BPDataStore dataStore = BingoPop.Get().dataStoreController.dataStore;
		NDGameSettingsStore gameSettingsStore = GetDataStore((int)BPNetworkDataType.GameSettings) as NDGameSettingsStore;

		List<RDGameSetting> gameSettingsToSave = new List<RDGameSetting>();
		foreach (string key in gameSettingsStore.gameSettings.Keys)
		{
			RDGameSetting newGameSetting = RDGameSetting.ConvertFromND(key, gameSettingsStore.gameSettings[key]);
			gameSettingsToSave.Add(newGameSetting);
		}
		dataStore.Data.GameSettings.SetDocuments(gameSettingsToSave);

		NDCollectionsStore collectionsStore = GetDataStore((int)BPNetworkDataType.Collections) as NDCollectionsStore;

		List<RDCollectionEventData> collectionsToSave = new List<RDCollectionEventData>();
		// Mountain rewards from every collection are flattened into one list, and each collection
		// keeps the names of its own reward groups. For example, if collection A has two rewards
		// and B has one, mountains holds A's at indexes 0 and 1 and B's at 2, and A's event gets
		// two group names.
		List<ClassicCollectionData> classicCollections = new List<ClassicCollectionData>(collectionsStore.collections.Values);
		List<CollectionRewardData> mountains = new List<CollectionRewardData>();
		for (int i = 0; i < classicCollections.Count; i++)
		{
			List<string> rewardGroupNames = new List<string>();
			string refName = classicCollections[i].reference;
			for (int j = 0; j < classicCollections[i].mountainRewards.Count; j++)
			{
				// This writes setName onto the source reward object itself, tagging it with its
				// parent collection's reference before conversion.
				classicCollections[i].mountainRewards[j].setName = refName;
				mountains.Add(classicCollections[i].mountainRewards[j]);
				rewardGroupNames.Add(classicCollections[i].mountainRewards[j].rewardGroupName);
			}

			RDCollectionEventData newClassicCollection = RDCollectionEventData.ConvertFromND(classicCollections[i], rewardGroupNames);
			collectionsToSave.Add(newClassicCollection);
		}

		dataStore.Data.CollectionEventData.SetDocuments(collectionsToSave);

		List<RDCollectionRewardData> mountainCollectionsToSave = new List<RDCollectionRewardData>();
		for (int i = 0; i < mountains.Count; i++)
		{
			// The index passed is the position in the flattened list, so it follows the
			// enumeration order of the collections dictionary rather than a per-collection
			// position.
			RDCollectionRewardData nextMountain = RDCollectionRewardData.ConvertFromND(mountains[i], i);
			mountainCollectionsToSave.Add(nextMountain);
		}
		dataStore.Data.CollectionRewardData.SetDocuments(mountainCollectionsToSave);

		NDRewardGroupsStore rewardGroups = GetDataStore((int)BPNetworkDataType.RewardGroups) as NDRewardGroupsStore;
		List<RewardGroup> rewardGroupsToConvert = new List<RewardGroup>(rewardGroups.rewardGroups.Values);
		List<RDRewardGroup> rewardGroupsToSave = new List<RDRewardGroup>();
		for (int i = 0; i < rewardGroupsToConvert.Count; i++)
		{
			RDRewardGroup newRewardGroup = RDRewardGroup.ConvertFromND(rewardGroupsToConvert[i]);
			rewardGroupsToSave.Add(newRewardGroup);
		}
		dataStore.Data.RewardGroups.SetDocuments(rewardGroupsToSave);

		NDFeaturesStore features = GetDataStore((int)BPNetworkDataType.Features) as NDFeaturesStore;
		List<RDFeature> featuresToSave = new List<RDFeature>();
		foreach (string key in features.featureInfo.Keys)
		{
			RDFeature feature = RDFeature.ConvertFromND(key, features.featureInfo[key]);
			featuresToSave.Add(feature);
		}
		dataStore.Data.Features.SetDocuments(featuresToSave);

		NDLevelRequirementsStore levelRequirements = GetDataStore((int)BPNetworkDataType.LevelRequirements) as NDLevelRequirementsStore;
		List<RDLevelRequirement> levelRequirementsToSave = new List<RDLevelRequirement>();
		foreach (int levelReq in levelRequirements.requirements.Keys)
		{
			RDLevelRequirement nowLevelReq = RDLevelRequirement.ConvertFromND(levelReq, levelRequirements.requirements[levelReq]);
			levelRequirementsToSave.Add(nowLevelReq);
		}
		dataStore.Data.LevelRequirements.SetDocuments(levelRequirementsToSave);

		NDPurchaseScalesStore purchaseScales = GetDataStore((int)BPNetworkDataType.PurchaseScales) as NDPurchaseScalesStore;
		List<RDPurchaseScale> purchaseScalesToSave = new List<RDPurchaseScale>();
		foreach (PurchaseScaleData scaleData in purchaseScales.scaleInfo.Values)
		{
			RDPurchaseScale purchaseScale = RDPurchaseScale.ConvertFromND(scaleData);
			purchaseScalesToSave.Add(purchaseScale);
		}
		dataStore.Data.PurchaseScales.SetDocuments(purchaseScalesToSave);

		NDPowerupCardSlotMachineDataStore slotMachines = GetDataStore((int)BPNetworkDataType.PowerupCards) as NDPowerupCardSlotMachineDataStore;
		List<RDPowerupCardSlotMachine> slotMachinesToSave = new List<RDPowerupCardSlotMachine>();
		foreach (string key in slotMachines.slotMachines.Keys)
		{
			RDPowerupCardSlotMachine nowSlotMachine = RDPowerupCardSlotMachine.ConvertFromND(slotMachines.slotMachines[key]);
			slotMachinesToSave.Add(nowSlotMachine);
		}
		dataStore.Data.PowerupCardSlotMachines.SetDocuments(slotMachinesToSave);

		NDCultureFunnelStore cultureFunnels = GetDataStore((int)BPNetworkDataType.CultureFunnel) as NDCultureFunnelStore;
		List<RDCultureFunnel> cultureFunnelToSave = new List<RDCultureFunnel>();
		foreach(string key in cultureFunnels.cultures.Keys)
		{
			CultureFunnelData cultureFunnel = cultureFunnels.cultures[key];
			cultureFunnelToSave.Add(RDCultureFunnel.ConvertFromND(cultureFunnel));
		}
		dataStore.Data.CultureFunnels.SetDocuments(cultureFunnelToSave);

		NDDynamicLimitedOfferStore dynamicLimitedOffers = GetDataStore((int)BPNetworkDataType.LimitedTimeOffers) as NDDynamicLimitedOfferStore;
		List<RDDynamicLimitedOffer> dynamicLimitedOffersToSave = new List<RDDynamicLimitedOffer>();
		foreach(string key in dynamicLimitedOffers.idToOffer.Keys)
		{
			RDDynamicLimitedOffer offer = RDDynamicLimitedOffer.ConvertFromND(dynamicLimitedOffers.idToOffer[key]);
			dynamicLimitedOffersToSave.Add(offer);
		}
		dataStore.Data.DynamicLimitedOffers.SetDocuments(dynamicLimitedOffersToSave);

		NDLevelBonusesStore levelBonuses = GetDataStore((int)BPNetworkDataType.LevelBonuses) as NDLevelBonusesStore;
		List<RDLevelBonus> levelBonusesToSave = new List<RDLevelBonus>();
		foreach (LevelBonusData levelBonus in levelBonuses.bonuses.Values)
		{
			RDLevelBonus offer = RDLevelBonus.ConvertFromND(levelBonus);
			levelBonusesToSave.Add(offer);
		}
		dataStore.Data.LevelBonuses.SetDocuments(levelBonusesToSave);

		NDFacebookShareImagesStore facebookShareImages = GetDataStore((int)BPNetworkDataType.FacebookShareImages) as NDFacebookShareImagesStore;
		List<RDFacebookShareImage> facebookShareImagesToSave = new List<RDFacebookShareImage>();
		foreach(string key in facebookShareImages.facebookShareImages.Keys)
		{
			facebookShareImagesToSave.Add(new RDFacebookShareImage(key, facebookShareImages.facebookShareImages[key]));
		}
		dataStore.Data.FacebookShareImages.SetDocuments(facebookShareImagesToSave);

		NDSimpleBotStore botTimings = GetDataStore((int)BPNetworkDataType.SimpleBotTimings) as NDSimpleBotStore;
		List<RDSimpleBotTiming> botTimingsToSave = new List<RDSimpleBotTiming>();
		foreach (BotTimingData botTiming in botTimings.botTypeToTimings.Values)
		{
			botTimingsToSave.Add(RDSimpleBotTiming.ConvertFromND(botTiming));
		}
		dataStore.Data.BotTimings.SetDocuments(botTimingsToSave);

		NDCherryConverterStore cherryConverter = GetDataStore((int)BPNetworkDataType.CherryConverter) as NDCherryConverterStore;
		List<RDCherryConverter> converterToSave = new List<RDCherryConverter>();
		// Exactly one converter document is saved, built from the store's single data object.
		converterToSave.Add(RDCherryConverter.ConvertFromND(cherryConverter.cherryConverterData));
		dataStore.Data.CherryConverter.SetDocuments(converterToSave);

		NDRewardDistributorsStore distributors = GetDataStore((int)BPNetworkDataType.RewardDistributors) as NDRewardDistributorsStore;
		List<RDRewardDistributor> distributorsToSave = new List<RDRewardDistributor>();
		// The distributors store is enumerated directly rather than through a dictionary's Values.
		foreach (var distributor in distributors.rewardDistributors)
		{
			distributorsToSave.Add(RDRewardDistributor.ConvertFromND(distributor));
		}
		dataStore.Data.RewardDistributors.SetDocuments(distributorsToSave);

		NDRiggedGamesStore riggedGames = GetDataStore((int)BPNetworkDataType.RiggedGames) as NDRiggedGamesStore;
		List<RDRiggedGame> riggedGamesToSave = new List<RDRiggedGame>();
		foreach (var game in riggedGames.riggedGames.Values)
		{
			riggedGamesToSave.Add(RDRiggedGame.ConvertFromND(game));
		}
		dataStore.Data.RiggedGames.SetDocuments(riggedGamesToSave);

		// Three store documents are saved, in this order: the full converted store, then "Coins"
		// and "Cherries" stores holding the items of that product type. Items of any other product
		// type appear only in the full store.
		NDStoresData stores = GetDataStore((int)BPNetworkDataType.Stores) as NDStoresData;
		List<RDStore> storesToSave = new List<RDStore>();
		RDStore rdstore = RDStore.ConvertFromND(stores);
		storesToSave.Add(rdstore);
		RDStore rdCherryStore = new RDStore("Cherries");
		RDStore rdCoinStore = new RDStore("Coins");
		rdCherryStore.allStoreItems = new List<StoreItem>();
		rdCoinStore.allStoreItems = new List<StoreItem>();
		foreach (var item in rdstore.allStoreItems)
		{
			if (item.productType == StoreItem.ProductType.Coin)
			{
				rdCoinStore.allStoreItems.Add(item);
			}
			else if(item.productType == StoreItem.ProductType.Cherry)
			{
				rdCherryStore.allStoreItems.Add(item);
			}
		}
		storesToSave.Add(rdCoinStore);
		storesToSave.Add(rdCherryStore);
		dataStore.Data.Stores.SetDocuments(storesToSave);

		NDJackpotEventStore jackpotEvent = GetDataStore((int)BPNetworkDataType.Jackpots) as NDJackpotEventStore;
        List<RDJackpot> jackpotsToSave = new List<RDJackpot>();
        // Jackpot events are stored as lists per key, and they are flattened here into a single
        // document list.
        foreach (List<JackpotEventData> jackpots in jackpotEvent.jackpotEvents.Values)
        {
            foreach (JackpotEventData jackpot in jackpots)
            {
				jackpotsToSave.Add(RDJackpot.ConvertFromND(jackpot));
            }
        }
		dataStore.Data.JackpotEvents.SetDocuments(jackpotsToSave);

		ItemCatalogueStore itemCatalogue = GetDataStore((int)BPNetworkDataType.ItemCatalogue) as ItemCatalogueStore;
		List<RDCatalogueItem> itemsToSave = new List<RDCatalogueItem>();
		List<RDUserInventoryItem> userInventoryItems = new List<RDUserInventoryItem>();
		List<RDCollectionItem> collectionItems = new List<RDCollectionItem>();
		List<RDCollectibleItem> collectibles = new List<RDCollectibleItem>();
		List<RDDailyBonusItem> dailyBonusItems = new List<RDDailyBonusItem>();
		List<RDPowerupItem> powerUpItems = new List<RDPowerupItem>();
		List<RDMetaDataItem> metadataItems = new List<RDMetaDataItem>();
		List<RDDauberItem> dauberItems = new List<RDDauberItem>();
		List<RDSpecialObjectItem> specialObjectItems = new List<RDSpecialObjectItem>();
		// Each catalogue item is routed by its reported type into the matching typed list. A type
		// with no case here adds nothing to the typed lists. Each typed conversion receives the
		// item through an "as" cast, so the reported type must match the runtime class.
		foreach (Item item in itemCatalogue.catalogueByRef.Values)
		{
			switch (item.GetItemType())
			{
				case CatalogueItem.CatalogueType.InventoryItem:
					userInventoryItems.Add(RDUserInventoryItem.ConvertFromND(item as UserInventoryItem));
					break;

				case CatalogueItem.CatalogueType.CollectionItem:
					collectionItems.Add(RDCollectionItem.ConvertFromND(item as CollectionItem));
					break;

				case CatalogueItem.CatalogueType.CollectibleInfo:
					collectibles.Add(RDCollectibleItem.ConvertFromND(item as CollectibleInfo));
					break;

				case CatalogueItem.CatalogueType.DailyBonusItem:
					dailyBonusItems.Add(RDDailyBonusItem.ConvertFromND(item as DailyBonusItem));
					break;

				case CatalogueItem.CatalogueType.Powerup:
					powerUpItems.Add(RDPowerupItem.ConvertFromND(item as Powerup));
					break;

				case CatalogueItem.CatalogueType.MetadataItem:
					metadataItems.Add(RDMetaDataItem.ConvertFromND(item as MetadataItem));
					break;

				case CatalogueItem.CatalogueType.DauberItem:
					dauberItems.Add(RDDauberItem.ConvertFromND(item as DauberItem));
					break;

				case CatalogueItem.CatalogueType.SpecialObjectItem:
					specialObjectItems.Add(RDSpecialObjectItem.ConvertFromND(item as SpecialObjectItem));
					break;
			}
			itemsToSave.Add(RDCatalogueItem.ConvertFromND(item));
		}
		dataStore.Data.UserInventoryItems.SetDocuments(userInventoryItems);
		dataStore.Data.CollectionItems.SetDocuments(collectionItems);
		dataStore.Data.CollectibleItems.SetDocuments(collectibles);
		dataStore.Data.DailyBonusItems.SetDocuments(dailyBonusItems);
		dataStore.Data.PowerupItems.SetDocuments(powerUpItems);
		dataStore.Data.MetadataItems.SetDocuments(metadataItems);
		dataStore.Data.DauberItems.SetDocuments(dauberItems);
		dataStore.Data.SpecialObjectItems.SetDocuments(specialObjectItems);


		NDHudIconsStore hudIcons = GetDataStore((int)BPNetworkDataType.HudIcons) as NDHudIconsStore;
		List<RDHudIcon> hudIconsToSave = new List<RDHudIcon>();
		foreach (var item in hudIcons.hudIcons)
		{
			hudIconsToSave.Add(RDHudIcon.ConvertFromND(item));
		}
		dataStore.Data.HudIcons.SetDocuments(hudIconsToSave);
 
		NDStagesStore stages = GetDataStore((int)BPNetworkDataType.Stages) as NDStagesStore;
		List<StageData> stagesToConvert = new List<StageData>(stages.stages.Values);
		// One bingo pattern is kept per modeKey, and the first stage seen wins. For example, if
		// stages S1 and S2 both have modeKey "classic", only the pattern from S1 is saved, while
		// both stages are still saved below.
		Dictionary<string, RDBingoPattern> patterns = new Dictionary<string, RDBingoPattern>();
		for (int i = 0; i < stagesToConvert.Count; i++)
		{
			if (!patterns.ContainsKey(stagesToConvert[i].modeKey))
			{
				patterns.Add(stagesToConvert[i].modeKey, RDBingoPattern.ConvertFromND(stagesToConvert[i]));
			}
		}
		dataStore.Data.BingoPatterns.SetDocuments(new List<RDBingoPattern>(patterns.Values));

		List<RDStage> stagesToSave = new List<RDStage>();
		for (int i = 0; i < stagesToConvert.Count; i++)
		{
			stagesToSave.Add(RDStage.ConvertFromND(stagesToConvert[i]));
		}
		dataStore.Data.Stages.SetDocuments(stagesToSave);

		NDModesStore modes = GetDataStore((int)BPNetworkDataType.Modes) as NDModesStore;
		List<RDMode> modesToSave = new List<RDMode>();
		foreach (ModeData mode in modes.modes.Values)
		{
			modesToSave.Add(RDMode.ConvertFromND(mode));
		}
		dataStore.Data.Modes.SetDocuments(modesToSave);

		NDFarmCollectionsStore farmCollectionsStore = GetDataStore((int)BPNetworkDataType.FarmCollections) as NDFarmCollectionsStore;
		List<RDFarmCollectionEvent> farmCollectionEvents = new List<RDFarmCollectionEvent>();
		List<RDFarmCrop> farmCrops = new List<RDFarmCrop>();
		foreach (string key in farmCollectionsStore.collections.Keys)
		{
			FarmCollectionData farmCollectionData = farmCollectionsStore.collections[key];
			RDFarmCollectionEvent farmCollectionEvent = RDFarmCollectionEvent.ConvertFromND(farmCollectionData);
			farmCollectionEvents.Add(farmCollectionEvent);
			foreach(FarmCropData cropData in farmCollectionData.farmCropDatas)
			{
				// A null crop entry is logged and skipped. Its event has already been converted
				// and added above, so it is saved anyway.
				if (cropData == null)
				{
					Debug.LogError("WHY IS THERE NULL DATA IN THIS EVENT!");
					continue;
				}
				farmCrops.Add(RDFarmCrop.ConvertFromND(cropData));
			}
		}
		dataStore.Data.FarmCollectionEvents.SetDocuments(farmCollectionEvents);
		dataStore.Data.FarmCrops.SetDocuments(farmCrops);



		NDLocalNotificationsStore localNotificationsStore = GetDataStore((int)BPNetworkDataType.LocalNotifications) as NDLocalNotificationsStore;
		List<RDLocalNotification> localNotificationsDocs = new List<RDLocalNotification>();
		foreach (var localNotification in localNotificationsStore.localNotifications.Values)
		{
			localNotificationsDocs.Add(RDLocalNotification.ConvertFromND(localNotification));
		}
		dataStore.Data.LocalNotifications.SetDocuments(localNotificationsDocs);


		// The file name is fixed under Application.dataPath, so each migration writes the same
		// file after every document list has been set.
		string savePath = Application.dataPath + "/Resources/ReferenceData.txt";
		dataStore.SaveData(savePath);
		
		// This is reached only when every block above has completed, and it enables the inventory
		// tick in Update.
		m_DataLoaded = true;
	}

	/// <summary>
	/// This needs Initialize to have run first, because gifting and Inventory are used without null
	/// checks.
	/// </summary>
	private void QueryHackSources()
	{
		this.gifting.QueryReceivedGifts();
		// A negative user inventory version is treated as unknown, and the inventory keeps its own
		// ServerInventoryVersion.
		if (BingoPop.Get().userController.InventoryVersion >= 0)
		{
			this.Inventory.ServerInventoryVersion = BingoPop.Get().userController.InventoryVersion;
		}
		this.Inventory.FetchInventory(BingoPop.Get().userController.OnFetchInventoryCompleted);
	}

	private void InitializeHackyBadData(UserEndpoints Endpoints, string userID)
	{
		// The receipt-validation URL is applied only when the endpoint is present. The provider's
		// validator must be a BPPaymentValidator, or the "as" cast leaves it null.
		if (Endpoints.ValidateReceipt != null)
		{
			BPPaymentValidator validator = BingoPop.Get().m_paymentProvider.GetPaymentValidator() as BPPaymentValidator;
			validator.SetPaymentValidationURL(Endpoints.ValidateReceipt);
		}

		this.gifting = new BPGifting(Endpoints.Gifting.Received, Endpoints.Gifting.Sent, Endpoints.Gifting.Reward);
		this.stageLeaderboards = new BPStageLeaderboards(Endpoints.StageLeaderboards);
		this.leaderboards = new BPLeaderboards(Endpoints.Leaderboards);
		// The inventory has to be created, initialized and loaded before goals.Initialize below,
		// which receives it.
		this.Inventory = new InventoryController();
		this.Inventory.Initialize();
		this.Inventory.LoadContent();

        this.goals.Configure(false, Velrilix.Core.VelrilixRequestType.GET);
        this.goals.UpdateUserID(userID);
        // Unlike the loop in Initialize, this lookup tolerates a null endpoint map. A missing
        // Goals route leaves the URL null, and that null is passed to ConfigureURL.
        string goalsURL = (Endpoints.networkDataEndpoints != null && Endpoints.networkDataEndpoints.ContainsKey(BPNetworkDataType.Goals)) ? Endpoints.networkDataEndpoints[BPNetworkDataType.Goals] : null;
        this.goals.ConfigureURL(goalsURL);
        this.goals.Initialize(Inventory);
        this.goals.LoadContent();
	}

	/// <summary>
	/// After the base load, the migration runs with the stores' current contents and sets
	/// DataLoaded. It runs again when QueryAllSources completes, rewriting the documents and the
	/// saved file.
	/// </summary>
	override public void LoadContent()
	{
	    base.LoadContent();
	    MigrateToDataStore();
    }

	/// <summary>
	/// This fallback logs a warning on every call. PowerupCards gets a fixed relative path and
	/// CultureFunnel takes the user controller's URL. Any other type returns an empty string, which
	/// Initialize reports as having no valid route.
	/// </summary>
	public string GetHackURL(BPNetworkDataType type)
	{

		Debug.LogWarning("Warning: Using a hack to get the route for: " + type.ToString());
		switch(type)
		{
			case BPNetworkDataType.PowerupCards:
				return "/powerup_card_slot_machines";

			case BPNetworkDataType.CultureFunnel:
				return BingoPop.Get().userController.CultureFunnelURL;

			default:
				return string.Empty;
		}
	}
}

/*
 * Loads stage definitions from the nd_stages network response and answers lookups over them.
 * ValidateResponse requires the stage list plus four special-object lists. ProcessJSON parses each
 * stage onto code defaults, attaches any special-object config keyed by the same stageRef, and
 * stores the stages by stageRef. ProcessDataUpdate then resolves each stage's asset bundles from
 * the active store. The query methods read GetActiveData as an NDStagesStore and walk its stage
 * dictionary, so the order of their results follows dictionary enumeration. Static default
 * builders supply fallback stage, reward and style values, and two migration methods reconcile
 * older inventory items with special-object items.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.NetworkData;
using Velrilix.Library.AssetBundles;
using UnityEngine;
using UnityEngine.Advertisements;

public class NDStages : BPNetworkData
{
    public NDStages()
        : base()
    {
    }

    /// <summary>
    /// Only checks that the response is a dictionary holding the five keys ProcessJSON reads; it
    /// does not check their value types or contents.
    /// </summary>
    protected override bool ValidateResponse(ref object response)
    {
        Dictionary<string, object> responseDict = response as Dictionary<string, object>;
        if (responseDict == null)
        {
            return false;
        }
        if (!responseDict.ContainsKey("data"))
        {
            return false;
        }

        if (!responseDict.ContainsKey("special_object_stage_configs"))
        {
            return false;
        }

        if (!responseDict.ContainsKey("special_object_baits"))
        {
            return false;
        }

        if (!responseDict.ContainsKey("special_object_item_payouts"))
        {
            return false;
        }
        if (!responseDict.ContainsKey("special_object_star_tiers"))
        {
            return false;
        }

        return true;
    }
		
	/// <summary>
	/// Runs the base update first, then reads the active store and rebuilds every stage's
	/// bundleDatas from scratch, so repeated updates replace the list rather than append to it.
	/// </summary>
	public override void ProcessDataUpdate()
    {		
		base.ProcessDataUpdate();
		NDStagesStore store = this.GetActiveData() as NDStagesStore;
		
		//set up bundle dependencies for each stage
		foreach( StageData stageData in store.stages.Values )
		{
			// The bundle named by stageRef always goes first, followed by additonalBundles in
			// their listed order; whatever GetBundle returns is added without a check.
			stageData.bundleDatas = new List<AssetBundleData>();
			stageData.bundleDatas.Add( BingoPop.Get().m_assetController.GetBundle(stageData.stageRef) );
			foreach(string bundle in stageData.additonalBundles)
			{
				stageData.bundleDatas.Add( BingoPop.Get().m_assetController.GetBundle(bundle));
			}
		}
	}
	
	public override string GetDataName ()
	{
		return "nd_stages";
	}
	
	/// <summary>
	/// Builds a fresh NDStagesStore instead of editing the active one. A response that is not a
	/// dictionary returns false, leaving an empty store in the out parameter.
	/// </summary>
	protected override bool ProcessJSON( ref object response, out NetworkDataStore newDataStore )
    {
       newDataStore = new NDStagesStore();
       NDStagesStore store = newDataStore as NDStagesStore;
        
        Dictionary<string, object> responseDict = response as Dictionary<string, object>;
        if (responseDict == null)
        {
            return false;
        }
		
		List<object> stages;
		
		Dictionary<string, SpecialObjectStageConfig> specialObjectStageConfigs = new Dictionary<string, SpecialObjectStageConfig>();
		// This is indexed directly and cast, so a missing data key throws KeyNotFoundException and
		// a non-list value throws InvalidCastException; the four special-object lists below use as
		// and become null when they are not lists.
		stages = (List<object>)responseDict["data"];

        List<object> specialObjectStageConfig = responseDict["special_object_stage_configs"] as List<object>;
        List<object> specialObjectBait = responseDict["special_object_baits"] as List<object>;
        List<object> specialObjectItemPayouts = responseDict["special_object_item_payouts"] as List<object>;
        List<object> specialObjectStarTiers = responseDict["special_object_star_tiers"] as List<object>;

        
        
        // Special-object configs are parsed once, up front, into a dictionary keyed by stage ref
        // so each stage below can look up its config.
        SpecialObjectStagesData  specialObjectStageData  = new SpecialObjectStagesData();
        specialObjectStageConfigs = specialObjectStageData.ParseSpecialObjectStageData(specialObjectStageConfig, specialObjectBait, specialObjectItemPayouts, specialObjectStarTiers);

		foreach (Dictionary<string, object> stageJSON in stages) {
			StageData stageData = ParseStageData(stageJSON);
			if(stageData != null)
			{
				// Stages without a matching config keep whatever m_specialObjectStageConfig the
				// defaults and the parser left.
				if(specialObjectStageConfigs.ContainsKey(stageData.stageRef))
				{
					stageData.m_specialObjectStageConfig = specialObjectStageConfigs[stageData.stageRef];
				}
				// Dictionary.Add throws ArgumentException if two stages in one response share a
				// stageRef, so refs must be unique within a response.
				store.stages.Add(stageData.stageRef, stageData);
			}
		}

        return true;
    }

    /// <summary>
    /// The fallback store has one stage under the key stage1, matching DefaultStageData's stageRef,
    /// with the three medal rewards swapped in for the default empty list.
    /// </summary>
    protected override NetworkDataStore GenerateEmptyData()
    {
        NDStagesStore stagesStore = new NDStagesStore();
        StageData stage = DefaultStageData();
        stage.bingoMedalRewards = DefaultRankRewards();
        stagesStore.stages.Add("stage1", stage);
        return stagesStore;
    }

    /// <summary>
    /// Sums puzzle-complete items across stages in the lobby, capping each stage at its puzzle
    /// total. Example: a stage with 5 puzzles and 7 collected adds 5, one with 4 puzzles and 2
    /// collected adds 2, giving 7.
    /// </summary>
    public int GetPostcardStarCountForLobbyKey(StageData.LobbyKey lobbyKey)
    {
        int starCount = 0;
        NDStagesStore data = this.GetActiveData() as NDStagesStore;
        foreach( StageData stage in data.stages.Values ) {
            if ( stage.lobbyKey == lobbyKey ) {
                int collected = BingoPop.Get().networkDataController.Inventory.QuantityOfItem(ItemConstants.Puzzle.Complete(stage.stageRef));
                starCount += Mathf.Min(collected, stage.m_totalPuzzleCount);
            }
        }

        return starCount;
    }

	/// <summary>
	/// Returns each distinct lobby key once, in the order stages are enumerated, leaving out the
	/// excluded key as well as Scratcher and BottomIcon.
	/// </summary>
	public List<StageData.LobbyKey> GetAllLobbyKeys( StageData.LobbyKey excludedLobbyKey )
	{
		List<StageData.LobbyKey> lobbyKeys = new List<StageData.LobbyKey>();

		// See what lobbies the stages are a part of.
		NDStagesStore data = this.GetActiveData() as NDStagesStore;
		foreach( StageData stage in data.stages.Values )
		{
			if ( stage.lobbyKey != excludedLobbyKey && stage.lobbyKey != StageData.LobbyKey.Scratcher && stage.lobbyKey != StageData.LobbyKey.BottomIcon )
			{
				// List.Contains is a linear scan; it keeps the result free of duplicates when many
				// stages share a lobby.
				if ( !lobbyKeys.Contains( stage.lobbyKey ) )
					lobbyKeys.Add( stage.lobbyKey );
			}
		}

		return lobbyKeys;		
	}

	/// <summary>
	/// Returns the first stage, in dictionary order, that belongs to the lobby and has unlocksLobby
	/// set, or null when none does; if several qualify, which one wins depends on enumeration
	/// order.
	/// </summary>
	public StageData GetUnlockStageForLobbyKey( StageData.LobbyKey lobbyKey )
	{
		NDStagesStore data = this.GetActiveData() as NDStagesStore;
		foreach( StageData stage in data.stages.Values )
		{
			if ( stage.lobbyKey == lobbyKey && stage.unlocksLobby )
				return stage;
		}

        return null;
    }

    /// <summary>
    /// Returns null for a null or empty ref, a missing store or stage map, or an unknown ref; only
    /// the unknown-ref case logs a warning.
    /// </summary>
    public StageData GetStageByStageRef(string stageRef)
    {
        if (string.IsNullOrEmpty(stageRef))
        {
            return null;
        }

        NDStagesStore data = this.GetActiveData() as NDStagesStore;
        if (data == null)
        {
            return null;
        }

        if (data.stages == null)
        {
            return null;
        }

        if (data.stages.ContainsKey(stageRef))
        {
            return data.stages[stageRef];
        } else
        {
            Debug.LogWarning("Stage key " + stageRef + " does not exist!");
        }

        return null;
    }

	/// <summary>
	/// Passing the enum's default value acts as a wildcard and returns every stage; otherwise only
	/// stages whose lobbyKey matches are returned. The list is new, so callers may sort it without
	/// touching the store.
	/// </summary>
	public List<StageData> AllStages( StageData.LobbyKey lobbyKey )
	{
		NDStagesStore data = this.GetActiveData() as NDStagesStore;
		List<StageData> stages = new List<StageData>();
	
		foreach ( StageData stageData in data.stages.Values )
		{
			if ( stageData.lobbyKey == lobbyKey || lobbyKey == default(StageData.LobbyKey) )
			{
				stages.Add( stageData );
			}
		}

		return stages;
	}

    /// <summary>
    /// The result holds at most one stage, and no sorting happens: it is the first stage in
    /// enumeration order that shows in the event HUD and is either unlocked or allowed to show
    /// while locked.
    /// </summary>
    public List<StageData> GetSortedActiveEventHudStages()
    {
        List<StageData> activeStages = new List<StageData>();
        StageData firstUnplayedStage = null;
        foreach (StageData stageData in ((NDStagesStore)this.GetActiveData()).stages.Values)
        {
            if (stageData.showInEventHud)
            {
                // After the first match the loop keeps running but changes nothing more.
                if (firstUnplayedStage == null)
                {
                    if (stageData.IsStageUnlocked() || stageData.showInEventHudWhenLocked)
                    {
                        firstUnplayedStage = stageData;
                    }
                }
            }
        }

        if (firstUnplayedStage != null)
        {
            activeStages.Add(firstUnplayedStage);
        }
        return activeStages;
    }

    /// <summary>
    /// Returns the Common Lobby stage with the largest m_unlockValue not above level. Example:
    /// unlock values 1, 5 and 10 with level 7 give the stage at 5; level 0 gives null.
    /// </summary>
    public StageData GetHighestPlayableStage(int level)
    {
        StageData highestPlayableStage = null;

        //gather all Common Lobby stages, sorted by unlock level
        List<StageData> stages = AllStages(StageData.LobbyKey.CommonLobby);
        // The ascending sort lets the loop stop at the first stage above level. List.Sort is not
        // stable, so among stages with equal unlock values the one returned is not fixed.
        stages.Sort((StageData x, StageData y) => { return x.m_unlockValue.CompareTo(y.m_unlockValue); });

        //return the last unlocked stage
        foreach (StageData stage in stages)
        {
            if (stage.m_unlockValue <= level)
            {
                highestPlayableStage = stage;
            } else
            {
                break;
            }
        }

        return highestPlayableStage;
    }

	/* returns default stage data overridden by the values in the json */
	StageData ParseStageData( Dictionary<string, object> stageJSON )
    {
        // Each call gets a new default object with its own lists, so parsed stages never share
        // list instances.
        StageData stageData = DefaultStageData();
        stageData.ParseStageData(stageJSON);

        return stageData;
	}

    /// <summary>
    /// Public and static so other code can obtain the same baseline stage; every call allocates new
    /// lists, so changing one stage's rewards, daub sounds or puzzle rewards cannot leak into
    /// another.
    /// </summary>
    public static StageData DefaultStageData()
    {
        StageData stageData = new StageData
        {
            stageRef = "stage1",
            modeKey = "classic_1",
            m_cost = 1,
            bingosRemainingWarningCount = 10,
            bingoMedalRewards = new List<TopBingoReward>(),
            daubSounds = new List<string>(),
            m_baseDaubXpReward = 2,
            m_collectionMode = StageData.CollectionMode.Postcard,
            notificationIconPrefabPath = "Prefabs/LobbyView/NotificationIconPostcard",
            puzzleRewards = new List<PuzzleRewardData>() { }

        };

        return stageData;
    }

    /// <summary>
    /// Medal rewards are listed in place order, first to third; GenerateEmptyData assigns them to
    /// the fallback stage.
    /// </summary>
    List<TopBingoReward> DefaultRankRewards()
    {

        List<TopBingoReward> ranks = new List<TopBingoReward>()
        {
        new TopBingoReward( "1st Place!", GameRewardData.eRewardType.BingoMedal1 ),
        new TopBingoReward( "2nd Place!", GameRewardData.eRewardType.BingoMedal2 ),
        new TopBingoReward( "3rd Place!", GameRewardData.eRewardType.BingoMedal3 )
        };
        return ranks;
    }

    /// <summary>
    /// Colors here are written as channel over 255 because Unity's Color takes floats from 0 to 1.
    /// alternateCardFontColor calls DefaultFontSpecifierCard a second time, so it equals the card
    /// font color.
    /// </summary>
    static StageStyle DefaultStageStyle()
    {
        StageStyle style = new StageStyle()
        {
            theme = "stage1",
            callRunway = new CallRunwayStyle(),
            callBoard = DefaultCallBoardStyle(),
            fontSpecifierCard = DefaultFontSpecifierCard(),
            fontSpecifierXpReward = DefaultFontSpecifierXpReward(),
            fontSpecifierCherryReward = DefaultFontSpecifierCherryReward(),
            fontSpecifierCoinReward = DefaultFontSpecifierCoinReward(),
            outlineMaterialName = "Fonts/HammersmithOne_WhiteOutline",
            alternateCardFontColor = (DefaultFontSpecifierCard().color)
        };

        return style;
    }

    /// <summary>
    /// Builds six separate FontSpecifier objects so no two style slots share an instance. The mini
    /// and full-size sets carry the same values: normal numbers are white at 0.3 alpha, called
    /// numbers are opaque white, and highlighted numbers are a green tint at a characterSize of
    /// 0.10 rather than 0.09.
    /// </summary>
    static CallBoardStyle DefaultCallBoardStyle()
    {
        FontSpecifier mini_fontSpecifierNormal = new FontSpecifier()
        {
            fontName = "HammersmithOne",
            characterSize = 0.09f,
            fontSize = 20,
            anchor = TextAnchor.MiddleCenter,
            color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 0.3f)
        };
        FontSpecifier mini_fontSpecifierCalled = new FontSpecifier()
        {
            fontName = "HammersmithOne",
            characterSize = 0.09f,
            fontSize = 20,
            anchor = TextAnchor.MiddleCenter,
            color = new Color(255f / 255f, 255f / 255f, 255f / 255f)
        };
        FontSpecifier mini_fontSpecifierHighlighted = new FontSpecifier()
        {
            fontName = "HammersmithOne",
            characterSize = 0.10f,
            fontSize = 20,
            anchor = TextAnchor.MiddleCenter,
            color = new Color(195f / 255f, 255f / 255f, 128f / 255f)
        };

        FontSpecifier fontSpecifierNormal = new FontSpecifier()
        {
            fontName = "HammersmithOne",
            characterSize = 0.09f,
            fontSize = 20,
            anchor = TextAnchor.MiddleCenter,
            color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 0.3f)
        };
        FontSpecifier fontSpecifierCalled = new FontSpecifier()
        {
            fontName = "HammersmithOne",
            characterSize = 0.09f,
            fontSize = 20,
            anchor = TextAnchor.MiddleCenter,
            color = new Color(255f / 255f, 255f / 255f, 255f / 255f)
        };
        FontSpecifier fontSpecifierHighlighted = new FontSpecifier()
        {
            fontName = "HammersmithOne",
            characterSize = 0.10f,
            fontSize = 20,
            anchor = TextAnchor.MiddleCenter,
            color = new Color(195f / 255f, 255f / 255f, 128f / 255f)
        };

        CallBoardStyle style = new CallBoardStyle()
        {
            logoOffset = Vector3.zero,
            logoScale = new Vector3(1.0f, 1.0f, 1.0f),

            fontSpecifierNormal = fontSpecifierNormal,
            fontSpecifierCalled = fontSpecifierCalled,
            fontSpecifierHighlighted = fontSpecifierHighlighted,

            fontSpecifierNormalMini = mini_fontSpecifierNormal,
            fontSpecifierCalledMini = mini_fontSpecifierCalled,
            fontSpecifierHighlightedMini = mini_fontSpecifierHighlighted
        };

        return style;
    }

    /// <summary>
    /// Reports the achievement as 100 percent complete through Unity's Social API, with no
    /// callback. It is skipped on Amazon builds, when the local user is not authenticated, or when
    /// the stage has no achievementID.
    /// </summary>
    public void HandleStageAchievement(StageData data)
    {
        if (!VelrilixSettings.BuildPlatformAmazon && Social.localUser.authenticated && !string.IsNullOrEmpty(data.achievementID))
        {
            Social.ReportProgress(data.achievementID, 100, null);
        }
    }

    /// <summary>
    /// The card font pairs a dark color with a white strokeColor and sets no anchor, unlike the
    /// three reward specifiers below.
    /// </summary>
    static FontSpecifier DefaultFontSpecifierCard()
    {
        return new FontSpecifier()
        {
            fontName = "HammersmithOne",
            materialName = "HammersmithOne_WhiteOutline",
            characterSize = 0.08f,
            fontSize = 64,
            color = new Color(3f / 255f, 44f / 255f, 60f / 255f),
            strokeColor = new Color(255f / 255f, 255f / 255f, 255f / 255f)
        };
    }

    static FontSpecifier DefaultFontSpecifierXpReward()
    {
        return new FontSpecifier()
        {
            fontName = "HVDComicSerifPro",
            materialName = "HVDComicSerifPro_Outline_Shadow",
            characterSize = 0.08f,
            fontSize = 24,
            anchor = TextAnchor.MiddleCenter,
            color = new Color(25f / 255f, 144f / 255f, 42f / 255f)
        };
    }

    static FontSpecifier DefaultFontSpecifierCherryReward()
    {
        return new FontSpecifier()
        {
            fontName = "HVDComicSerifPro",
            materialName = "HVDComicSerifPro_Outline_Shadow",
            characterSize = 0.08f,
            fontSize = 24,
            anchor = TextAnchor.MiddleCenter,
            color = new Color(218f / 255f, 76f / 255f, 26f / 255f)
        };
    }

    static FontSpecifier DefaultFontSpecifierCoinReward()
    {
        return new FontSpecifier()
        {
            fontName = "HVDComicSerifPro",
            materialName = "HVDComicSerifPro_Outline_Shadow",
            characterSize = 0.08f,
            fontSize = 24,
            anchor = TextAnchor.MiddleCenter,
            color = new Color(231f / 255f, 85f / 255f, 26f / 255f)
        };
    }

    /// <summary>
    /// For each catalogue special object whose ref starts with pirates_, reads the inventory item
    /// named by the ref without that prefix, so pirates_x maps to x. If that item holds a nonzero
    /// quantity, the special object's inventory quantity is raised to match it; it is never
    /// lowered.
    /// </summary>
    public void MigratePirateSpecialObjectsToNewSystem()
    {
        List<string>pirateTokens = new List<string>() {
            "pirates_"
        };

        InventoryController invController = BingoPop.Get().networkDataController.Inventory;
        ItemCatalogueStore catalogueStore = BingoPop.Get().networkDataController.GetDataStore(21) as ItemCatalogueStore;

        List<Item> specialObjects = catalogueStore.GetItemsOfType(CatalogueItem.CatalogueType.SpecialObjectItem);

        for (int i = 0; i < specialObjects.Count; i++)
        {
            Item collectibleItem = null;
            for (int j = 0; j < pirateTokens.Count; j++)
            {
                if (specialObjects[i].Ref.StartsWith(pirateTokens[j]))
                {
                    string newCollectibleName = specialObjects[i].Ref.Substring(pirateTokens[j].Length);
                    collectibleItem = invController.GetItem(newCollectibleName);
                    if (collectibleItem != null)
                    {
                        break;
                    }
                }
            }

            // Objects with no prefixed match, or whose match holds zero, are left untouched.
            if (collectibleItem == null || collectibleItem.Quantity == 0)
            {
                continue;
            }

            CollectibleInfo collectibleInfo = collectibleItem as CollectibleInfo;

            SpecialObjectItem soItem = invController.GetItem(specialObjects[i].Ref) as SpecialObjectItem;
            int qty = collectibleInfo.Quantity;

            // When the special object is absent, it is granted the full collectible quantity and
            // fetched again, so the top-up check below compares against the quantity after that
            // grant.
            if (soItem == null)
            {
                //We have the collectible but were missing the special object.  Add it.
                invController.Transaction(specialObjects[i].Ref, qty, "special_object_migration", "migration_on_login");
                soItem = invController.GetItem(specialObjects[i].Ref) as SpecialObjectItem;
                Debug.Log("SpecialObject Migration: adding " + specialObjects[i].Ref);
            }

            // Only the shortfall is added. Example: 5 collected and 3 held gives a transaction of
            // +2, while 3 collected and 5 held does nothing.
            if (qty > soItem.Quantity)
            {
                Debug.Log("SpecialObject Migration: updating " + specialObjects[i].Ref + " from " + soItem.Quantity + " to " + qty);
                invController.Transaction(specialObjects[i].Ref, qty - soItem.Quantity, "special_object_migration", "migration_on_login");
            }
        }
    }

    /// <summary>
    /// Looks for an older collectible named by the special object's ref plus one of three size
    /// suffixes. It converts that item's quantity into a star value of one thousandth per unit and
    /// raises the special object's star value to it, never lowering it.
    /// </summary>
    public void MigrateSpecialObjectsToNewSystem()
    {
        List<string> sizeTokens = new List<string>()
        {
            "_in_weight", "_in_wingspan", "_in_carats"
        };

        InventoryController invController = BingoPop.Get().networkDataController.Inventory;
        ItemCatalogueStore catalogueStore = BingoPop.Get().networkDataController.GetDataStore(21) as ItemCatalogueStore;

        List<Item> specialObjects = catalogueStore.GetItemsOfType(CatalogueItem.CatalogueType.SpecialObjectItem);

        for (int i = 0; i < specialObjects.Count; i++)
        {
            Item collectibleItem = null;
            // The first suffix with an existing item wins even if its quantity is zero; in that
            // case later suffixes are not tried and the object is skipped.
            for (int j = 0; j < sizeTokens.Count; j++)
            {
                string newCollectibleName = specialObjects[i].Ref + sizeTokens[j];
                collectibleItem = invController.GetItem(newCollectibleName);
                if (collectibleItem != null)
                {
                    break;
                }
            }

            if (collectibleItem == null || collectibleItem.Quantity == 0)
            {
                continue;
            }

            CollectibleInfo collectibleInfo = collectibleItem as CollectibleInfo;

            SpecialObjectItem soItem = invController.GetItem(specialObjects[i].Ref) as SpecialObjectItem;
            // Example: a quantity of 2500 gives a star value of 2.5, which is applied only if it
            // beats the current m_starValue.
            float newStarValue = 0.001f * collectibleInfo.Quantity;

            // A missing special object is granted as a single unit before its star value is set.
            if (soItem == null)
            {
                //We have the collectible but were missing the special object.  Add it.
                invController.Transaction(specialObjects[i].Ref, 1, "special_object_migration", "migration_on_login");
                soItem = invController.GetItem(specialObjects[i].Ref) as SpecialObjectItem;
                Debug.Log("SpecialObject Migration: adding " + specialObjects[i].Ref);
            }

            if (newStarValue > soItem.m_starValue)
            {
                soItem.SetStarValue(newStarValue, invController);
                Debug.Log("SpecialObject Migration: updating " + specialObjects[i].Ref + " from " + soItem.m_starValue + " to " + newStarValue);
            }
        }
    }


}

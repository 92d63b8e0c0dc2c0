/*
 * Turns the stage-list network response into a store of StageData keyed by stage reference,
 * attaches special-object settings and asset bundles to each stage, and answers lobby and unlock
 * queries over that store. A response must pass ValidateResponse, which requires the data list and
 * four special-object lists. ProcessJSON parses the special-object lists first so that each stage
 * can be matched to its config by stageRef, and ProcessDataUpdate then fills each stage's bundle
 * list from the asset controller. Every query helper reads the store returned by GetActiveData,
 * and GenerateEmptyData supplies a one-stage fallback.
 */
using Velrilix.Library.PopInventory;
namespace Bingo.Deprecated
{
    using UnityEngine;
    using System.Collections.Generic;
    using Velrilix.Library.NetworkData;

    public class NDStagesStore : NetworkDataStore
    {
        /// <summary>
        /// Keyed by stageRef; ProcessJSON fills it with Dictionary.Add, so each key appears at most
        /// once.
        /// </summary>
        public Dictionary<string, StageData> stages = new Dictionary<string, StageData>();

        public NDStagesStore()
        {
        }
    }

    public class NDStages : BPNetworkData
    {
        public NDStages() : base()
        {

        }

        /// <summary>
        /// Anything that is not a dictionary holding all five keys is rejected, so ProcessJSON can
        /// index those keys without checking that they exist.
        /// </summary>
        protected override bool ValidateResponse(ref object response)
        {
            var typedResponse = response as Dictionary<string, object>;

            if (typedResponse == null)
            {
                return false;
            }

            if (!typedResponse.ContainsKey("data"))
            {
                return false;
            }

            if (!typedResponse.ContainsKey("special_object_stage_configs"))
            {
                return false;
            }

            if (!typedResponse.ContainsKey("special_object_baits"))
            {
                return false;
            }

            if (!typedResponse.ContainsKey("special_object_item_payouts"))
            {
                return false;
            }

            if (!typedResponse.ContainsKey("special_object_star_tiers"))
            {
                return false;
            }

            return true;
        }

        public override void ProcessDataUpdate()
        {
            base.ProcessDataUpdate();

            var data = GetActiveData() as NDStagesStore;

            foreach (StageData stage in data.stages.Values)
            {
                // The bundle list is rebuilt from scratch on each update, so calling this again
                // replaces entries instead of appending duplicates.
                stage.bundleDatas = new List<Velrilix.Library.AssetBundles.AssetBundleData>();
                // Index 0 always holds the bundle named by the stage's own stageRef, and
                // additional bundles follow in their listed order.
                stage.bundleDatas.Add(BingoPop.Get().m_assetController.GetBundle(stage.stageRef));
                foreach (string additionalBundle in stage.additonalBundles)
                {
                    stage.bundleDatas.Add(BingoPop.Get().m_assetController.GetBundle(additionalBundle));
                }
            }
        }

        public override string GetDataName()
        {
            return "nd_stages";
        }

        protected override bool ProcessJSON(ref object response, out NetworkDataStore newDataStore)
        {
            NDStagesStore data;
            // newDataStore is assigned before any check because the out parameter must be set even
            // on the path that returns false.
            newDataStore = data = new NDStagesStore();

            var typedResponse = response as Dictionary<string, object>;

            if (typedResponse == null)
            {
                return false;
            }

            List<object> responseList;
			Dictionary<string, SpecialObjectStageConfig> stageToSpecialObjectConfigs = new Dictionary<string, SpecialObjectStageConfig>();
            responseList = (List<object>)(typedResponse["data"]);
            List<object> specialObjectConfigs = typedResponse["special_object_stage_configs"] as List<object>;
            List<object> baits = typedResponse["special_object_baits"] as List<object>;
            List<object> specialObjectPayouts = typedResponse["special_object_item_payouts"] as List<object>;
            List<object> specialObjectTiers = typedResponse["special_object_star_tiers"] as List<object>;
            SpecialObjectStagesData specialObjectStagesData = new SpecialObjectStagesData();
            // Special-object configs are parsed before the stage loop so that each stage can look
            // up its config by stageRef while it is being built.
            stageToSpecialObjectConfigs = specialObjectStagesData.ParseSpecialObjectStageData(specialObjectConfigs, baits, specialObjectPayouts, specialObjectTiers);
		
			foreach (var stageDictionary in responseList)
            {
                StageData stage = ParseStageData((Dictionary<string, object>)stageDictionary);

                if (stage != null)
                {
                    // Stages with no matching entry get no config assigned here.
                    if (stageToSpecialObjectConfigs.ContainsKey(stage.stageRef))
                    {
                        stage.m_specialObjectStageConfig = stageToSpecialObjectConfigs[stage.stageRef];
                    }

                    // A repeated stageRef in the response makes Dictionary.Add throw, which ends
                    // the parse with an exception.
                    data.stages.Add(stage.stageRef, stage);
                }
            }

            return true;
        }

        protected override NetworkDataStore GenerateEmptyData()
        {
            // The fallback holds one stage whose key matches the "stage1" stageRef set by
            // DefaultStageData. The three medal rewards replace that stage's empty reward list.
            NDStagesStore defaultData = new NDStagesStore();
            StageData stage1 = DefaultStageData();
            stage1.bingoMedalRewards = DefaultRankRewards();
            defaultData.stages.Add("stage1", stage1);
            return defaultData;
        }

        #region Utility Methods

        /// <summary>
        /// Sums stars gained for a particular collection card from across all pages for that collection.
        /// Caps the stars counted at the number of pieces per page.
        /// </summary>
        /// <returns>The star count for a particular postcard.</returns>
        /// <param name="lobbyKey">Lobby key.</param>
        public int GetPostcardStarCountForLobbyKey(StageData.LobbyKey lobbyKey)
        {
            int starCount = 0;
            // Each stage in the lobby adds its count of completed-puzzle items, capped at
            // m_totalPuzzleCount. For example, a stage with 5 items and a total of 4 adds 4, and
            // one with 2 of 4 adds 2, giving 6.
            foreach (StageData stage in ((NDStagesStore)GetActiveData()).stages.Values)
            {
                if (stage.lobbyKey == lobbyKey)
                {
                    int itemCount = BingoPop.Get().Inventory.QuantityOfItem(ItemConstants.Puzzle.Complete(stage.stageRef));
                    starCount += Mathf.Min(itemCount, stage.m_totalPuzzleCount);
                }
            }
            return starCount;
        }

        /// <summary>
        /// Gets all of the LobbyKeys that can be displayed in the LobbyView.
        /// </summary>
        /// <returns>List of LobbyKeys.</returns>
        /// <param name="excludedLobbyKey">Excluded lobby key.  This is usually the lobby you are already in.</param>
        public List<StageData.LobbyKey> GetAllLobbyKeys(StageData.LobbyKey excludedLobbyKey)
        {
            var lobbyKeys = new List<StageData.LobbyKey>();
            foreach (StageData stage in ((NDStagesStore)GetActiveData()).stages.Values)
            {
                // Each key is returned once, in the store's enumeration order; scratcher keys,
                // bottom-icon keys and the excluded key never appear.
                if (stage.lobbyKey != excludedLobbyKey && stage.lobbyKey != StageData.LobbyKey.Scratcher && stage.lobbyKey != StageData.LobbyKey.BottomIcon && !lobbyKeys.Contains(stage.lobbyKey))
                {
                    lobbyKeys.Add(stage.lobbyKey);
                }
            }
            return lobbyKeys;
        }

        /// <summary>
        /// Gets the stage to play that unlocks a lobby.
        /// </summary>
        /// <returns>The stage data </returns>
        /// <param name="lobbyKey">Lobby key to unlock</param>
        public StageData GetUnlockStageForLobbyKey(StageData.LobbyKey lobbyKey)
        {
            foreach (StageData stage in ((NDStagesStore)GetActiveData()).stages.Values)
            {
                // Returns the first stage met in the dictionary's enumeration that belongs to the
                // lobby and has unlocksLobby set.
                if (stage.lobbyKey == lobbyKey && stage.unlocksLobby)
                {
                    return stage;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the stage matching the specified stage reference or null if no stage with the specified stage reference currently exists.
        /// </summary>
        /// <returns>The stage data.</returns>
        /// <param name="stageRef">Stage reference.</param>
        public StageData GetStageByStageRef(string stageRef)
        {
            // Every failure path returns null, but only a missing key logs a warning; a null or
            // empty reference, a missing store or a missing dictionary returns quietly.
            if (string.IsNullOrEmpty(stageRef))
            {
                return null;
            }

            var data = GetActiveData() as NDStagesStore;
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
            }
            else
            {
                Debug.LogWarning("Stage key " + stageRef + " does not exist!");
                return null;
            }
        }

        /// <summary>
        /// Gets all of the StageData for a given LobbyKey.
        /// </summary>
        /// <returns>List of StageData</returns>
        /// <param name="lobbyKey">Lobby key.</param>
        public List<StageData> AllStages(StageData.LobbyKey lobbyKey)
        {
            var stages = new List<StageData>();
            foreach (StageData stage in ((NDStagesStore)GetActiveData()).stages.Values)
            {
                // AllLobbies works as a wildcard and returns every stage, whatever that stage's
                // own lobby key is.
                if (stage.lobbyKey == lobbyKey || lobbyKey == StageData.LobbyKey.AllLobbies)
                {
                    stages.Add(stage);
                }
            }
            return stages;
        }

        /// <summary>
        /// Returns a list (between 0 and 1 elements in size) that contains the first unlocked stage to display within EventHud.
        /// </summary>
        /// <returns>The active event hud stages.</returns>
        public List<StageData> GetSortedActiveEventHudStages()
        {
            var stages = new List<StageData>();

            StageData foundTimedStage = null;
            foreach (StageData stage in ((NDStagesStore)GetActiveData()).stages.Values)
            {
                // Because of the foundTimedStage == null test, the first qualifying stage met in
                // the dictionary's enumeration wins over any later ones.
                if (stage.showInEventHud && foundTimedStage == null)
                {
                    // A stage qualifies when it is unlocked, or when it is flagged to appear in
                    // the event HUD even while locked.
                    if (stage.IsStageUnlocked() || stage.showInEventHudWhenLocked)
                    {
                        foundTimedStage = stage;
                    }
                }
            }

            if (foundTimedStage != null)
            {
                stages.Add(foundTimedStage);
            }

            return stages;
        }

        /// <summary>
        /// Gets the highest playable stage.
        /// </summary>
        /// <returns>The highest playable stage.</returns>
        /// <param name="level">A level to compare to the StageData to determin which stage is playable.</param>
        public StageData GetHighestPlayableStage(int level)
        {
            StageData highestPlayableStageData = null;
            // Only CommonLobby stages are considered, sorted by ascending m_unlockValue.
            var allStagesSorted = AllStages(StageData.LobbyKey.CommonLobby);
            allStagesSorted.Sort((StageData x, StageData y) =>
            {
                return x.m_unlockValue.CompareTo(y.m_unlockValue);
            });

            // The loop stops at the first stage whose unlock value is above level. With values 1,
            // 5 and 10 and level 7, the stage with 5 is kept and the loop breaks at 10; if even
            // the lowest value exceeds level, the result is null.
            foreach (StageData stage in allStagesSorted)
            {
                if (stage.m_unlockValue <= level)
                {
                    highestPlayableStageData = stage;
                }
                else
                {
                    break;
                }
            }

            return highestPlayableStageData;
        }

        #endregion

        #region Parse Data

        StageData ParseStageData(Dictionary<string, object> stageJSON)
        {
            // StageData.ParseStageData is applied to a default-initialised stage, so any field it
            // leaves unset keeps the value from DefaultStageData.
            StageData stage = DefaultStageData();
            stage.ParseStageData(stageJSON);
            return stage;
        }

        public static StageData DefaultStageData()
        {
            // Every call builds a new StageData with its own empty lists, so stages never share
            // the list instances created here.
            StageData stage = new StageData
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
                puzzleRewards = new List<PuzzleRewardData>(),
            };

            return stage;
        }

        List<TopBingoReward> DefaultRankRewards()
        {
            // Three rewards, one for each medal rank from first to third place.
            List<TopBingoReward> rewards = new List<TopBingoReward>()
            {
                new TopBingoReward("1st Place!", Bingo.ReferenceData.RDRewardGroup.eRewardType.BingoMedal1),
                new TopBingoReward("2nd Place!", Bingo.ReferenceData.RDRewardGroup.eRewardType.BingoMedal2),
                new TopBingoReward("3rd Place!", Bingo.ReferenceData.RDRewardGroup.eRewardType.BingoMedal3),
            };
            return rewards;
        }

        static StageStyle DefaultStageStyle()
        {
            StageStyle style = new StageStyle();
            style.theme = "stage1";
            style.callRunway = new CallRunwayStyle();
            style.callBoard = DefaultCallBoardStyle();
            style.fontSpecifierCard = DefaultFontSpecifierCard();
            style.fontSpecifierXpReward = DefaultFontSpecifierXpReward();
            style.fontSpecifierCherryReward = DefaultFontSpecifierCherryReward();
            style.fontSpecifierCoinReward = DefaultFontSpecifierCoinReward();

            style.outlineMaterialName = "Fonts/HammersmithOne_WhiteOutline";
            // A second call to DefaultFontSpecifierCard builds a new specifier, so
            // alternateCardFontColor matches the card font's colour.
            style.alternateCardFontColor = DefaultFontSpecifierCard().color;

            return style;
        }

        static CallBoardStyle DefaultCallBoardStyle()
        {
            // Normal numbers are white at 30% alpha, and called numbers are opaque white.
            FontSpecifier specifier = new FontSpecifier();
            specifier.fontName = "HammersmithOne";
            specifier.characterSize = 0.09f;
            specifier.fontSize = 20;
            specifier.anchor = TextAnchor.MiddleCenter;
            specifier.color = new Color(1.0f, 1.0f, 1.0f, 0.3f);

            FontSpecifier calledSpecifier = new FontSpecifier();
            calledSpecifier.fontName = "HammersmithOne";
            calledSpecifier.characterSize = 0.09f;
            calledSpecifier.fontSize = 20;
            calledSpecifier.anchor = TextAnchor.MiddleCenter;
            calledSpecifier.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

            // Highlighted numbers use a character size of 0.10 instead of 0.09 and an RGB colour
            // built from 195, 255 and 128 over 255; the three-argument Color constructor sets
            // alpha to 1.
            FontSpecifier highlightedSpecifier = new FontSpecifier();
            highlightedSpecifier.fontName = "HammersmithOne";
            highlightedSpecifier.characterSize = 0.10f;
            highlightedSpecifier.fontSize = 20;
            highlightedSpecifier.anchor = TextAnchor.MiddleCenter;
            highlightedSpecifier.color = new Color(195.0f / 255.0f, 1.0f, 128.0f / 255.0f);

            // The three mini specifiers repeat the full-size values exactly.
            FontSpecifier normalSpecifierMini = new FontSpecifier();
            normalSpecifierMini.fontName = "HammersmithOne";
            normalSpecifierMini.characterSize = 0.09f;
            normalSpecifierMini.fontSize = 20;
            normalSpecifierMini.anchor = TextAnchor.MiddleCenter;
            normalSpecifierMini.color = new Color(1.0f, 1.0f, 1.0f, 0.3f);

            FontSpecifier calledSpecifierMini = new FontSpecifier();
            calledSpecifierMini.fontName = "HammersmithOne";
            calledSpecifierMini.characterSize = 0.09f;
            calledSpecifierMini.fontSize = 20;
            calledSpecifierMini.anchor = TextAnchor.MiddleCenter;
            calledSpecifierMini.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

            FontSpecifier highlightedSpecifierMini = new FontSpecifier();
            highlightedSpecifierMini.fontName = "HammersmithOne";
            highlightedSpecifierMini.characterSize = 0.10f;
            highlightedSpecifierMini.fontSize = 20;
            highlightedSpecifierMini.anchor = TextAnchor.MiddleCenter;
            highlightedSpecifierMini.color = new Color(195.0f / 255.0f, 1.0f, 128.0f / 255.0f);

            CallBoardStyle style = new CallBoardStyle();
            style.logoOffset = Vector3.zero;
            style.logoScale = new Vector3(1.0f, 1.0f, 1.0f);
            style.fontSpecifierNormal = specifier;
            style.fontSpecifierCalled = calledSpecifier;
            style.fontSpecifierHighlighted = highlightedSpecifier;
            style.fontSpecifierNormalMini = normalSpecifierMini;
            style.fontSpecifierCalledMini = calledSpecifierMini;
            style.fontSpecifierHighlightedMini = highlightedSpecifierMini;

            return style;
        }

        public void HandleStageAchievement(StageData data)
        {
            // Progress is reported only when the build-platform flag tested here is false and the
            // local Social user is authenticated. A stage with a null or empty achievementID
            // reports nothing.
            if (!VelrilixSettings.BuildPlatformAmazon && Social.localUser.authenticated)
            {
                if (!string.IsNullOrEmpty(data.achievementID))
                {
                    // Progress 100 marks the achievement as complete; because the callback is
                    // null, the result is not observed.
                    Social.ReportProgress(data.achievementID, 100.0f, null);
                }
            }
        }

        static FontSpecifier DefaultFontSpecifierCard()
        {
            // The card font pairs an opaque fill colour with a white stroke and uses size 64,
            // larger than the other specifiers in this class.
            FontSpecifier specifier = new FontSpecifier();
            specifier.fontName = "HammersmithOne";
            specifier.materialName = "HammersmithOne_WhiteOutline";
            specifier.characterSize = 0.08f;
            specifier.fontSize = 64;
            specifier.color = new Color(3.0f / 255.0f, 44.0f / 255.0f, 60.0f / 255.0f, 1.0f);
            specifier.strokeColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

            return specifier;
        }

        static FontSpecifier DefaultFontSpecifierXpReward()
        {
            // The three reward specifiers share font, material, size and anchor, and differ only
            // in their colour.
            FontSpecifier specifier = new FontSpecifier();
            specifier.fontName = "HVDComicSerifPro";
            specifier.materialName = "HVDComicSerifPro_Outline_Shadow";
            specifier.characterSize = 0.08f;
            specifier.fontSize = 24;
            specifier.anchor = TextAnchor.MiddleCenter;
            specifier.color = new Color(25.0f / 255.0f, 144.0f / 255.0f, 42.0f / 255.0f);
            return specifier;
        }

        static FontSpecifier DefaultFontSpecifierCherryReward()
        {
            FontSpecifier specifier = new FontSpecifier();
            specifier.fontName = "HVDComicSerifPro";
            specifier.materialName = "HVDComicSerifPro_Outline_Shadow";
            specifier.characterSize = 0.08f;
            specifier.fontSize = 24;
            specifier.anchor = TextAnchor.MiddleCenter;
            specifier.color = new Color(218.0f / 255.0f, 76.0f / 255.0f, 26.0f / 255.0f);
            return specifier;
        }

        static FontSpecifier DefaultFontSpecifierCoinReward()
        {
            FontSpecifier specifier = new FontSpecifier();
            specifier.fontName = "HVDComicSerifPro";
            specifier.materialName = "HVDComicSerifPro_Outline_Shadow";
            specifier.characterSize = 0.08f;
            specifier.fontSize = 24;
            specifier.anchor = TextAnchor.MiddleCenter;
            specifier.color = new Color(231.0f / 255.0f, 85.0f / 255.0f, 26.0f / 255.0f);
            return specifier;
        }
        #endregion

        public void MigratePirateSpecialObjectsToNewSystem()
        {
            // Entries here are compared with StartsWith and stripped from the front of each
            // catalog reference.
            List<string> bundleSuffixes = new List<string>()
            {
                "pirates_",
            };

            InventoryController inventory = BingoPop.Get().Inventory;
            List<Bingo.ReferenceData.RDSpecialObjectItem> specialObjectItems = BingoPop.Get().Catalogs.GetAllSpecialObjectItems();
            for(int k=0; k<specialObjectItems.Count; k++)
            {
                Item collectible = null;
                for (int i = 0; i < bundleSuffixes.Count; i++)
                {

                    if (!specialObjectItems[k].reference.StartsWith(bundleSuffixes[i]))
                    {
                        continue;
                    }
                    // A catalog reference of the form pirates_X is looked up in the inventory as
                    // X, the legacy collectible.
                    string referenceWithoutSuffix = specialObjectItems[k].reference.Substring(bundleSuffixes[i].Length);

                    collectible = inventory.GetItem(referenceWithoutSuffix);

                    if (collectible != null)
                    {
                        break;
                    }
                }
                // Catalog items that have no legacy collectible, or whose collectible has quantity
                // 0, are left alone.
                if (collectible == null || collectible.Quantity == 0)
                {
                    continue;
                }

                CollectibleInfo collectibleInfo = collectible as CollectibleInfo;
                SpecialObjectItem specialObjectItem = inventory.GetItem(specialObjectItems[k].reference) as SpecialObjectItem;
                int starValue = collectibleInfo.Quantity;
                if (specialObjectItem == null)
                {
                    // A missing special-object item is granted with the legacy quantity, so the
                    // top-up below finds nothing to add.
                    inventory.Transaction(specialObjectItems[k].reference, starValue, "special_object_migration", "migration_on_login");
                    specialObjectItem = inventory.GetItem(specialObjectItems[k].reference) as SpecialObjectItem;
                    Debug.Log("SpecialObject Migration: adding " + specialObjectItems[k].reference);
                }

                // This step only raises the quantity, never lowers it. For example, legacy 7
                // against an existing 3 sends a transaction of +4, leaving 7; a second run finds 7
                // and does nothing.
                if (starValue > specialObjectItem.Quantity)
                {
                    Debug.Log("SpecialObject Migration: updating " + specialObjectItems[k].reference + " from " + specialObjectItem.Quantity + " to " + starValue);
                    inventory.Transaction(specialObjectItems[k].reference, starValue - specialObjectItem.Quantity, "special_object_migration", "migration_on_login");
                }
            }
        }

        public void MigrateSpecialObjectsToNewSystem()
        {
            List<string> bundleSuffixes = new List<string>()
            {
                "_in_weight",
                "_in_wingspan",
                "_in_carats",
            };

            InventoryController inventory = BingoPop.Get().Inventory;
            List<Bingo.ReferenceData.RDSpecialObjectItem> specialObjectItems = BingoPop.Get().Catalogs.GetAllSpecialObjectItems();
            for (int k = 0; k < specialObjectItems.Count; k++)
            {
                Item collectible = null;
                for (int i = 0; i < bundleSuffixes.Count; i++)
                {
                    // Suffixes are tried in order and the first existing inventory item wins, even
                    // when its quantity is 0, in which case the catalog item is skipped below.
                    string referenceWithSuffix = specialObjectItems[k].reference + bundleSuffixes[i];

                    collectible = inventory.GetItem(referenceWithSuffix);

                    if (collectible != null)
                    {
                        break;
                    }
                }
                if (collectible == null || collectible.Quantity == 0)
                {
                    continue;
                }

                CollectibleInfo collectibleInfo = collectible as CollectibleInfo;
                SpecialObjectItem specialObjectItem = inventory.GetItem(specialObjectItems[k].reference) as SpecialObjectItem;
                // Legacy quantities are scaled by 0.001 to get the star value, so 2500 becomes
                // 2.5.
                float starValue = (0.001f * collectibleInfo.Quantity);
                if (specialObjectItem == null)
                {
                    // A missing special-object item is created with quantity 1; its star value is
                    // set separately below.
                    inventory.Transaction(specialObjectItems[k].reference, 1, "special_object_migration", "migration_on_login");
                    specialObjectItem = inventory.GetItem(specialObjectItems[k].reference) as SpecialObjectItem;
                    Debug.Log("SpecialObject Migration: adding " + specialObjectItems[k].reference);
                }

                // The star value only ever rises: an existing value above the converted legacy
                // value is kept.
                if (starValue > specialObjectItem.m_starValue)
                {
                    specialObjectItem.SetStarValue(starValue, inventory);
                    Debug.Log("SpecialObject Migration: updating " + specialObjectItems[k].reference + " from " + specialObjectItem.m_starValue + " to " + starValue);
                }
            }
        }

    }
}

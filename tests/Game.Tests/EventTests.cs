using System;
using System.Collections.Generic;
using System.Linq;
using Bingo.ReferenceData;
using BingoPopGame;
using UnityEngine;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events.Collections;
using Xunit;

// The game's events and collections as the started game joins them: Gone Fishing stars, collection
// events, the farm, goal events, pet adventures, the pet scene and pet snacks, each on the shipped
// reference data.
[Collection("Start")]
public class EventTests
{
    // Job 12: fish caught in a Gone Fishing round keep their best star value (the round summary's
    // SetStarValue); the stage sums their stars by rarity payout and unlocks one star reward per
    // tier reached (fishing_config: tiers at 3 and 6 stars).
    [Fact]
    public void GoneFishingStarsUnlockTierRewards()
    {
        TestGame.WithGame(game =>
        {
            Stage stage = game.stages.GetStage("fishing1");
            Assert.True(stage.IsSpecialStage());
            game.Inventory.Transaction(new Dictionary<string, int> { { "fish_trout", 1 }, { "fish_marlin", 1 } }, "test", "event_test");
            // A common trout at 0.7 is 2 stars, a rare marlin at 0.3 is 3 stars.
            game.Inventory.GetItem<SpecialObjectItem>("fish_trout").SetStarValue(0.7f, game.Inventory);
            game.Inventory.GetItem<SpecialObjectItem>("fish_marlin").SetStarValue(0.3f, game.Inventory);

            Assert.Equal(5, stage.GetStarCount());
            Assert.Equal(1, stage.GetRewardLevelForStarCount(stage.GetStarCount()));
            Assert.Equal(new List<string> { "fishing_rod_gold" }, stage.GetAllUnlockedSpecialObjectStarRewards());
        });
    }

    // A fish valued at or above every payout maximum takes the top rating; with every tier reached
    // all star rewards are unlocked.
    [Fact]
    public void GoneFishingTopValueReachesEveryTier()
    {
        TestGame.WithGame(game =>
        {
            Stage stage = game.stages.GetStage("fishing1");
            game.Inventory.Transaction(new Dictionary<string, int> { { "fish_trout", 1 }, { "fish_marlin", 1 } }, "test", "event_test");
            game.Inventory.GetItem<SpecialObjectItem>("fish_trout").SetStarValue(0.2f, game.Inventory);
            game.Inventory.GetItem<SpecialObjectItem>("fish_marlin").SetStarValue(1.0f, game.Inventory);

            Assert.Equal(6, stage.GetStarCount());
            Assert.Equal(2, stage.GetRewardLevelForStarCount(6));
            Assert.Equal(new List<string> { "fishing_rod_gold", "fishing_rod_diamond" }, stage.GetAllUnlockedSpecialObjectStarRewards());
        });
    }

    // The bait's special-object tiles: each draw is one of the bait's fish, by item weight.
    [Fact]
    public void GoneFishingBaitDrawsOnlyItsFish()
    {
        TestGame.WithGame(game =>
        {
            SpecialObjectDistributor bait = game.stages.GetStage("fishing1").GetSpecialDistributor("standard");
            Assert.Null(game.stages.GetStage("fishing1").GetSpecialDistributor("golden"));
            UnityEngine.Random.InitState(5);
            Dictionary<string, int> draws = new Dictionary<string, int> { { "fish_trout", 0 }, { "fish_marlin", 0 } };
            for (int i = 0; i < 400; i++)
            {
                draws[bait.ChooseSpecialItem().ItemName]++;
            }
            // Weights 3 and 1.
            Assert.InRange(draws["fish_trout"], 260, 340);
            Assert.Equal(400, draws["fish_trout"] + draws["fish_marlin"]);
        });
    }

    // Job 25: the collection screen redeems the player's collectibles into event points in one
    // transaction and grants the reward group of every tier crossed (acorn_tiers: 5, 10, 20, 30).
    [Fact]
    public void CollectionItemsRedeemIntoPointsAndTierRewards()
    {
        TestGame.WithGame(game =>
        {
            CollectionEvent acorns = game.m_collectionEvents.Get("acorn_hunt");
            Assert.True(acorns.IsActive(game.m_time.UtcNow()));
            game.Inventory.Transaction("event_acorn", 12, "test", "event_test");
            int tokens = game.Inventory.Tokens;
            int cash = game.Inventory.QuantityOfItem("cash");
            List<Reward> granted = null;

            acorns.AddItems(100, rewards => granted = rewards, game.Inventory);

            Assert.Equal(0, game.Inventory.QuantityOfItem("event_acorn"));
            Assert.Equal(12, game.Inventory.QuantityOfItem("acorn_points"));
            // Tier 0 (6 tokens) and tier 1 (100 cash, 2 tokens); tier 2 needs 20.
            Assert.Equal(3, granted.Count);
            Assert.Equal(tokens + 8, game.Inventory.Tokens);
            Assert.Equal(cash + 100, game.Inventory.QuantityOfItem("cash"));
            Assert.Equal(2, acorns.GetTier(12).TierNumber);
            Assert.Equal(1, acorns.GetCurrentMountain(12));
        });
    }

    // At most the given number of collectibles is redeemed at once; the rest stay for later.
    [Fact]
    public void CollectionRedeemStopsAtTheMaximum()
    {
        TestGame.WithGame(game =>
        {
            CollectionEvent acorns = game.m_collectionEvents.Get("acorn_hunt");
            game.Inventory.Transaction("event_acorn", 12, "test", "event_test");
            int tokens = game.Inventory.Tokens;

            acorns.AddItems(5, null, game.Inventory);

            Assert.Equal(7, game.Inventory.QuantityOfItem("event_acorn"));
            Assert.Equal(5, game.Inventory.QuantityOfItem("acorn_points"));
            Assert.Equal(tokens + 6, game.Inventory.Tokens);
        });
    }

    // Reaching the last tier's cost grants the last tier too, once, and completes the event.
    [Fact]
    public void CollectionLastTierIsGrantedOnce()
    {
        TestGame.WithGame(game =>
        {
            CollectionEvent acorns = game.m_collectionEvents.Get("acorn_hunt");
            game.Inventory.Transaction(new Dictionary<string, int> { { "acorn_points", 25 }, { "event_acorn", 10 } }, "test", "event_test");
            int cash = game.Inventory.QuantityOfItem("cash");

            acorns.AddItems(100, null, game.Inventory);
            Assert.True(acorns.IsComplete(35));
            // 25 points had passed tier 2; the last tier 3 pays 100 cash.
            Assert.Equal(cash + 100, game.Inventory.QuantityOfItem("cash"));

            game.Inventory.Transaction("event_acorn", 5, "test", "event_test");
            acorns.AddItems(100, null, game.Inventory);
            Assert.Equal(40, game.Inventory.QuantityOfItem("acorn_points"));
            Assert.Equal(cash + 100, game.Inventory.QuantityOfItem("cash"));
        });
    }

    // Job 26: a farm plot is planted with a crop bought with farm bucks, can't be harvested while it
    // grows, is finished early by a buyout of its remaining minutes, and on harvest pays the crop's
    // reward group and its progress toward the farm's tiers (farm_spring: tiers at 8 and 20).
    [Fact]
    public void FarmCropIsBoughtBoughtOutAndHarvested()
    {
        TestGame.WithGame(game =>
        {
            FarmCollectionEvent farm = game.farmCollectionEvents.Get("farm_spring");
            RDFarmCrop carrot = farm.GetFarmCropByReference("carrot");
            game.Inventory.Transaction("farm_bucks", 10, "test", "event_test");
            int tokens = game.Inventory.Tokens;

            Assert.True(farm.BuyCropInPlot(carrot, 0));
            Assert.Equal(5, game.Inventory.QuantityOfItem("farm_bucks"));
            Assert.False(farm.IsPlotFreeForPurchase(0));
            Assert.False(farm.BuyCropInPlot(carrot, 0));
            Assert.Null(farm.CollectRewardForCropInPlot(0));

            // An hour left at 1.5 bucks a minute.
            Assert.InRange(farm.GetBuyoutCost(0), 89, 90);
            Assert.False(farm.BuyoutCropInPlot(0));
            game.Inventory.Transaction("farm_bucks", 100, "test", "event_test");
            int buyout = farm.GetBuyoutCost(0);
            Assert.True(farm.BuyoutCropInPlot(0));
            Assert.Equal(105 - buyout, game.Inventory.QuantityOfItem("farm_bucks"));

            FarmCollectionEvent.CropHarvestSummary harvest = farm.CollectRewardForCropInPlot(0);
            Assert.Equal("carrot", harvest.cropReference);
            Assert.Equal(tokens + 6, game.Inventory.Tokens);
            Assert.Equal(4, game.Inventory.QuantityOfItem("farm_progress"));
            Assert.True(farm.IsPlotFreeForPurchase(0));
            Assert.Equal(8, farm.GetCurrentTier().amountRequired);
        });
    }

    // The farm's crops are offered cheapest first; a crop tied to a tier unlocks only once the
    // progress reaches that tier.
    [Fact]
    public void FarmCropUnlocksAtItsTier()
    {
        TestGame.WithGame(game =>
        {
            FarmCollectionEvent farm = game.farmCollectionEvents.Get("farm_spring");
            RDFarmCrop pumpkin = farm.GetFarmCropByReference("pumpkin");
            Assert.Equal(new[] { "carrot", "pumpkin" }, farm.FarmCrops.ConvertAll(crop => crop.reference));
            Assert.False(farm.IsCropUnlocked(pumpkin));

            game.Inventory.Transaction("farm_progress", 8, "test", "event_test");

            Assert.True(farm.IsCropUnlocked(pumpkin));
            Assert.Equal(20, farm.GetCurrentTier().amountRequired);
        });
    }

    // The events' bundles (M25_RemoteBundles) download once from the server's assets route while the
    // lobby keeps asking for them (LobbySceneController.CheckForUpdates, the HUD's active collections);
    // then both events count as active and a round on the farm's stage lays farm-seed tiles. A bundle
    // the data does not list is not served.
    [Fact]
    public void EventBundlesDownloadOnceThenTheFarmLaysSeedTiles()
    {
        TestGame.WithServer(server =>
        {
            List<string> log = new List<string>();
            Application.logMessageReceived += (message, stackTrace, type) => log.Add(message);
            BingoPop game = TestGame.LoadStartUp();
            Assert.True(EngineLoop.RunUntil(() =>
            {
                game.m_collectionEvents.GetAllActiveCollections(game.m_time.UtcNow());
                game.farmCollectionEvents.DownloadActiveEventBundles();
                return game.m_assetController.IsBundleDownloaded("acorn_event") && game.m_assetController.IsBundleDownloaded("farm_spring");
            }, 300));
            Assert.Single(log, "Queuing acorn_event for download.");
            Assert.Single(log, "Queuing farm_spring for download.");
            DateTime now = game.m_time.UtcNow();
            Assert.Equal("farm_spring", Assert.Single(game.farmCollectionEvents.GetActiveCollectionEvents(now)).EventReference());
            Assert.True(game.m_collectionEvents.Get("acorn_hunt").IsResourceActive(now));

            BPGameLogicConfig config = TestGame.RoundConfig(game, "stage1", 1);
            TestGame.GameScene.For(config).LoadStageConfigurationData();
            GameController controller = TestGame.StartRound(config, 1234);
            Assert.Contains(controller.GetGameData().m_bingoCards[0].m_cells.SelectMany(row => row),
                cell => ((BPCardCellData)cell).GetCellRewards().Exists(reward => reward.GetReward().ItemName == "farm_seeds"));

            game.m_assetController.DownloadAssetBundle("winter_event");
            Assert.True(EngineLoop.RunUntil(() => game.m_assetController.GetBundle("winter_event").status == Velrilix.Library.AssetBundles.AssetBundleData.Status.Error, 300));
        });
    }

    // Job 34: a pet sent on an adventure sits in its slot until its return time; once back it is
    // uncollected until the slot is cleared. The adventure costs snacks times the set's multiplier,
    // an early return the remaining share of that times the buyout multiplier.
    [Fact]
    public void PetAdventureIsSentReturnsAndIsCollected()
    {
        TestGame.WithGame(game =>
        {
            game.Inventory.Transaction("pup_1", 1, "test", "event_test");
            PetAdventureController adventures = new PetAdventureController(game.petDataController);
            DateTime now = game.m_time.UtcNow();

            Assert.Equal(13, game.petDataController.GetAdventureCost("pup_1"));
            Assert.True(adventures.GetInventoryPet("pup_1").IsAvailable());
            adventures.StartAdventure("pup_1", 0, now);

            Assert.Equal("pup_1", adventures.GetPetDataForSlot(0).reference);
            Assert.Equal("park_walk", adventures.GetAdventureForSlot(0).reference);
            Assert.False(adventures.GetInventoryPet("pup_1").IsAvailable());
            Assert.False(game.petDataController.HasUncollectedPets());
            Assert.Equal(26, adventures.GetBuyoutCost(0));

            adventures.EndAdventure(0, now);
            Assert.True(game.petDataController.HasUncollectedPets());
            Assert.Equal(0, adventures.GetBuyoutCost(0));

            adventures.ClearSlot(0);
            Assert.True(adventures.GetInventoryPet("pup_1").IsAvailable());
            Assert.Null(adventures.GetPetDataForSlot(0));
            Assert.False(game.petDataController.HasUncollectedPets());
        });
    }

    // An adventure slot of the pet scene, as its prefab holds it.
    private static GameObject SlotPrefab()
    {
        GameObject prefab = new GameObject("AdventureSlot");
        prefab.SetActive(false);
        PetAdventureSlotView slot = prefab.AddComponent<PetAdventureSlotView>();
        slot.slotAvailableGroup = new GameObject("Available");
        slot.slotUnavailableGroup = new GameObject("Unavailable");
        slot.adventureInProgressGroup = new GameObject("InProgress");
        slot.adventureCompleteGroup = new GameObject("Complete");
        slot.lockedGroup = new GameObject("Locked");
        foreach (GameObject group in new[] { slot.slotAvailableGroup, slot.slotUnavailableGroup, slot.adventureInProgressGroup, slot.adventureCompleteGroup, slot.lockedGroup })
        {
            group.transform.SetParent(prefab.transform, false);
        }
        slot.lockedText = slot.lockedGroup.AddComponent<BPText>();
        slot.rarityImages = new UnityEngine.UI.Image[0];
        return prefab;
    }

    // Job 34: the pet scene, as the HUD's pets route opens it (PetAdventureSceneController.Initialize),
    // gives a first visitor the starter pet and snacks, then builds its view on the pet level set
    // (pets_level_set): the XP bar's level, and one slot per unlock level, locked until the pets
    // level reaches it (150 pet XP is level 3 of 5).
    [Fact]
    public void PetSceneBuildsItsSlotsOnThePetLevels()
    {
        TestGame.WithGame(game =>
        {
            game.Inventory.Transaction("pet_xp", 150, "test", "event_test");
            GameObject sceneObject = new GameObject("PetAdventureScene");
            sceneObject.SetActive(false);
            PetAdventureSceneController scene = sceneObject.AddComponent<PetAdventureSceneController>();
            scene.currentBackground = new GameObject("Background").AddComponent<UnityEngine.UI.Image>();
            scene.lastBackground = new GameObject("LastBackground").AddComponent<UnityEngine.UI.Image>();
            PetAdventureViewController view = scene.viewController = sceneObject.AddComponent<PetAdventureViewController>();
            view.xpBar = new GameObject("XpBar").AddComponent<PetXPProgressBar>();
            view.xpBar.xpLabel = view.xpBar.gameObject.AddComponent<BPText>();
            view.levelUpRewardIcon = new GameObject("NextReward").AddComponent<UnityEngine.UI.Image>();
            view.slotContainer = new GameObject("Slots");
            view.adventureSlotPrefab = SlotPrefab();

            scene.Initialize();

            Assert.True(scene.isFirstVisit);
            Assert.Equal(1, game.Inventory.QuantityOfItem("owl_1"));
            Assert.Equal(1000, game.Inventory.QuantityOfItem("pet_snacks"));
            Assert.Equal(3, game.petDataController.LevelSet.GetLevelForXP(150));
            Assert.Equal("3", view.xpBar.xpLabel.TranslationKey);
            PetAdventureSlotView[] slots = view.slotContainer.GetComponentsInChildren<PetAdventureSlotView>(true);
            Assert.Equal(new[] { false, false, true }, slots.Select(slot => slot.lockedGroup.activeSelf));
            Assert.Equal("Unlocks at\nPets Level 5", slots[2].lockedText.TranslationKey);
        });
    }

    // Job 34's snacks: with pets on (enable_pets) the game scene lays pet snack tiles on a paid
    // stage's cards (10 cherries a card at 3 snacks a cherry: 2 snacks a tile); those the player
    // daubs are paid with the round.
    [Fact]
    public void PetSnackTilesArePaidWithTheRound()
    {
        TestGame.WithGame(game =>
        {
            BPGameLogicConfig config = TestGame.RoundConfig(game, "stage2", 1);
            config.randomSeed = 5;
            TestGame.GameScene.For(config).LoadStageConfigurationData();
            GameController controller = TestGame.StartRound(config, 5);
            BPGameData data = controller.GetGameData();
            for (int frame = 0; frame < 20000 && controller.GetState() <= BPGameLogic.GameState.InProgress; frame++)
            {
                controller.Update(TestGame.FrameTime);
                TestGame.DaubCalledNumbers(controller, data, data.m_bingoCards[0]);
            }

            BPGameSummaryData summary = controller.m_gameSummaryData;
            summary.FinalizeRoundData();
            summary.PayoutGameWinnings();

            int snacks = summary.GetFlattenGameRewards().Values.SelectMany(list => list).Where(reward => reward.itemName == "pet_snacks").Sum(reward => reward.totalValue);
            Assert.InRange(snacks, 2, 24);
            Assert.Equal(snacks, game.Inventory.QuantityOfItem("pet_snacks"));
        });
    }

    // A fish whose rarity the stage lists no payouts for scores no stars; the others still count.
    [Fact]
    public void GoneFishingRarityWithoutPayoutsScoresNoStars()
    {
        TestGame.WithGame(data => data["M25_SpecialObjectItems"].First(item => (string)item["reference"] == "fish_marlin")["m_rarityType"] = "legendary", (server, game) =>
        {
            Stage stage = game.stages.GetStage("fishing1");
            game.Inventory.Transaction(new Dictionary<string, int> { { "fish_trout", 1 }, { "fish_marlin", 1 } }, "test", "event_test");
            game.Inventory.GetItem<SpecialObjectItem>("fish_trout").SetStarValue(0.7f, game.Inventory);
            game.Inventory.GetItem<SpecialObjectItem>("fish_marlin").SetStarValue(0.3f, game.Inventory);

            Assert.Equal(2, stage.GetStarCount());
        });
    }

    // The collection window set up while its visualizer prefab is still loading (here it never
    // arrives): Setup runs to its end and shows the points.
    [Fact]
    public void CollectionWindowIsSetUpBeforeItsVisualizerLoads()
    {
        TestGame.WithGame(game =>
        {
            GlobalCollectionView view = new GameObject("CollectionView").AddComponent<GlobalCollectionView>();
            view.m_backgroundImage = new GameObject("Background").AddComponent<UnityEngine.UI.Image>();
            view.collectiblePrefab = new GameObject("Collectible");
            CollectionImageView collectible = view.collectiblePrefab.AddComponent<CollectionImageView>();
            collectible.backgroundImage = new GameObject("CollectibleBackground").AddComponent<UnityEngine.UI.Image>();
            collectible.icon = new GameObject("CollectibleIcon").AddComponent<UnityEngine.UI.Image>();
            collectible.pointsPrizeText = view.collectiblePrefab.AddComponent<BPText>();
            view.titleText = new GameObject("Title").AddComponent<BPText>();
            view.collectionText = new GameObject("Points").AddComponent<BPText>();
            view.addButtonText = new GameObject("Add").AddComponent<BPText>();
            view.helpButton = new GameObject("Help").AddComponent<BDCollectionHelp>();
            view.progressLine = new GameObject("Progress").AddComponent<GlobalCollectionsProgressLineView>();
            view.progressLine.fillDots = new GameObject[0];
            view.progressLine.m_progressBar = view.progressLine.gameObject.AddComponent<UnityEngine.UI.Slider>();
            view.leaderboardButton = new GameObject("Leaderboard");
            view.GoToStageButton = new GameObject("GoToStage");

            view.Setup(game.m_collectionEvents.Get("acorn_hunt"));

            Assert.Equal("0 PTS", view.collectionText.localizedTag);
            Assert.False(view.GoToStageButton.activeSelf);
        });
    }
}

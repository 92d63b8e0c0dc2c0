using System;
using System.Collections.Generic;
using System.Linq;
using BingoPopGame;
using UnityEngine;
using Velrilix.Framework.Casual.Bingo;
using Xunit;
using GameController = BingoPopGame.GameController;

// The round's scenes, choosing the bet and cards, the Gone Fishing bait, the power cards, a round's
// own rules (extra calls, power-ups, bots, auto-daub, the end when the calls run out), its postcard
// tiles and the pirates map as the started game joins them. The windows' prefabs are not in the
// repo: a window is built here with the objects its prefab holds.
// stage1 is free (MultiBingo without bet scaling, cost 0) and has a postcard; stage2 costs 10
// tokens a card, spins the paid power-up slot machine and auto-daubs from 3 cards on; fishing1 and
// pirates1 are SpecialObject stages.
[Collection("Start")]
public class RoundTests
{
    // The started game, run until the content is ready.
    private static void WithGame(Action<BingoPop> test)
    {
        TestGame.WithServer(server => test(TestGame.LoadContent()));
    }

    // A window as its prefab holds it: the controller with its view, whose dialog content hides at once.
    private static T Window<T>(string name) where T : WindowController
    {
        GameObject gameObject = new GameObject(name);
        T controller = gameObject.AddComponent<T>();
        WindowView view = gameObject.AddComponent<WindowView>();
        view.dialog = new GameObject(name + "Dialog");
        controller.SetChildView(view);
        return controller;
    }

    // Once the flow's scene step has loaded the scene, its root object (the controller with its
    // background images, as the scene holds it) starts and registers with the view stack, which
    // initialises it.
    private static T LoadScene<T>(BingoPop game, string sceneName, Action<T> prepare = null) where T : BaseSceneController
    {
        Assert.True(EngineLoop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == sceneName, 30));
        GameObject gameObject = new GameObject(sceneName);
        gameObject.SetActive(false);
        T scene = gameObject.AddComponent<T>();
        scene.lastBackground = new GameObject("LastBackground").AddComponent<UnityEngine.UI.Image>();
        scene.currentBackground = new GameObject("CurrentBackground").AddComponent<UnityEngine.UI.Image>();
        scene.transitionableViews = new TransitionView[0];
        prepare?.Invoke(scene);
        gameObject.SetActive(true);
        Assert.True(EngineLoop.RunUntil(() => game.viewStackController.m_ActiveSceneController == scene, 30));
        return scene;
    }

    // Job 9: the round's scenes, each loaded by stage1's flow, initialise with the stage's background
    // (Stage.BackgroundSpritePath); the intro scene moves the flow on to the intro window. The game
    // scene's round view is a prefab, which is not written: the round it starts stops at the view.
    [Fact]
    public void RoundScenesInitialiseWithTheStageBackground()
    {
        WithGame(game =>
        {
            game.lobbyController.currentStage = game.stages.GetStage("stage1");
            string background = game.lobbyController.currentStage.BackgroundSpritePath;
            game.lobbyController.ShowCardSelect(false);
            Action<BaseSceneController> hasStageBackground = scene =>
            {
                Assert.Equal(background, scene.CurrentBackgroundSprite);
                Assert.NotNull(scene.currentBackground.sprite);
            };
            hasStageBackground(LoadScene<GameIntroSceneController>(game, GameIntroSceneController.sceneName));
            Assert.Equal(2, game.gameFlowController.currentStepIndex);

            game.m_CurrentGameConfig = TestGame.RoundConfig(game, "stage1", 1);
            game.gameFlowController.GoToStep(eGameFlowID.GameScene);
            hasStageBackground(LoadScene<BingoPopGame.GameSceneController>(game, BingoPopGame.GameSceneController.sceneName, scene =>
            {
                scene.m_gameViewControllerTemplate = new GameObject("GameView").AddComponent<BingoPopGame.GameViewController>();
                scene.m_gameObjectContainer = new GameObject("GameContainer");
            }));

            game.m_GameSummaryData = new BPGameSummaryData(game.m_CurrentGameConfig);
            game.gameFlowController.GoToStep(eGameFlowID.GameSummaryScene);
            hasStageBackground(LoadScene<GameSummarySceneController>(game, GameSummarySceneController.sceneName, scene =>
            {
                scene.viewController = new GameObject("GameSummaryView").AddComponent<GameSummaryViewController>();
                scene.viewController.gameObject.SetActive(false);
            }));
        });
    }

    // Steps the round until it is over (the game scene quits it once the round-over countdown ends),
    // daubing each called number on the given card, as a player would, after every frame.
    private static void RunUntilRoundOver(GameController controller, CardData daubedCard = null)
    {
        for (int frame = 0; frame < 20000 && controller.GetState() != BPGameLogic.GameState.RoundOver; frame++)
        {
            controller.Update(TestGame.FrameTime);
            if (daubedCard != null)
            {
                TestGame.DaubCalledNumbers(controller, controller.GetGameData(), daubedCard);
            }
        }
        Assert.Equal(BPGameLogic.GameState.RoundOver, controller.GetState());
    }

    // Job 7: the lobby starts the stage's flow (LobbyController.ShowCardSelect); the card select
    // window builds the round's config from the current stage, the player picks 3 cards (BDCardSelect)
    // and starts, which moves the flow on; the game scene then charges the bet for every card.
    [Fact]
    public void CardSelectBuildsTheConfigAndTheGameSceneChargesTheBet()
    {
        WithGame(game =>
        {
            TestGame.Hold(game.Inventory, "tokens", 100);
            game.lobbyController.currentStage = game.stages.GetStage("stage2");
            game.lobbyController.ShowCardSelect(true);
            // The update check passed: the flow is at the intro scene.
            Assert.Equal("HighStakes", game.gameFlowController.getCurrentFlow());
            Assert.Equal(1, game.gameFlowController.currentStepIndex);
            game.gameFlowController.GoToStep(eGameFlowID.CardSelectScreen);

            BaseCardSelectView cardSelect = Window<BaseCardSelectView>("CardSelect");
            cardSelect.Setup();
            cardSelect.SetNumberOfCards(3);
            Assert.True(cardSelect.StartGame());
            EngineLoop.RunFrames(2);

            BPGameLogicConfig config = game.m_CurrentGameConfig;
            Assert.Equal("stage2", config.StageData.stageRef);
            Assert.Equal(3, config.m_totalCards);
            Assert.Equal(10, config.m_currentBetPerCard);
            Assert.Equal(30, config.TotalCurrencyCost());
            Assert.Equal(30, PlayerPrefs.GetInt("last_spent_tokens"));
            Assert.Equal(4, game.gameFlowController.currentStepIndex);

            Assert.True(TestGame.GameScene.For(config).ChargeForGame());
            Assert.Equal(70, game.Inventory.Tokens);
        });
    }

    // The bait window as its prefab holds it: the title, the cherry HUD in the foreground and a
    // panel (image and cost) for each bait.
    private static BaitView BaitWindow()
    {
        BaitView view = Window<BaitView>("BaitScreen");
        view.GetComponent<WindowView>().foreground = new GameObject("Foreground");
        view.BaitScreenText = Part<BPText>("BaitScreenText");
        view.cherryHudView = new GameObject("CherryHud");
        GoneFishingBaitPanel[] panels = Enumerable.Range(0, 3).Select(i =>
        {
            GoneFishingBaitPanel panel = Part<GoneFishingBaitPanel>("Bait" + i);
            panel.BaitImage = panel.gameObject.AddComponent<UnityEngine.UI.Image>();
            panel.BaitCost = Part<BPText>("BaitCost" + i);
            panel.baitView = view;
            return panel;
        }).ToArray();
        view.BaitOne = panels[0];
        view.BaitTwo = panels[1];
        view.BaitThree = panels[2];
        return view;
    }

    // Job 12: a stage of the SpecialObject rule set (fishing1) starts the Gone Fishing flow; after
    // the card select the flow is at the bait step, whose window offers fishing_config's three baits
    // at the mode's costs; the bait chosen goes into the round's config and the flow moves on to the
    // power cards.
    [Fact]
    public void GoneFishingFlowOffersTheBaitsAndTakesTheChosenOne()
    {
        WithGame(game =>
        {
            game.Inventory.Transaction("tokens", 100, "test_grant", "test");
            game.lobbyController.currentStage = game.stages.GetStage("fishing1");
            game.lobbyController.ShowCardSelect(true);
            Assert.Equal("GoneFishing", game.gameFlowController.getCurrentFlow());
            game.gameFlowController.GoToStep(eGameFlowID.CardSelectScreen);
            BaseCardSelectView cardSelect = Window<BaseCardSelectView>("CardSelect");
            cardSelect.Setup();
            cardSelect.SetNumberOfCards(1);
            Assert.True(cardSelect.StartGame());
            EngineLoop.RunFrames(2);
            Assert.Equal(4, game.gameFlowController.currentStepIndex);

            BaitView bait = BaitWindow();
            bait.Setup();
            Assert.Equal(new[] { "Free", "15", "25" }, new[] { bait.BaitOne, bait.BaitTwo, bait.BaitThree }.Select(panel => panel.BaitCost.localizedTag));

            bait.BaitThree.BaitButtonPressed();
            EngineLoop.RunFrames(2);
            Assert.Equal("super", game.m_CurrentGameConfig.m_baitType);
            Assert.Equal(5, game.gameFlowController.currentStepIndex);
        });
    }

    // The postcard screen's pieces panel as its prefab holds it: the add-pieces button, the postcard
    // (its puzzle image and bevel) and the piece animator.
    private static AddPiecesController AddPieces(Stage stage)
    {
        AddPiecesController controller = Part<AddPiecesController>("AddPieces");
        controller.m_AddPiecesButton = Part<BPUIButton>("AddPiecesButton");
        controller.pulseAnimator = Part<Animator>("Pulse");
        controller.AnimatedPuzzleImage = new GameObject("AnimatedPuzzle");
        controller.postcard = Part<PostcardView>("Postcard");
        controller.postcard.puzzle = Part<PostcardRevealer>("Puzzle");
        controller.postcard.puzzle.puzzleRenderer = controller.postcard.puzzle.gameObject.AddComponent<UnityEngine.UI.Image>();
        controller.postcard.puzzleBevel = Part<UnityEngine.UI.Image>("Bevel");
        controller.postcard.Setup(stage);
        controller.PuzzleAnimator = Part<PuzzlePieceAnimator>("PieceAnimator");
        controller.PuzzleAnimator.puzzlePiece = new GameObject("Piece");
        controller.Initialize(stage);
        return controller;
    }

    // Job 24: stage1's postcard. The card select gives each card two postcard tiles at the lowest
    // bet (puzzleTilesPerBetMin) while the postcard is not complete, the game scene lays them on the
    // card and the round's payout grants the daubed ones as unmerged pieces; the postcard screen
    // (AddPiecesController) merges them into the postcard of two pieces. The completed postcard's
    // reward (postcard_stage1, 20 tokens) is paid when the reward window closes; that window is a
    // prefab, which is not written.
    [Fact]
    public void RoundPostcardTilesAreMergedIntoThePostcard()
    {
        WithGame(game =>
        {
            game.lobbyController.currentStage = game.stages.GetStage("stage1");
            BaseCardSelectView cardSelect = Window<BaseCardSelectView>("CardSelect");
            cardSelect.Setup();
            cardSelect.SetNumberOfCards(1);
            cardSelect.SetCardBet(0);
            Assert.True(cardSelect.StartGame());
            BPGameLogicConfig config = game.m_CurrentGameConfig;
            Assert.Equal(2, config.m_currentPuzzleTilesPerCard);
            // GameSceneController.StartGame seeds the round before the stage set-up places the tiles;
            // on this seed the round daubs both.
            UnityEngine.Random.InitState(1);
            TestGame.GameScene.For(config).LoadStageConfigurationData();
            Assert.Equal(2, config.GetAllCardRewards().Count(reward => reward.RewardType == (int)EBPRewardType.PuzzleTile));

            GameController controller = TestGame.StartRound(config, 1);
            BPGameData data = controller.GetGameData();
            RunUntilRoundOver(controller, data.m_bingoCards[0]);
            controller.m_gameSummaryData.FinalizeRoundData();
            controller.m_gameSummaryData.PayoutGameWinnings();
            Stage stage = config.StageData;
            Assert.Equal(2, game.Inventory.QuantityOfItem(stage.UnmergedPuzzleName()));

            AddPiecesController addPieces = AddPieces(stage);
            Assert.True(addPieces.m_AddPiecesButton.gameObject.activeSelf);
            addPieces.OnButtonClicked();

            Assert.Equal(0, game.Inventory.QuantityOfItem(stage.UnmergedPuzzleName()));
            Assert.Equal(2, game.Inventory.ActiveMergedPostcardPieces(stage));
            Assert.Equal(stage.CurrentPostcardPieceCount(), addPieces.postcard.puzzle.pieces);
            Assert.False(addPieces.m_AddPiecesButton.gameObject.activeSelf);
        });
    }

    // Job 12: a fishing1 round (SpecialObject) is won once 5 of its fish cells are daubed: the game
    // scene lays fishing_config's 5 fish a card, and the player daubs every called number.
    [Fact]
    public void FishingRoundEndsInABingo()
    {
        WithGame(game =>
        {
            BPGameLogicConfig config = TestGame.RoundConfig(game, "fishing1", 1);
            // GameSceneController.StartGame seeds the round before the stage set-up lays the fish; on
            // this seed the round daubs 5 of them.
            UnityEngine.Random.InitState(2);
            TestGame.GameScene.For(config).LoadStageConfigurationData();
            GameController controller = TestGame.StartRound(config, 1);
            BPGameData data = controller.GetGameData();
            RunUntilRoundOver(controller, data.m_bingoCards[0]);
            Assert.Equal(1, data.m_bingoCards[0].GetBingoCount());
        });
    }

    // The always-on coin booster lays 2 cash tiles a card, each worth the bet per card times the
    // stage's coinTileMultiplierPerCardCost (stage2: 10 x 0.5 = 5 coins).
    [Fact]
    public void CoinBoosterTilesPayForTheBet()
    {
        WithGame(game =>
        {
            BPGameLogicConfig config = TestGame.RoundConfig(game, "stage2", 1);
            TestGame.GameScene.For(config).LoadStageConfigurationData();
            IEnumerable<BPCardCellReward> tiles = config.GetAllCardRewards().Where(reward => reward.RewardType == (int)EBPRewardType.StageTile && reward.GetReward().ItemName == "cash");
            Assert.Equal(new[] { 5, 5 }, tiles.Select(tile => tile.GetReward().GetQuantity()));
        });
    }

    // The treasure chest window as its prefab holds it: the confirm button, the chest's animators and
    // the reward's image and texts.
    private static TreasureChestRedeemWindow ChestWindow(Stage stage)
    {
        TreasureChestRedeemWindow window = Window<TreasureChestRedeemWindow>("TreasureChestWindow");
        window.confirmButton = Part<BPUIButton>("Confirm");
        window.treasureChest = Part<Animator>("Chest");
        window.ChestRewardAnim = Part<Animator>("ChestReward");
        window.treasureGameObject = Part<BPDynamicImage>("Treasure");
        window.TreasureText = Part<BPText>("TreasureText");
        window.TreasureDescriptionText = Part<BPText>("TreasureDescription");
        window.Configure(stage);
        return window;
    }

    // Job 27: the pirates stage (pirates1, SpecialObject) lays its 5 map pieces a card (the game
    // scene's special objects). Once the merged pieces (PiratesMapView.AddPieces) fill the first map
    // (3 pieces) the map is complete, and its chest (TreasureChestRedeemWindow.RedeemMap) counts the
    // map and pays the map reward group (pirates_map_rewards: 300 coins); the next map has 5 pieces.
    [Fact]
    public void PiratesMapPiecesFillTheMapAndItsChestPays()
    {
        WithGame(game =>
        {
            BPGameLogicConfig config = TestGame.RoundConfig(game, "pirates1", 1);
            TestGame.GameScene.For(config).LoadStageConfigurationData();
            Stage stage = config.StageData;
            IEnumerable<BPCardCellReward> mapTiles = config.GetAllCardRewards().Where(reward => reward.RewardType == (int)EBPRewardType.MapTile);
            Assert.Equal(Enumerable.Repeat(ItemConstants.TreasureMap.Unmerged(stage.stageRef), 5), mapTiles.Select(mapTile => mapTile.GetReward().ItemName));

            Assert.Equal(3, stage.GetCurrentMapProgress());
            TestGame.Hold(game.Inventory, ItemConstants.TreasureMap.Merged(stage.stageRef), 3);
            Assert.Equal(0, stage.GetCurrentMapProgress());

            int coins = game.Inventory.Coins;
            ChestWindow(stage).RedeemMap();

            Assert.Equal(1, game.Inventory.QuantityOfItem(ItemConstants.TreasureMap.Complete(stage.stageRef)));
            Assert.Equal(coins + 300, game.Inventory.Coins);
            Assert.Equal(5, stage.GetCurrentMapProgress());
        });
    }

    [Fact]
    public void GameSceneWithTooFewTokensForTheBetChargesNothing()
    {
        WithGame(game =>
        {
            TestGame.Hold(game.Inventory, "tokens", 25);
            BPGameLogicConfig config = TestGame.RoundConfig(game, "stage2", 3);

            Assert.False(TestGame.GameScene.For(config).ChargeForGame());
            Assert.Equal(25, game.Inventory.Tokens);
        });
    }

    [Fact]
    public void CardSelectClampsTheCardCountToTheStageAndRemembersIt()
    {
        WithGame(game =>
        {
            game.lobbyController.currentStage = game.stages.GetStage("stage2");
            BaseCardSelectView first = Window<BaseCardSelectView>("CardSelect");
            first.Setup();
            first.SetNumberOfCards(9);
            first.SetCardBet(7);
            Assert.Equal(4, first.GetSelectedNumberOfCards());
            Assert.Equal(3, first.GetBetInterval());

            // The next visit restores the last count; 4 cards reach stage2's auto-daub threshold (3).
            BaseCardSelectView second = Window<BaseCardSelectView>("CardSelect");
            second.Setup();
            Assert.Equal(4, second.GetSelectedNumberOfCards());
            Assert.True(game.m_CurrentGameConfig.UseAutoDaub());
            Assert.Equal(40, second.CalculateTotalCardCost());
        });
    }

    // The power cards window as its prefab holds it: three card reels with their effects.
    private static PowerCardsView PowerCards()
    {
        PowerCardsView view = Window<PowerCardsView>("PowerCards");
        view.powerupCardReels = Enumerable.Range(0, 3).Select(i =>
        {
            PowerupCardReel reel = new GameObject("Reel" + i).AddComponent<PowerupCardReel>();
            reel.StarBurst = new GameObject("StarBurst");
            reel.EpicBadge = new GameObject("EpicBadge");
            reel.RareBadge = new GameObject("RareBadge");
            return reel;
        }).ToArray();
        return view;
    }

    private static T Part<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    // The rest of the power cards window's prefab that PowerCardsView.Setup and HandleSpin use:
    // the spin and arrow buttons, cost labels, legend lists (with their list item), the card animator
    // and the draw counter.
    private static PowerCardsView PaidPowerCards()
    {
        PowerCardsView view = PowerCards();
        view.SpinButton = Part<BPButton>("Spin");
        view.EpicSpinButton = Part<BPButton>("EpicSpin");
        view.SingleDrawButton = Part<BPButton>("SingleDraw");
        view.arrowLeftButton = Part<BPButton>("ArrowLeft");
        view.arrowRightButton = Part<BPButton>("ArrowRight");
        view.spinCost = Part<BPText>("SpinCost");
        view.singleSpinCost = Part<BPText>("SingleSpinCost");
        view.EpicSpinCost = Part<BPText>("EpicSpinCost");
        view.tutorialText = Part<BPText>("TutorialText");
        view.hintText = new GameObject("Hint");
        view.powerupListCommon = Part<RectTransform>("Common");
        view.powerupListRare = Part<RectTransform>("Rare");
        view.powerupListEpic = Part<RectTransform>("Epic");
        PowerupSimpleListItem listItem = Part<PowerupSimpleListItem>("PowerupListItem");
        listItem.gameObject.AddComponent<RectTransform>();
        listItem.powerupImage = listItem.gameObject.AddComponent<UnityEngine.UI.Image>();
        listItem.rarityTitle = Part<BPText>("RarityTitle");
        view.powerupSimpleListItemPrefab = listItem.gameObject;
        view.CardAnimator = Part<Animator>("CardAnimator");
        view.cardDrawDisplay = Part<PowerCardsDrawCount>("DrawCount");
        view.cardDrawDisplay.DrawCount = view.cardDrawDisplay.gameObject.AddComponent<UnityEngine.UI.Text>();
        view.coinsIcon = new GameObject("CoinsIcon");
        view.cherryIcon = new GameObject("CherryIcon");
        foreach (PowerupCardReel reel in view.powerupCardReels)
        {
            reel.backgroundImage = reel.gameObject.AddComponent<UnityEngine.UI.Image>();
            reel.powerupImage = new GameObject("Icon").AddComponent<UnityEngine.UI.Image>();
            reel.powerupName = new GameObject("Name").AddComponent<UnityEngine.UI.Text>();
        }
        return view;
    }

    // stage2's slot machine ("paid_slots") has no free spin, so the window is shown: a standard
    // spin costs bet x base + bet x cards x multiplier (10 + 10 x 2 x 0.5 = 20 coins), draws one
    // power-up per reel, and Play puts the shown draw into the round's config.
    [Fact]
    public void PaidSpinChargesCoinsAndPlayAddsTheDrawToTheConfig()
    {
        WithGame(game =>
        {
            TestGame.Hold(game.Inventory, "cash", 50);
            game.m_CurrentGameConfig = TestGame.RoundConfig(game, "stage2", 2);
            PowerCardsView view = PaidPowerCards();
            Assert.False(view.ShouldSkip());
            view.Setup();

            view.HandleSpin(false);

            BPGameLogicConfig config = game.m_CurrentGameConfig;
            Assert.Equal(30, game.Inventory.Coins);
            Assert.Equal(20, config.m_totalPowerupCost);
            Assert.Equal(1, config.m_standardSpins);
            Assert.True(config.m_powerupsChargedThisSession);
            Assert.Single(view.powerupRolls);

            view.PlayButtonClicked();
            Assert.Equal(view.powerupRolls[0].Select(powerup => powerup.m_powerupItemName), config.GetPowerups().Select(powerup => powerup.m_powerupItemName));
        });
    }

    [Fact]
    public void PaidSpinWithTooFewCoinsDrawsNothing()
    {
        WithGame(game =>
        {
            TestGame.Hold(game.Inventory, "cash", 19);
            game.m_CurrentGameConfig = TestGame.RoundConfig(game, "stage2", 2);
            PowerCardsView view = PaidPowerCards();
            view.Setup();

            // The coin store opens (LobbyController.ShowImpulseCashStore); its window's prefab is
            // not in the repo, so opening it stops at the prefab.
            ArgumentException storeOpened = Assert.Throws<ArgumentException>(() => view.HandleSpin(false));
            Assert.Contains("LobbyController.ShowImpulseCashStore", storeOpened.StackTrace);

            Assert.Equal(19, game.Inventory.Coins);
            Assert.Empty(view.powerupRolls);
            Assert.Equal(0, game.m_CurrentGameConfig.m_totalPowerupCost);
        });
    }

    // Job 8: the flow's power cards step asks the window whether to skip it; stage1's slot machine
    // (PowerupCardSlotMachines "standard_slots") has a free hidden spin, so one free draw of a
    // power-up per reel goes into the round's config, no coins are spent and the window is skipped.
    [Fact]
    public void FreeHiddenSpinAddsItsPowerupsToTheConfigAndSkipsTheWindow()
    {
        WithGame(game =>
        {
            TestGame.Hold(game.Inventory, "cash", 50);
            game.m_CurrentGameConfig = TestGame.RoundConfig(game, "stage1", 2);
            PowerCardsView view = PowerCards();

            Assert.True(view.ShouldSkip());

            List<PowerupData> powerups = game.m_CurrentGameConfig.GetPowerups();
            Assert.Equal(3, powerups.Count);
            Assert.All(powerups, powerup => Assert.Contains(powerup.m_powerupItemName, new[] { "extra_daub", "double_daub", "instant_bingo" }));
            Assert.True(game.m_CurrentGameConfig.m_skippedPowerupsScreen);
            Assert.Equal(50, game.Inventory.Coins);
        });
    }

    // GameSceneController.SetupNewGame's reward set-up: the stage's bot type names its SimpleBotTimings.
    private static void AddBots(BingoPop game, BPGameLogicConfig config)
    {
        config.m_botTimingData = game.simpleBotTimings.getOfflineBotTimesForStage(config.StageData.botType);
    }

    // Job 9: no one daubs and the calls run out, so the round is over; the player buys the stage's
    // extra calls with tokens (GameController.PurchaseExtraCalls: half the stake, 10 x 1 card x 0.5)
    // and the round goes on for three more calls, then is over again.
    [Fact]
    public void ExtraCallsBoughtWithTokensGoOnAfterTheCallsRunOut()
    {
        WithGame(game =>
        {
            TestGame.Hold(game.Inventory, "tokens", 20);
            BPGameLogicConfig config = TestGame.RoundConfig(game, "stage2", 1);
            GameController controller = TestGame.StartRound(config, 5);
            BPGameData data = controller.GetGameData();

            RunUntilRoundOver(controller);
            int calls = data.m_calledNumbers.Count;
            Assert.Equal(config.m_totalBalls, calls);

            controller.PurchaseExtraCalls();
            Assert.Equal(15, game.Inventory.Tokens);
            Assert.Equal(BPGameLogic.GameState.ExtraCalls, controller.GetState());
            Assert.True(controller.m_gameSummaryData.m_extraCallsPurchased);

            RunUntilRoundOver(controller);
            Assert.Equal(calls + 3, data.m_calledNumbers.Count);
        });
    }

    [Fact]
    public void ExtraCallsWithTooFewTokensLeaveTheRoundOver()
    {
        WithGame(game =>
        {
            TestGame.Hold(game.Inventory, "tokens", 4);
            BPGameLogicConfig config = TestGame.RoundConfig(game, "stage2", 1);
            GameController controller = TestGame.StartRound(config, 5);
            RunUntilRoundOver(controller);
            int calls = controller.GetGameData().m_calledNumbers.Count;

            controller.PurchaseExtraCalls();

            Assert.Equal(4, game.Inventory.Tokens);
            Assert.Equal(BPGameLogic.GameState.RoundOver, controller.GetState());
            Assert.False(controller.m_gameSummaryData.m_extraCallsPurchased);
            controller.Update(TestGame.FrameTime);
            Assert.Equal(calls, controller.GetGameData().m_calledNumbers.Count);
        });
    }

    [Fact]
    public void BotsBingoAtTheirSimpleBotTimings()
    {
        WithGame(game =>
        {
            BPGameLogicConfig config = TestGame.RoundConfig(game, "stage1", 1);
            AddBots(game, config);
            Assert.Equal(3, config.m_botTimingData.Count);
            GameController controller = TestGame.StartRound(config, 11);

            RunUntilRoundOver(controller);

            List<WinnerData> winners = controller.GetGameData().m_winners;
            Assert.Equal(3, winners.Count);
            Assert.All(winners, winner => Assert.False(winner.m_isLocalPlayer));
            Assert.Equal(new[] { 1, 2, 3 }, winners.Select(winner => winner.m_rank));
        });
    }

    // A power-up in the config spawns after the stage's power-up interval (7 calls): an extra daub
    // daubs a cell on the card the player never touched.
    [Fact]
    public void ExtraDaubPowerupDaubsACellAfterItsCalls()
    {
        WithGame(game =>
        {
            BPGameLogicConfig config = TestGame.RoundConfig(game, "stage1", 1);
            config.AddPowerup(new BPPowerupData(game.Catalogs.GetPowerupItem("extra_daub"), new Velrilix.Framework.Casual.RewardGroup()));
            GameController controller = TestGame.StartRound(config, 3);
            BPGameData data = controller.GetGameData();
            CardData card = data.m_bingoCards[0];

            for (int frame = 0; frame < 2000 && data.m_calledNumbers.Count < 6; frame++)
            {
                controller.Update(TestGame.FrameTime);
            }
            Assert.Equal(1, TestGame.DaubedCount(card));
            for (int frame = 0; frame < 2000 && data.m_calledNumbers.Count < 7; frame++)
            {
                controller.Update(TestGame.FrameTime);
            }
            Assert.Equal(2, TestGame.DaubedCount(card));
        });
    }

    // 3 cards on stage2 reach its auto-daub threshold: every called number on a card is daubed
    // with no touch.
    [Fact]
    public void AutoDaubDaubsEveryCalledNumber()
    {
        WithGame(game =>
        {
            BPGameLogicConfig config = TestGame.RoundConfig(game, "stage2", 3);
            Assert.True(config.UseAutoDaub());
            GameController controller = TestGame.StartRound(config, 9);
            BPGameData data = controller.GetGameData();
            for (int frame = 0; frame < 2000 && data.m_calledNumbers.Count < 10; frame++)
            {
                controller.Update(TestGame.FrameTime);
            }

            foreach (CardData card in data.m_bingoCards)
            {
                for (int row = 0; row < card.GetRowCount(); row++)
                {
                    for (int column = 0; column < card.GetColumnCount(); column++)
                    {
                        Assert.Equal(data.m_calledNumbers.Contains(card.GetCellNumber(row, column)) || card.IsFreeDaub(row, column), card.IsCellDaubed(row, column));
                    }
                }
            }
        });
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Bingo.ReferenceData;
using BingoPopGame;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events;
using Velrilix.Framework.Casual.Goals;
using Xunit;

// The lobby's timed features as the started game keeps them, on the shipped reference data: goal
// events (island) and the profile's all-time goals, stage jackpots, the HUD's icons and routes,
// event info popups and alerts.
[Collection("Start")]
public class EventPopupTests
{
    // A schedule whose only slot is over: documents on it are never active.
    private static void AddPastSchedule(JObject data)
    {
        ((JArray)data["Schedules"]).Add(JObject.Parse(@"{ ""reference"": ""past"", ""enabled"": true,
            ""timeSlots"": [ { ""startTimestamp"": ""2020-01-01T00:00:00Z"", ""endTimestamp"": ""2020-02-01T00:00:00Z"" } ] }"));
    }

    // The shipped documents of the depot put on the schedule that is over.
    private static void PutInThePast(JObject data, string depot)
    {
        foreach (JToken document in data[depot])
        {
            document["eventSchedule"] = "past";
        }
    }

    // The goal event scene's lookup (GoalEventSceneController.GetCurrentGoalEvent, as its view
    // controller calls it), run until the goal data refresh answers.
    private static GoalEvent CurrentGoalEvent(BingoPop game)
    {
        GameObject sceneObject = new GameObject("GoalEventScene");
        sceneObject.SetActive(false);
        BPGoalEventSceneController scene = sceneObject.AddComponent<BPGoalEventSceneController>();
        scene.m_ActiveGame = game;
        scene.m_parameters[GoalEventSceneController.PARAM_PREV_SCENE] = LobbySceneController.sceneName;
        bool answered = false;
        GoalEvent current = null;
        scene.GetCurrentGoalEvent(goalEvent => { current = goalEvent; answered = true; });
        Assert.True(EngineLoop.RunUntil(() => answered, 300));
        return current;
    }

    // Job 29: the island goal event is active from its schedule; rounds played (the summary's
    // scoreboard events) advance its goal, and the completed goal's reward is granted on redeem.
    [Fact]
    public void IslandGoalEventGoalAdvancesAndPaysReward()
    {
        TestGame.WithGame((server, game) =>
        {
            GoalEvent goalEvent = CurrentGoalEvent(game);
            Assert.Equal("island_event", goalEvent.m_reference);
            Assert.Equal(1, goalEvent.GetTotalGoals());
            Assert.Equal(0, goalEvent.GetCompletedGoals());

            game.scoreboardEventBusController.DispatchEvent((int)BPScoreboardEvents.EventType.PlayBingoRounds, 3);
            Assert.True(EngineLoop.RunUntil(() => game.goalsController.GetLastGoalProgressUpdateTime() > 0, 300));
            goalEvent = CurrentGoalEvent(game);
            Goal goal = goalEvent.GetCurrentGoal();
            Assert.True(goal.IsComplete);
            Assert.Equal(1f, goalEvent.GetCurrentGoalProgress());

            int cash = game.Inventory.Coins;
            game.goalsController.RedeemGoalReward(goal);

            Assert.Equal(cash + 50, game.Inventory.Coins);
            Assert.Equal(1, goalEvent.GetCompletedGoals());
            Assert.True(game.goalsController.IsGoalSetCompleteAndRedeemed("island_goals"));
        });
    }

    // An event whose schedule is over is not offered, and its goal set is not started by it.
    [Fact]
    public void GoalEventPastItsScheduleIsNotActive()
    {
        TestGame.WithGame(data =>
        {
            AddPastSchedule(data);
            PutInThePast(data, "M25_GoalEvents");
        }, (server, game) =>
        {
            Assert.Empty(game.goalsController.GetActiveGoalEvents());
            Assert.Null(game.goalsController.GetGoalEvent("island_event"));
            Assert.False(game.goalsController.m_goalSetLookup.ContainsKey("island_goals"));
            Assert.Null(CurrentGoalEvent(game));
        });
    }

    // Job 42: the profile's stats (ProfileWindowView.GetStats) are the all-time goals' progress: rounds
    // played advance the all-time "rounds played" goal, read back when the goals refresh.
    [Fact]
    public void ProfileStatsFollowTheAllTimeGoals()
    {
        TestGame.WithGame(game =>
        {
            GameObject window = new GameObject("ProfileWindow");
            window.SetActive(false);
            ProfileWindowView profile = window.AddComponent<ProfileWindowView>();
            Assert.Equal("0", profile.GetStats()["Number of rounds played:"]);

            game.scoreboardEventBusController.DispatchEvent((int)BPScoreboardEvents.EventType.PlayBingoRounds, 2);
            Assert.True(EngineLoop.RunUntil(() => game.goalsController.GetLastGoalProgressUpdateTime() > 0, 300));
            bool refreshed = false;
            game.goalsController.RefreshGoalData((success, unclaimed) => refreshed = success);
            Assert.True(EngineLoop.RunUntil(() => refreshed, 300));

            Assert.Equal("all_time_rounds", game.goalsController.GetActiveAllTimeGoals().Single().m_reference);
            Assert.Equal("2", profile.GetStats()["Number of rounds played:"]);
        });
    }

    // Plays a one-card stage1 round to its end, or to the card's fourth bingo, as the game scene does, the
    // player daubing every called number.
    private static BPGameSummaryData PlayRound(BingoPop game, BPGameLogicConfig config)
    {
        // A seed whose card draw reaches its four bingos within the calls.
        config.randomSeed = 5;
        UnityEngine.Random.InitState(config.randomSeed);
        BPGameSummaryData summary = new BPGameSummaryData(config);
        GameController controller = new GameController(summary);
        controller.NewGame(config);
        controller.StartGameCountdown();
        BPGameData data = controller.GetGameData();
        Velrilix.Framework.Casual.Bingo.CardData card = data.m_bingoCards[0];
        for (int frame = 0; frame < 20000 && controller.GetState() <= BPGameLogic.GameState.InProgress && card.GetBingoCount() < 4; frame++)
        {
            controller.Update(TestGame.FrameTime);
            TestGame.DaubCalledNumbers(controller, data, card);
        }
        return summary;
    }

    // Job 13: Stages builds stage1's jackpot (stage1_jackpot: one card at max bet, one mega bingo)
    // with its payout from the max bet; the card select screen (BaseCardSelectView.StartGame) makes
    // the card a jackpot card at max bet; a mega bingo on it (four bingos, unlocked at stage1's cost)
    // wins the pot as a jackpot reward in tokens, paid out with the round.
    [Fact]
    public void MegaBingoOnJackpotCardWinsJackpot()
    {
        TestGame.WithGame((server, game) =>
        {
            Stage stage = game.stages.GetStage("stage1");
            Jackpot jackpot = stage.GetAllJackpots().Single();
            // max bet 4 + 2 * 3 = 10; base 10 * 15 (quadruple multiplier) * 1 = 150; max 150 + 10 * 10.
            Assert.Equal(150, jackpot.basePayout);
            Assert.Equal(250, jackpot.maxPayout);

            BPGameLogicConfig config = new BPGameLogicConfig(stage);
            config.SetNumberOfCards(1);
            config.SetBetInterval(3, false);
            config.InitializeRewardDistributionLogic();
            List<int> purchasableJackpots = new List<int>();
            List<Jackpot> jackpotsForBet = stage.GetAvailableJackpots(config.m_currentBetPerCard >= stage.MaxBetPerCard(), config.m_totalCards);
            for (int i = 0; i < jackpotsForBet.Count; i++)
            {
                purchasableJackpots.Add(i * 4);
            }
            config.SetJackpots(purchasableJackpots);
            Assert.Equal(new List<int> { 0 }, config.GetCardIndexesOfJackpotCards());

            BPGameSummaryData summary = PlayRound(game, config);
            int tokens = game.Inventory.Tokens;
            summary.FinalizeRoundData();
            summary.PayoutGameWinnings();

            Assert.Equal(1, summary.m_TotalJackpotsWon);
            Dictionary<EBPRewardType, List<BPGameSummaryData.GameRewardSummaryData>> rewards = summary.GetFlattenGameRewards();
            BPGameSummaryData.GameRewardSummaryData won = rewards[EBPRewardType.Jackpot].Single();
            Assert.Equal("tokens", won.itemName);
            Assert.InRange(won.totalValue, 150, 250);
            int tokensWon = rewards.Values.SelectMany(list => list).Where(reward => reward.itemName == "tokens").Sum(reward => reward.totalValue);
            Assert.Equal(tokens + tokensWon, game.Inventory.Tokens);
            Assert.StartsWith("Guest ", jackpot.lastWinName);
        });
    }

    // A jackpot needing two cards is not offered (BaseCardSelectView.StartGame makes no jackpot
    // card) on one card, and is on two.
    [Fact]
    public void JackpotNeedsItsCardCount()
    {
        TestGame.WithGame(data => data["M25_JackpotEvents"][0]["cardsRequired"] = 2, (server, game) =>
        {
            Stage stage = game.stages.GetStage("stage1");
            Assert.Empty(stage.GetAvailableJackpots(true, 1));
            Assert.Single(stage.GetAvailableJackpots(true, 2));
            Assert.Null(stage.GetJackpotForNumberOfJackpotsWon(stage.MaxBetPerCard(), 1, 1));
            Assert.Equal("stage1_jackpot", stage.GetJackpotForNumberOfJackpotsWon(stage.MaxBetPerCard(), 2, 1).Reference);
        });
    }

    private static T Part<T>(GameObject parent, string name) where T : Component
    {
        GameObject part = new GameObject(name);
        part.AddComponent<RectTransform>();
        part.transform.SetParent(parent.transform, false);
        return part.GetComponent<T>() ?? part.AddComponent<T>();
    }

    // A prefab as a scene references it: an object that is not in play, copied by Instantiate.
    private static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        prefab.SetActive(false);
        prefab.AddComponent<RectTransform>();
        return prefab;
    }

    private static GameObject IconPrefab()
    {
        GameObject prefab = Prefab("HudIcon");
        HudIconView icon = prefab.AddComponent<HudIconView>();
        icon.m_hudTimer = Part<HudTimer>(prefab, "Timer");
        icon.m_hudTimer.m_displayText = icon.m_hudTimer.gameObject.AddComponent<BPText>();
        icon.m_iconImage = Part<BPDynamicImage>(prefab, "Image");
        icon.m_iconImage.image = icon.m_iconImage.GetComponent<UnityEngine.UI.Image>() ?? icon.m_iconImage.gameObject.AddComponent<UnityEngine.UI.Image>();
        icon.m_notificationIcon = Part<RectTransform>(prefab, "Badge").gameObject;
        icon.m_notificationValueIcon = Part<RectTransform>(prefab, "NumberBadge").gameObject;
        icon.m_notificationValueText = icon.m_notificationValueIcon.AddComponent<BPText>();
        return prefab;
    }

    // The lobby scene's HUD: the strip of Top icons, the grid of Bottom icons, and the icon prefabs.
    private static HudController CreateHud()
    {
        GameObject hudObject = new GameObject("Hud");
        hudObject.AddComponent<RectTransform>();
        HudController hud = hudObject.AddComponent<HudController>();
        HudIconScrollView strip = hud.m_hudIconScrollView = Part<HudIconScrollView>(hudObject, "Strip");
        strip.m_content = Part<RectTransform>(strip.gameObject, "Content").gameObject;
        strip.m_leftArrowButton = Part<UnityEngine.UI.Button>(strip.gameObject, "LeftArrow");
        strip.m_rightArrowButton = Part<UnityEngine.UI.Button>(strip.gameObject, "RightArrow");
        strip.m_leftArrow = strip.m_leftArrowButton.gameObject;
        strip.m_rightArrow = strip.m_rightArrowButton.gameObject;
        strip.m_leftEdge = Part<RectTransform>(strip.gameObject, "LeftEdge").gameObject;
        strip.m_rightEdge = Part<RectTransform>(strip.gameObject, "RightEdge").gameObject;
        HudIconGridView grid = hud.m_hudIconGridView = Part<HudIconGridView>(hudObject, "Grid");
        grid.layoutPrefab = Prefab("Row").AddComponent<UnityEngine.UI.HorizontalLayoutGroup>();
        grid.RowContainer = Part<RectTransform>(grid.gameObject, "Rows").gameObject;
        grid.DropDownTab = Part<RectTransform>(grid.gameObject, "Tab").gameObject;
        grid.ArrowUp = Part<RectTransform>(grid.gameObject, "Up").gameObject;
        grid.ArrowDown = Part<RectTransform>(grid.gameObject, "Down").gameObject;
        grid.AlertNumber = Part<BPText>(grid.gameObject, "Badge");
        grid.AlertBadge = grid.AlertNumber.gameObject;
        hud.m_hudIconScrollPrefab = IconPrefab();
        hud.m_hudIconGridPrefab = IconPrefab();
        return hud;
    }

    // Job 5: the lobby's HUD update (LobbySceneController.OnUpdatesComplete) makes an icon for each
    // active event and feature (HudController.CreateHudIcons); a tap on an icon takes its route.
    // Windows are prefabs, which are not written: those routes run up to the window's prefab. The
    // clubs route stops at the level gate's window for a new player (clubs_level_gate). The farm
    // event has its icon once its bundle is downloaded; its route is taken from an icon made for it.
    // The stage event's stage (pirates1) is played once the bundle its event started is downloaded.
    [Fact]
    public void HudIconsTakeTheirRoutes()
    {
        TestGame.WithGame(game =>
        {
            game.tutorialController.CompleteTutorialStep(TutorialController.TutorialStep.JakesShakesTutorial);
            GameObject lobbyObject = new GameObject("LobbyView");
            lobbyObject.SetActive(false);
            LobbySceneController lobby = lobbyObject.AddComponent<LobbySceneController>();
            lobby.currentBackground = lobbyObject.AddComponent<UnityEngine.UI.Image>();
            game.lobbyController.lobbySceneController = lobby;
            HudController hud = CreateHud();
            hud.Initialize(game.gameSettings);

            hud.UpdateHud();

            Dictionary<string, HudIconView> icons = hud.GetComponentsInChildren<HudIconView>(true).ToDictionary(icon => icon.Reference);
            Assert.Superset(new HashSet<string> { "hud_gacha", "hud_pets", "hud_clubs", "hud_spinner", "hud_scratchers", "hud_goals", "hud_gifts",
                "hud_acorn_hunt", "hud_goal_event", "hud_booster", "hud_mini_event", "hud_stage_event" }, new HashSet<string>(icons.Keys));
            HudIcon farmIcon = game.hudIcons.Get(game.farmCollectionEvents.Get("farm_spring").GetIconReference());
            HudIconView farm = UnityEngine.Object.Instantiate(hud.m_hudIconScrollPrefab).GetComponent<HudIconView>();
            farm.Initialize(farmIcon, hud, game.farmCollectionEvents.Get("farm_spring"));
            icons[farm.Reference] = farm;

            foreach (string window in new[] { "hud_clubs", "hud_spinner", "hud_goals", "hud_gifts", "hud_farm", "hud_booster", "hud_mini_event" })
            {
                Assert.Throws<ArgumentException>(() => icons[window].OnClick());
            }
            Assert.True(EngineLoop.RunUntil(() => game.m_assetController.IsBundleDownloaded("pirates1"), 300));
            foreach ((string icon, string scene) in new[] { ("hud_goal_event", "GoalEventScene"), ("hud_acorn_hunt", "CollectionEventScene"),
                ("hud_gacha", BPGachaSceneController.sceneName), ("hud_pets", PetAdventureSceneController.sceneName),
                ("hud_scratchers", ScratcherSceneController.sceneName), ("hud_stage_event", "GameIntroScene") })
            {
                icons[icon].OnClick();
                EngineLoop.RunFrame();
                Assert.Equal(scene, SceneManager.GetActiveScene().name);
            }
        });
    }

    // Job 36: what the lobby checks (LobbySceneController.CheckForBoosters/CheckForStageEvents)
    // and the HUD lists: the events active now from their schedules; a booster's or stage event's
    // popup, once shown (HudController.ShowBoosterWindow/ShowStageEventWindow), is viewed. The
    // popup itself is a URLWindowController prefab, which is not written. An active stage event
    // queues its stage's bundle for download.
    [Fact]
    public void EventInfoPopupsAreFoundAndViewedOnce()
    {
        TestGame.WithGame((server, game) =>
        {
            DateTime now = game.GetCurrentTime();
            TileBoosterEvent booster = game.tileBoosterEvents.GetActiveBoosterEvents().Single();
            Assert.Equal("coin_booster", booster.reference);
            int queued = game.m_assetController.GetTotalPackageDownloads();
            StageEvent stageEvent = game.stageEvents.GetActiveEvents(now).Single();
            Assert.Equal("pirates1_event", stageEvent.reference);
            Assert.Equal(queued + 1, game.m_assetController.GetTotalPackageDownloads());
            Assert.Equal("weekend_mini_event", game.miniEvents.GetActiveMiniEvents(now).Single().reference);

            Assert.False(game.tileBoosterEvents.HasViewedPopup(booster));
            Assert.False(game.stageEvents.HasViewedPopup(stageEvent));
            game.tileBoosterEvents.SetPopupViewed(booster.reference);
            game.stageEvents.SetPopupViewed(stageEvent.reference);
            Assert.True(game.tileBoosterEvents.HasViewedPopup(game.tileBoosterEvents.GetActiveBoosterEvents().Single()));
            Assert.True(game.stageEvents.HasViewedPopup(game.stageEvents.GetActiveEvents(now).Single()));
        });
    }

    // Job 37: the lobby shows the alerts active from their schedules and not yet viewed
    // (Alerts.GetAlertsToShow); once shown (LobbySceneController.ShowAlert) an alert is viewed and
    // is not shown again, also after the reference data updates. The window is an
    // AlertWindowController prefab, which is not written.
    [Fact]
    public void ActiveAlertIsShownUntilViewed()
    {
        TestGame.WithGame((server, game) =>
        {
            Velrilix.Framework.Casual.Alert alert = game.m_alerts.GetAlertsToShow().Single();
            Assert.Equal("welcome_alert", alert.reference);

            alert.UpdateViewed();
            game.m_alerts.OnDataUpdated();

            Assert.Empty(game.m_alerts.GetAlertsToShow());
        });
    }

    // Events, features and alerts whose schedule is over are neither listed nor shown in the HUD.
    [Fact]
    public void EventsPastTheirScheduleAreNotShown()
    {
        TestGame.WithGame(data =>
        {
            AddPastSchedule(data);
            foreach (string depot in new[] { "M25_TileBoosterEvents", "StageEvents", "MiniEvents", "FeatureEvents", "M28_Alerts" })
            {
                PutInThePast(data, depot);
            }
        }, (server, game) =>
        {
            DateTime now = game.GetCurrentTime();
            Assert.Empty(game.tileBoosterEvents.GetActiveBoosterEvents());
            Assert.Empty(game.stageEvents.GetActiveEvents(now));
            Assert.Empty(game.miniEvents.GetActiveMiniEvents(now));
            Assert.Empty(game.featureEvents.GetActiveFeatureEvents(now));
            Assert.Empty(game.m_alerts.GetAlertsToShow());
        });
    }

    // A feature without a schedule is not listed, and the other features still are.
    [Fact]
    public void FeatureWithoutAScheduleIsNotListed()
    {
        TestGame.WithGame(data => data["FeatureEvents"][0]["eventSchedule"] = "", (server, game) =>
        {
            List<FeatureEvent> active = game.featureEvents.GetActiveFeatureEvents(game.GetCurrentTime());

            Assert.DoesNotContain(active, feature => feature.featureType == FeatureType.Gacha);
            Assert.Contains(active, feature => feature.featureType == FeatureType.Pets);
        });
    }

    // A stage whose mode is not in the data is still built, with its jackpot; the enabled stages list it.
    [Fact]
    public void StageWithoutItsModeStillGetsItsJackpot()
    {
        TestGame.WithGame(data =>
        {
            JToken stage2 = data["M29_Stages"].First(stage => (string)stage["reference"] == "stage2");
            stage2["modeKey"] = "retired_mode";
            stage2["m_jackpotReferences"] = new JArray("stage1_jackpot");
        }, (server, game) =>
        {
            Stage stage = game.stages.GetStage("stage2");
            Assert.NotNull(stage);
            Assert.Equal("stage1_jackpot", stage.GetAllJackpots().Single().Reference);
            Assert.Contains(stage, game.stages.GetEnabledStages());
        });
    }

    // A HUD timer set again with a new end time, after an earlier one ended, counts down again.
    [Fact]
    public void HudTimerCountsDownAgainAfterAnEarlierEnd()
    {
        TestGame.WithGame(game =>
        {
            HudTimer timer = Part<HudTimer>(Prefab("HudIcon"), "Timer");
            timer.m_displayText = timer.gameObject.AddComponent<BPText>();
            DateTime now = game.m_time.UtcNow();

            timer.Initialize(now.AddMinutes(-1), true, "Ended");
            Assert.Equal("Ended", timer.m_displayText.TranslationKey);
            timer.Initialize(now.AddMinutes(30), true, "Ended");

            Assert.NotEqual("Ended", timer.m_displayText.TranslationKey);
        });
    }
}

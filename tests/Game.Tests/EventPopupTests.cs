using System;
using System.Collections.Generic;
using System.Linq;
using Bingo.ReferenceData;
using BingoPopGame;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events;
using Velrilix.Framework.Casual.Goals;
using Xunit;

// The lobby's timed features as the started game keeps them, each test serving reference data of
// its own: goal events (island), stage jackpots, event info popups and alerts.
[Collection("Start")]
public class EventPopupTests
{
    // A schedule whose only slot is over: documents on it are never active.
    private static void AddPastSchedule(JObject data)
    {
        ((JArray)data["Schedules"]).Add(JObject.Parse(@"{ ""reference"": ""past"", ""enabled"": true,
            ""timeSlots"": [ { ""startTimestamp"": ""2020-01-01T00:00:00Z"", ""endTimestamp"": ""2020-02-01T00:00:00Z"" } ] }"));
    }

    private static void Add(JObject data, string depot, string document)
    {
        ((JArray)data[depot]).Add(JObject.Parse(document));
    }

    // The island event of the goal event scene: an event-type goal set run by an always-on goal
    // event, and a second event whose schedule is over.
    private static void AddGoalEvents(JObject data)
    {
        AddPastSchedule(data);
        Add(data, "M25_GoalSetItems", @"{ ""reference"": ""island_goals_item"", ""enabled"": true }");
        Add(data, "M25_GoalSets", @"{ ""reference"": ""island_goals"", ""enabled"": true, ""goalSetItem"": ""island_goals_item"",
            ""startTimestamp"": ""2020-01-01T00:00:00Z"", ""endTimestamp"": ""2099-01-01T00:00:00Z"", ""scheduleType"": ""Event"",
            ""loopingIterations"": 0, ""rewardsScaleSet"": """", ""requirementsScaleSet"": """", ""trackInactiveGoals"": false,
            ""hidden"": false, ""unlockLevel"": 0, ""cycleSchedule"": { ""startDay"": ""Any"", ""startHour"": 0, ""startMinute"": 0 },
            ""goals"": [ ""play_3_rounds"" ], ""userSegmentPreconditions"": [] }");
        Add(data, "M25_GoalEvents", @"{ ""reference"": ""island_event"", ""enabled"": true, ""eventSchedule"": ""always_on"",
            ""hudIconReference"": """", ""displayName"": ""Island"", ""goalEventViewVisualPrefab"": ""Prefabs/GoalEvent/Island"",
            ""connectedGoalSets"": [ ""island_goals"" ], ""userSegmentPreconditions"": [] }");
        Add(data, "M25_GoalEvents", @"{ ""reference"": ""old_island_event"", ""enabled"": true, ""eventSchedule"": ""past"",
            ""hudIconReference"": """", ""displayName"": ""Old Island"", ""goalEventViewVisualPrefab"": ""Prefabs/GoalEvent/Island"",
            ""connectedGoalSets"": [ ""island_goals"" ], ""userSegmentPreconditions"": [] }");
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
        TestGame.WithGame(AddGoalEvents, (server, game) =>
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
            AddGoalEvents(data);
            ((JArray)data["M25_GoalEvents"]).RemoveAt(0);
        }, (server, game) =>
        {
            Assert.Empty(game.goalsController.GetActiveGoalEvents());
            Assert.Null(game.goalsController.GetGoalEvent("old_island_event"));
            Assert.False(game.goalsController.m_goalSetLookup.ContainsKey("island_goals"));
            Assert.Null(CurrentGoalEvent(game));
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

    // Each kind of event info popup twice: on the always-on schedule, and on one that is over.
    // The stage event's stage has its bundle, which an active stage event starts downloading.
    private static void AddInfoEvents(JObject data)
    {
        AddPastSchedule(data);
        data["M29_Stages"].First(s => (string)s["reference"] == "stage1")["assetBundle"] = "stage1";
        foreach (string schedule in new[] { "always_on", "past" })
        {
            Add(data, "M25_TileBoosterEvents", @"{ ""reference"": ""booster_" + schedule + @""", ""enabled"": true, ""itemRef"": ""cash"",
                ""tiles"": 2, ""alertURL"": ""http://127.0.0.1/booster.png"", ""hudIconReference"": """", ""eventSchedule"": """ + schedule + @""" }");
            Add(data, "StageEvents", @"{ ""reference"": ""stage_event_" + schedule + @""", ""enabled"": true, ""stageReference"": ""stage1"",
                ""alertURL"": ""http://127.0.0.1/stage.png"", ""eventSchedule"": """ + schedule + @""" }");
            Add(data, "MiniEvents", @"{ ""reference"": ""mini_" + schedule + @""", ""enabled"": true, ""alertURL"": ""http://127.0.0.1/mini.png"",
                ""eventSchedule"": """ + schedule + @""" }");
            Add(data, "FeatureEvents", @"{ ""reference"": ""feature_" + schedule + @""", ""enabled"": true, ""type"": ""Spinner"",
                ""eventSchedule"": """ + schedule + @""", ""featureDisplayOrder"": " + schedule.Length + " }");
        }
    }

    // Job 36: what the lobby checks (LobbySceneController.CheckForBoosters/CheckForStageEvents)
    // and the HUD lists: only the events active now from their schedules; a booster's or stage
    // event's popup, once shown (HudController.ShowBoosterWindow/ShowStageEventWindow), is viewed;
    // an active stage event queues its stage's bundle for download.
    // The popup itself is a URLWindowController prefab, which is not written. (A feature event has
    // no reference of its own: its display order tells the two apart.)
    [Fact]
    public void EventInfoPopupsFollowSchedulesAndAreViewedOnce()
    {
        TestGame.WithGame(AddInfoEvents, (server, game) =>
        {
            DateTime now = game.GetCurrentTime();
            TileBoosterEvent booster = game.tileBoosterEvents.GetActiveBoosterEvents().Single();
            Assert.Equal("booster_always_on", booster.reference);
            int queued = game.m_assetController.GetTotalPackageDownloads();
            StageEvent stageEvent = game.stageEvents.GetActiveEvents(now).Single();
            Assert.Equal("stage_event_always_on", stageEvent.reference);
            Assert.Equal(queued + 1, game.m_assetController.GetTotalPackageDownloads());
            Assert.Equal("mini_always_on", game.miniEvents.GetActiveMiniEvents(now).Single().reference);
            Assert.Equal("always_on".Length, game.featureEvents.GetActiveFeatureEvents(now).Single().GetFeatureDisplayOrder());

            Assert.False(game.tileBoosterEvents.HasViewedPopup(booster));
            Assert.False(game.stageEvents.HasViewedPopup(stageEvent));
            game.tileBoosterEvents.SetPopupViewed(booster.reference);
            game.stageEvents.SetPopupViewed(stageEvent.reference);
            Assert.True(game.tileBoosterEvents.HasViewedPopup(game.tileBoosterEvents.GetActiveBoosterEvents().Single()));
            Assert.True(game.stageEvents.HasViewedPopup(game.stageEvents.GetActiveEvents(now).Single()));
        });
    }

    // Alerts: an always-on one, one whose schedule is over, and one without a schedule.
    private static void AddAlerts(JObject data)
    {
        AddPastSchedule(data);
        Add(data, "M28_Alerts", @"{ ""reference"": ""promo_now"", ""enabled"": true, ""imageUrl"": ""http://127.0.0.1/promo.png"", ""eventSchedule"": ""always_on"" }");
        Add(data, "M28_Alerts", @"{ ""reference"": ""promo_over"", ""enabled"": true, ""imageUrl"": ""http://127.0.0.1/over.png"", ""eventSchedule"": ""past"" }");
        Add(data, "M28_Alerts", @"{ ""reference"": ""promo_unscheduled"", ""enabled"": true, ""imageUrl"": ""http://127.0.0.1/any.png"", ""eventSchedule"": """" }");
    }

    // Job 37: the lobby shows the alerts active from their schedules and not yet viewed
    // (Alerts.GetAlertsToShow); once shown (LobbySceneController.ShowAlert) an alert is viewed and
    // is not shown again, also after the reference data updates. The window is an
    // AlertWindowController prefab, which is not written.
    [Fact]
    public void ActiveAlertIsShownUntilViewed()
    {
        TestGame.WithGame(AddAlerts, (server, game) =>
        {
            List<Velrilix.Framework.Casual.Alert> alerts = game.m_alerts.GetAlertsToShow();
            Assert.Equal(new[] { "promo_now", "promo_unscheduled" }, alerts.Select(alert => alert.reference));
            Assert.Equal("http://127.0.0.1/promo.png", alerts[0].imageUrl);

            alerts[0].UpdateViewed();
            game.m_alerts.OnDataUpdated();

            Assert.Equal("promo_unscheduled", game.m_alerts.GetAlertsToShow().Single().reference);
        });
    }
}

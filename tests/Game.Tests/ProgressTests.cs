using System.Collections.Generic;
using System.Linq;
using BingoPopGame;
using UnityEngine;
using Velrilix.Framework.Casual;
using Xunit;

// The player's progress as the started game keeps it: the round summary's payout and level-up, the
// tutorial steps, scratchers, postcards and goals.
[Collection("Start")]
public class ProgressTests
{
    // Plays the round to its end as the game scene does, the player daubing every called number.
    private static BPGameSummaryData PlayRound(BingoPop game)
    {
        BPGameLogicConfig config = TestGame.RoundConfig(game, "stage1", 1);
        config.randomSeed = 5;
        UnityEngine.Random.InitState(config.randomSeed);
        // GameSceneController.StartGame: the stage's reward tiles, daub xp and bingo rewards.
        TestGame.GameScene.For(config).LoadStageConfigurationData();
        BPGameSummaryData summary = new BPGameSummaryData(config);
        GameController controller = new GameController(summary);
        controller.NewGame(config);
        controller.StartGameCountdown();
        BPGameData data = controller.GetGameData();
        Velrilix.Framework.Casual.Bingo.CardData card = data.m_bingoCards[0];
        for (int frame = 0; frame < 20000 && controller.GetState() <= BPGameLogic.GameState.InProgress && card.GetBingoCount() == 0; frame++)
        {
            controller.Update(TestGame.FrameTime);
            TestGame.DaubCalledNumbers(controller, data, card);
        }
        Assert.True(card.GetBingoCount() > 0);
        return summary;
    }

    // Job 10: GameSceneController.GoToGameSummary commits the round (FinalizeRoundData), pays it out
    // in one "game_rewards" transaction and tracks the goal events; the level-up window grants the
    // level bonus for each level the xp reached (LevelRequirements).
    [Fact]
    public void FinishedRoundPaysOutAndLevelsUp()
    {
        TestGame.WithGame(game =>
        {
            BPGameSummaryData summary = PlayRound(game);
            int levelBefore = game.Inventory.Level;
            int cashBefore = game.Inventory.Coins;

            summary.FinalizeRoundData();
            summary.PayoutGameWinnings();
            summary.TrackGameEndGoalProgress();

            Dictionary<string, int> won = new Dictionary<string, int>();
            foreach (List<BPGameSummaryData.GameRewardSummaryData> rewards in summary.GetFlattenGameRewards().Values)
            {
                foreach (BPGameSummaryData.GameRewardSummaryData reward in rewards)
                {
                    won[reward.itemName] = won.GetValueOrDefault(reward.itemName) + reward.totalValue;
                }
            }
            Assert.True(won["cash"] > 0);
            Assert.Equal(cashBefore + won["cash"], game.Inventory.Coins);
            Assert.Equal(won["xp"], game.Inventory.Xp);
            Assert.Equal(won["cash"], game.Inventory.GetItem<MetadataItem>("lifetime_winnings").GetTraitInt("cash", 0));
            Dictionary<BPScoreboardEvents.EventType, int> events = summary.GetPendingScoreboardEvents();
            Assert.Equal(1, events[BPScoreboardEvents.EventType.PlayBingoRounds]);
            Assert.Equal(1, events[BPScoreboardEvents.EventType.SingleBingos]);

            // The xp of one round (daubs at 1 xp each) lifts a new player past level 2 (50 xp) only
            // with more rounds: add the xp the level needs, as later rounds would.
            game.Inventory.Transaction("xp", game.levelRequirements.GetXPForLevel(levelBefore + 1) - game.Inventory.Xp, "game_rewards", "stage1");
            Assert.Equal(levelBefore + 1, game.Inventory.Level);
            int cashAtLevelUp = game.Inventory.Coins;
            int tokensAtLevelUp = game.Inventory.QuantityOfItem("tokens");
            GameObject window = new GameObject("LevelUpAnimation");
            LevelUpAnimation levelUp = window.AddComponent<LevelUpAnimation>();
            levelUp.levelText = window.AddComponent<BPText>();
            levelUp.Setup(levelBefore, null);
            levelUp.Show();

            // level_up_rewards: 100 cash and 2 tokens for the one level gained.
            Assert.Equal(cashAtLevelUp + 100, game.Inventory.Coins);
            Assert.Equal(tokensAtLevelUp + 2, game.Inventory.QuantityOfItem("tokens"));
        });
    }

    // A level-up to stage2's unlock level (50) finds stage2 as the stage it unlocks, as the level-up
    // unlock views ask for it (UserController.StageUnlockedAtLevel).
    [Fact]
    public void LevelUpToStage2sLevelFindsStage2()
    {
        TestGame.WithGame(game =>
        {
            game.Inventory.Transaction("xp", game.levelRequirements.GetXPForLevel(50), "game_rewards", "stage1");
            Assert.Equal("stage2", game.userController.StageUnlockedAtLevel(game.Inventory.Level).stageRef);
        });
    }

    // The xp table: the level is the highest whose xp is reached; the table runs to level 60, where
    // the linear curve (6832 xp a level) takes over, each level needing more xp than the last.
    [Fact]
    public void LevelFollowsXpTableThenLinearCurve()
    {
        TestGame.WithGame(game =>
        {
            Bingo.ReferenceData.LevelRequirements levels = game.levelRequirements;
            Assert.Equal(1, levels.GetLevelForXP(49));
            Assert.Equal(2, levels.GetLevelForXP(50));
            Assert.Equal(60, levels.GetLevelForXP(228473));
            Assert.Equal(61, levels.GetLevelForXP(221642 + 6832));
            Assert.Equal(221642 + 6832 * 2, levels.GetXPForLevel(62));
            for (int level = 2; level <= 62; level++)
            {
                Assert.True(levels.GetXPForLevel(level) > levels.GetXPForLevel(level - 1));
                Assert.Equal(level, levels.GetLevelForXP(levels.GetXPForLevel(level)));
            }
        });
    }

    // A new player starts with the shipped inventory (cherries, coins, xp, scratchers) and the farm
    // event's items as their catalogue defines them; the next start reads every critical item back
    // from the saved inventory.
    [Fact]
    public void NewPlayersInventoryIsThereAtTheNextStart()
    {
        TestGame.WithServer(server =>
        {
            List<string> log = new List<string>();
            Application.logMessageReceived += (message, stackTrace, type) => log.Add(message);
            BingoPop game = TestGame.LoadStartUp();
            Assert.Equal(new[] { 20, 1000, 0, 3 }, new[] { game.Inventory.Tokens, game.Inventory.Coins, game.Inventory.Xp, game.Inventory.QuantityOfItem("bingo_scratcher") });
            Assert.NotNull(game.Inventory.GetItem<CollectionItem>("farm_progress"));

            new GameObject("Button").AddComponent<BDGoToSplashScreen>().OnClick();
            EngineLoop.RunFrames(2);
            game = TestGame.LoadStartUp();

            Assert.Equal(new[] { 20, 1000, 0, 3 }, new[] { game.Inventory.Tokens, game.Inventory.Coins, game.Inventory.Xp, game.Inventory.QuantityOfItem("bingo_scratcher") });
            Assert.DoesNotContain(log, line => line.StartsWith("Inventory failure") || line.StartsWith("Error missing item definition"));
        });
    }

    // Job 44: the first round's tutorial step locks the lobby until it is completed; completing it
    // writes the step into the "tutorial_states" metadata item, once.
    [Fact]
    public void TutorialStepIsStoredInTutorialStates()
    {
        TestGame.WithGame(game =>
        {
            TutorialController tutorial = game.tutorialController;
            Assert.False(tutorial.IsTutorialStepComplete(TutorialController.TutorialStep.JakesShakesTutorial));
            Assert.True(tutorial.ShouldLockActionsOnLobbyScreen());

            tutorial.CompleteTutorialStep(TutorialController.TutorialStep.JakesShakesTutorial);

            Assert.Equal("true", game.Inventory.GetItem<MetadataItem>("tutorial_states").GetTraitString("0"));
            Assert.False(tutorial.ShouldLockActionsOnLobbyScreen());
            Assert.False(tutorial.IsTutorialStepComplete(TutorialController.TutorialStep.ClickedFarmPlot));
        });
    }

    // A saved state under the old step names is moved to the integer keys when the inventory updates.
    [Fact]
    public void TutorialOldStepNamesAreConverted()
    {
        TestGame.WithGame(game =>
        {
            MetadataItem states = game.Inventory.GetItem<MetadataItem>("tutorial_states");
            states.SetItemTrait("ClickedLobbySwitch", "true");

            game.tutorialController.OnDataUpdated();

            Assert.True(game.tutorialController.IsTutorialStepComplete(TutorialController.TutorialStep.HighRollerLobby));
            Assert.True(string.IsNullOrEmpty(game.Inventory.GetItem<MetadataItem>("tutorial_states").GetTraitString("ClickedLobbySwitch")));
        });
    }

    // Job 28: the round's scoreboard events, dispatched on the event bus as the summary screen does,
    // advance the daily "play rounds" goal; the progress is posted to the scoreboard service and read
    // back when the goals refresh.
    [Fact]
    public void FinishedRoundAdvancesGoal()
    {
        TestGame.WithGame(game =>
        {
            BPGameSummaryData summary = PlayRound(game);
            summary.FinalizeRoundData();
            summary.PayoutGameWinnings();
            summary.TrackGameEndGoalProgress();

            // GameSummaryViewController.DispatchGameScoreboardEvents
            game.scoreboardEventBusController.DispatchEvents(summary.GetPendingScoreboardEvents());
            summary.ClearPendingScoreboardEvents();
            Assert.True(EngineLoop.RunUntil(() => game.goalsController.GetLastGoalProgressUpdateTime() > 0, 300));

            bool refreshed = false;
            game.goalsController.RefreshGoalData((success, unclaimed) => refreshed = success);
            Assert.True(EngineLoop.RunUntil(() => refreshed, 300));
            Velrilix.Framework.Casual.Goals.Goal goal = game.goalsController.GetActiveGoals().Single(active => active.m_parentGoalSet.m_reference == "daily_goals");
            Assert.Equal(1, goal.m_progress);
            Assert.False(goal.IsComplete);
        });
    }

    // A daily goal scaled by the player's level keeps the level its save data holds when the goals
    // are built again (GoalsController.OnDataUpdated), though the player has levelled up since.
    [Fact]
    public void RebuiltGoalKeepsItsSavedScaleLevel()
    {
        TestGame.WithGame(data =>
        {
            ((Newtonsoft.Json.Linq.JArray)data["M25_ScaleSets"]).Add(Newtonsoft.Json.Linq.JObject.Parse(@"{ ""reference"": ""goal_levels"", ""enabled"": true,
                ""scaleSetEntries"": [ { ""lowerBound"": 1, ""upperBound"": 1, ""scalar"": 1.0 }, { ""lowerBound"": 2, ""upperBound"": 100, ""scalar"": 2.0 } ] }"));
            data["M25_Goals"][0]["requirementScaleSetReference"] = "goal_levels";
        }, (server, game) =>
        {
            Assert.Equal(3, game.goalsController.m_goalSetLookup["daily_goals"].CurrentGoal.m_requirement);
            TestGame.Hold(game.Inventory, "xp", 50);
            Assert.Equal(2, game.Inventory.Level);

            game.goalsController.OnDataUpdated();
            Assert.Equal(3, game.goalsController.m_goalSetLookup["daily_goals"].CurrentGoal.m_requirement);
        });
    }
}

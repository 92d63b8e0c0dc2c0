/*
 * Runs the game against a local game server and checks server-driven behaviour: queued user
 * commands, update and content headers, the device mutex, logout, resuming and refunding
 * interrupted rounds, one-time inventory migrations and batched requests. Each test sets server or
 * disk state first, then calls the game's controllers. It advances the engine with
 * EngineLoop.RunUntil until a condition holds, within a limit of 300, and asserts on inventory,
 * server data or the active scene. Every class is in the xUnit collection "Start", so these tests
 * never run in parallel with each other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using BingoPopGame;
using Xunit;

// Job 46: commands the server queues for a user, fetched by the lobby (CommandQueueController.QueryCommands).
[Collection("Start")]
public class ServerCommandQueueTests
{
    /// <summary>
    /// Lists the commands the server still holds for the user; the tests read its Count as the
    /// number not yet acknowledged.
    /// </summary>
    private static JArray ServerCommands(Server.GameServer server, BingoPop game)
    {
        return (JArray)TestGame.Get(server, "users/" + game.GetUserID() + "/commands");
    }

    // The lobby's query of the user's commands, run until the server holds the given number unacknowledged.
    private static void QueryCommandsUntil(Server.GameServer server, BingoPop game, int left)
    {
        game.commandQueueController.QueryCommands();
        // RunUntil returns false if the count is not reached within the limit, and Assert.True
        // then fails the test rather than letting it hang.
        Assert.True(EngineLoop.RunUntil(() => ServerCommands(server, game).Count == left, 300));
    }

    [Fact]
    public void InventoryCommandIsAppliedSentAndAcknowledged()
    {
        TestGame.WithGame((server, game) =>
        {
            // Taken before queueing so the expected total can be derived: with 1000 coins, the
            // command's 500 cash should give 1500.
            int coins = game.Inventory.Coins;
            server.QueueCommand(game.GetUserID(), "inventory_update", new JObject { ["updates"] = new JObject { ["cash"] = new JObject { ["quantity"] = 500 } } });

            // Reaching zero shows the command was fetched, applied and acknowledged, so the local
            // total can be checked at once.
            QueryCommandsUntil(server, game, 0);
            Assert.Equal(coins + 500, game.Inventory.Coins);
            // The server copy is polled separately because the inventory is sent after the local
            // change; the null-conditional read and the int? cast turn a missing item into null,
            // so the loop keeps waiting instead of throwing.
            Assert.True(EngineLoop.RunUntil(() => (int?)TestGame.ServerItem(server, game, "cash")?["quantity"] == coins + 500, 300));
        });
    }

    [Fact]
    public void BoundsClampTheInventoryChange()
    {
        TestGame.WithGame((server, game) =>
        {
            int coins = game.Inventory.Coins;
            // The bound caps the result, not the change: with 200 coins, adding 1000 would give
            // 1200, but upper_bound 210 leaves 210.
            server.QueueCommand(game.GetUserID(), "inventory_update", new JObject
            {
                ["updates"] = new JObject { ["cash"] = new JObject { ["quantity"] = 1000 } },
                ["bounds"] = new JObject { ["cash"] = new JObject { ["upper_bound"] = coins + 10 } },
            });

            QueryCommandsUntil(server, game, 0);
            Assert.Equal(coins + 10, game.Inventory.Coins);
        });
    }

    [Fact]
    public void UnknownCommandIsSkippedUnacknowledgedAndTheNextOneRuns()
    {
        TestGame.WithGame((server, game) =>
        {
            int tokens = game.Inventory.Tokens;
            // QueueCommand returns the command's id, which is kept to identify the command that
            // stays behind.
            int unknown = server.QueueCommand(game.GetUserID(), "no_such_command", new JObject());
            server.QueueCommand(game.GetUserID(), "inventory_update", new JObject { ["updates"] = new JObject { ["tokens"] = new JObject { ["quantity"] = 7 } } });

            // Waiting for one left rather than zero: the unknown command stays on the server while
            // the one queued after it is processed.
            QueryCommandsUntil(server, game, 1);
            // The only command left is the unknown one.
            Assert.Equal(unknown, (int)ServerCommands(server, game)[0]["id"]);
            // Tokens up by 7 shows that processing went on past the command it could not handle.
            Assert.Equal(tokens + 7, game.Inventory.Tokens);
        });
    }

    [Fact]
    public void LeaderboardCommandForABoardNoLongerKnownIsAcknowledgedWithoutPrize()
    {
        TestGame.WithGame((server, game) =>
        {
            int gifts = game.gifting.receivedGifts.Count;
            // "weekly_xp" is a board the game does not know, so there is no prize to give.
            server.QueueCommand(game.GetUserID(), "leaderboard", new JObject { ["leaderboard"] = "weekly_xp", ["rank"] = 1 });

            QueryCommandsUntil(server, game, 0);
            // The command counts as handled, yet the received gifts are unchanged.
            Assert.Equal(gifts, game.gifting.receivedGifts.Count);
        });
    }
}

// Job 45: update and maintenance headers, the device mutex, server content changes and the logout.
[Collection("Start")]
public class UpdatesAndLogoutTests
{
    /// <summary>
    /// Sends a GET "status" request through the game's web controller and waits for its callback,
    /// whatever the outcome. The tests call it after changing server state, so the answer's headers
    /// reach the game's controllers before the asserts.
    /// </summary>
    private static void Ping()
    {
        bool done = false;
        Velrilix.Library.Web.VelrilixWebController.Get().Send("status", Velrilix.Core.VelrilixRequestType.GET, null, (success, request) => done = true);
        Assert.True(EngineLoop.RunUntil(() => done, 300));
    }

    [Fact]
    public void LoginOnAnotherDeviceStopsTheNextRoundAtTheUpdateCheck()
    {
        TestGame.WithGame((server, game) =>
        {
            Assert.False(game.deviceMutexController.HasViolatedToken());

            // The same account signs in on another device: the server hands that one a new install token.
            TestGame.Post(server, "users/login_with_credential", new JObject { ["user_id"] = game.GetUserID(), ["credential_token"] = game.authenticator.credential.Token });
            bool? sent = null;
            // A one-cash change gives the inventory something to send, and the answer to that send
            // is where the game sees the replaced install token.
            game.Inventory.Transaction("cash", 1, "test", "mutex_test");
            game.Inventory.ForceSendInventory(success => sent = success);
            // Waits only for an answer; success or failure does not matter here.
            Assert.True(EngineLoop.RunUntil(() => sent != null, 300));

            Assert.True(game.deviceMutexController.HasViolatedToken());
            game.gameFlowController.StartFlow(GameFlowController.GameFlowType.Standard);
            Assert.True(game.gameFlowController.CurrentGameFlowExists());
            // The flow exists but stays at its first step, because the violated token stops it
            // there.
            Assert.Equal(0, game.gameFlowController.currentStepIndex);
        });
    }

    [Fact]
    public void ForcedUpdateHeaderOutranksASuggestedOne()
    {
        TestGame.WithGame((server, game) =>
        {
            Assert.False(game.updatesController.AreSuggestedUpdatesAvailable());

            // The second field of the header is what the test varies: "suggested" here and
            // "forced" below.
            server.UpdateAvailable = "99.0.0;suggested;http://store.example/bingo;More stages";
            Ping();
            Assert.True(game.updatesController.AreSuggestedUpdatesAvailable());

            server.UpdateAvailable = "99.1.0;forced;http://store.example/bingo;New rules";
            Ping();
            // A later suggested header arrives after the forced one.
            server.UpdateAvailable = "99.2.0;suggested;http://store.example/bingo;Later";
            Ping();

            Assert.True(game.updatesController.AreForceUpdatesAvailable());
            // The forced update is kept over the later suggested one: toVersion stays 99.1.0, not
            // 99.2.0.
            Assert.Equal("99.1.0", game.updatesController.update.toVersion);
        });
    }

    [Fact]
    public void ChangedServerContentStopsTheNextRoundAtTheUpdateCheck()
    {
        TestGame.WithGame(data => { }, (server, game) =>
        {
            Assert.False(game.userController.ForceContentUpdate);

            // Moving the reference data file's write time a minute ahead makes the server's
            // content newer than what the game loaded; the next Ping's answer sets
            // ForceContentUpdate.
            File.SetLastWriteTimeUtc(Path.Combine(server.ResourcesPath, "ReferenceData.json"), DateTime.UtcNow.AddMinutes(1));
            Ping();

            Assert.True(game.userController.ForceContentUpdate);
            game.gameFlowController.StartFlow(GameFlowController.GameFlowType.Standard);
            Assert.Equal(0, game.gameFlowController.currentStepIndex);
        });
    }

    [Fact]
    public void GoToSplashScreenReloadsStartUpAndTheSameUserLogsBackIn()
    {
        TestGame.WithGame(game =>
        {
            string userId = game.GetUserID();
            game.gameFlowController.StartFlow(GameFlowController.GameFlowType.Standard);

            // A button added to a new GameObject stands in for the splash-screen button being
            // pressed.
            new GameObject("Button").AddComponent<BDGoToSplashScreen>().OnClick();
            // Two frames let the scene change run.
            EngineLoop.RunFrames(2);

            // Unity's overloaded equality makes a destroyed object compare equal to null, so this
            // shows the game object was torn down.
            Assert.True(game == null);
            Assert.Equal("StartUp", SceneManager.GetActiveScene().name);
            Assert.Equal(1, PlayerPrefs.GetInt("GracefulQuit"));

            // Loading StartUp again and getting the same id shows the login was kept across the
            // reload.
            BingoPop again = TestGame.LoadStartUp();
            Assert.Equal(userId, again.GetUserID());
        });
    }
}

// Job 11: an interrupted round is saved to disk, offered again at the next start, and crash refunds.
[Collection("Start")]
public class ResumeGameTests
{
    // The features that have a crashed round refunded instead of resumed.
    private static void ResumeOffRefundOn(JObject data)
    {
        data["M25_Features"] = new JArray(
            new JObject { ["reference"] = "resume_game", ["enabled"] = true, ["value"] = false },
            new JObject { ["reference"] = "RefundOnCrash", ["enabled"] = true, ["value"] = true });
    }

    /// <summary>
    /// Builds a round on the first enabled stage with bet interval 1, two cards and seed 4321, so a
    /// resumed copy can be compared field by field.
    /// </summary>
    private static BPGameLogicConfig RoundOnFirstStage(BingoPop game, string userId)
    {
        Stage stage = game.stages.GetEnabledStages()[0];
        BPGameLogicConfig config = new BPGameLogicConfig(stage);
        config.m_userID = userId;
        config.SetBetInterval(1, false);
        config.SetNumberOfCards(2);
        config.randomSeed = 4321;
        return config;
    }

    [Fact]
    public void InterruptedRoundResumesAtTheGameSceneAfterARestart()
    {
        TestGame.WithGame(game =>
        {
            BPGameLogicConfig round = RoundOnFirstStage(game, game.GetUserID());
            // Saved before leaving so the round is on disk when the next start reads it.
            game.resumeGameController.SaveGameLogicConfig(round);
            new GameObject("Button").AddComponent<BDGoToSplashScreen>().OnClick();
            EngineLoop.RunFrames(2);

            // game now refers to the instance from the new start; the old one was destroyed.
            game = TestGame.LoadStartUp();
            Assert.True(game.resumeGameController.SavedDataLoadedSuccessfully());
            Assert.True(game.resumeGameController.ArePendingGameAssetsDownloaded());
            // Pressing resume on a freshly added window view starts the saved round.
            new GameObject("ResumeGameWindowView").AddComponent<ResumeGameWindowView>().OnResumeGameButtonClicked();

            BPGameLogicConfig resumed = game.m_CurrentGameConfig;
            Assert.True(resumed.isResumedGame);
            Assert.Equal(round.GetRoundID(), resumed.GetRoundID());
            Assert.Equal(round.StageData.stageRef, resumed.StageData.stageRef);
            Assert.Equal(round.m_currentBetInterval, resumed.m_currentBetInterval);
            Assert.Equal(round.m_totalCards, resumed.m_totalCards);
            Assert.Equal(4321, resumed.randomSeed);
            Assert.Equal(game.GetUserID(), resumed.m_userID);
            Assert.Equal(resumed.StageData, game.lobbyController.currentStage);
            Assert.True(game.gameFlowController.CurrentGameFlowExists());
            // The game scene loads after the flow starts, so its name is polled instead of checked
            // at once.
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == BingoPopGame.GameSceneController.sceneName, 300));
        });
    }

    [Fact]
    public void SavedRoundOfAnotherAccountIsNotOffered()
    {
        TestGame.WithGame(game =>
        {
            // The round belongs to "someone-else", not to the signed-in user.
            game.resumeGameController.SaveGameLogicConfig(RoundOnFirstStage(game, "someone-else"));

            game.resumeGameController.LoadSavedDataFromDisk(game);

            Assert.True(game.resumeGameController.SavedDataExists());
            // The file exists, but loading refuses it because its user id differs.
            Assert.False(game.resumeGameController.SavedDataLoadedSuccessfully());
        });
    }

    [Fact]
    public void CrashedRoundIsRefundedOnceWhenResumeIsOff()
    {
        TestGame.WithGame(ResumeOffRefundOn, (server, game) =>
        {
            int tokens = game.Inventory.Tokens;
            int coins = game.Inventory.Coins;
            // What the card select and power-card screens record as a round starts, left behind by a crash.
            PlayerPrefs.SetInt("did_finish_round", 0);
            // The spend recorded for the round: 5 tokens and 300 coins.
            PlayerPrefs.SetInt("last_spent_tokens", 5);
            PlayerPrefs.SetInt("last_spent_coins", 300);

            // The refund's message window needs its prefab, which is not written: opening it throws.
            Assert.ThrowsAny<Exception>(() => game.lobbyController.CheckCrashInfo());

            // The refund lands even though CheckCrashInfo threw, so the credit is applied before
            // the window opens: tokens + 5 and coins + 300.
            Assert.Equal(tokens + 5, game.Inventory.Tokens);
            Assert.Equal(coins + 300, game.Inventory.Coins);
        });
    }

    [Fact]
    public void RoundLeftByAPauseIsNotRefunded()
    {
        TestGame.WithGame(ResumeOffRefundOn, (server, game) =>
        {
            int tokens = game.Inventory.Tokens;
            // Run once before the state below is written, so only the test's own record is checked
            // afterwards.
            game.lobbyController.CheckCrashInfo();
            PlayerPrefs.SetInt("did_finish_round", 0);
            PlayerPrefs.SetInt("last_spent_tokens", 5);
            // The round is sent to the background and the app ends there.
            EngineLoop.SendApplicationPause(true);

            game.lobbyController.CheckCrashInfo();

            Assert.Equal(tokens, game.Inventory.Tokens);
            // The pause handling marked the round as finished and cleared the spend, so the next
            // check finds nothing to refund.
            Assert.Equal(1, PlayerPrefs.GetInt("did_finish_round"));
            Assert.Equal(0, PlayerPrefs.GetInt("last_spent_tokens"));
        });
    }

    [Fact]
    public void SavedRoundOnAStageNoLongerServedIsNotOffered()
    {
        // The data edit appends a copy of stage2, renamed stage2_retired, to the served stages so
        // a round can be saved on it.
        TestGame.WithGame(data => ((JArray)data["M29_Stages"]).Add(StageCopy(data, "stage2", "stage2_retired")), (server, game) =>
        {
            BPGameLogicConfig round = new BPGameLogicConfig(game.stages.GetStage("stage2_retired"));
            round.m_userID = game.GetUserID();
            round.SetBetInterval(1, false);
            round.SetNumberOfCards(2);
            game.resumeGameController.SaveGameLogicConfig(round);
            string file = Path.Combine(server.ResourcesPath, "ReferenceData.json");
            JObject data = JObject.Parse(File.ReadAllText(file));
            ((JArray)data["M29_Stages"]).Last.Remove();
            File.WriteAllText(file, data.ToString());
            new GameObject("Button").AddComponent<BDGoToSplashScreen>().OnClick();
            EngineLoop.RunFrames(2);

            game = TestGame.LoadStartUp();

            // After the restart, the stage is unknown to the game.
            Assert.Null(game.stages.GetStage("stage2_retired"));
            Assert.True(game.resumeGameController.SavedDataExists());
            // The saved file is still there, but loading refuses it because its stage can no
            // longer be found.
            Assert.False(game.resumeGameController.SavedDataLoadedSuccessfully());
        });
    }

    private static JObject StageCopy(JObject data, string from, string reference)
    {
        // DeepClone keeps the rename from altering the original stage entry; First throws if no
        // stage has the given reference.
        JObject stage = (JObject)((JArray)data["M29_Stages"]).First(s => (string)s["reference"] == from).DeepClone();
        stage["reference"] = reference;
        return stage;
    }
}

// Job 47: one-time inventory migrations, and the atomic route that carries several requests in one.
[Collection("Start")]
public class InventoryMigrationTests
{
    /// <summary>
    /// The xp total the migration trims down to, as the test asserts.
    /// </summary>
    private const int XpForLevel500 = 3227722;

    [Fact]
    public void LevelCapMigrationTrimsXpOnceAndRecordsIt()
    {
        TestGame.WithGame((server, game) =>
        {
            // The player's migration record, held on the server from an earlier session.
            TestGame.Post(server, "users/" + game.GetUserID() + "/inventory", new JObject { ["updates"] = new JObject { ["inventory_migration"] = new JObject { ["type"] = "MetadataItem", ["quantity"] = 1 } } });
            bool? queried = null;
            // Queried so the local inventory holds the server's migration record before the
            // migrations run.
            game.Inventory.QueryInventory(success => queried = success);
            Assert.True(EngineLoop.RunUntil(() => queried != null, 300));
            // Sets xp to 5000 above the cap from any starting value: with 1000 xp it adds 3231722,
            // giving 3232722.
            game.Inventory.Transaction("xp", XpForLevel500 + 5000 - game.Inventory.Xp, "test", "migration_test");

            new MigrationController(game.Inventory).RunMigrations();

            Assert.Equal(XpForLevel500, game.Inventory.Xp);
            Assert.NotNull(game.Inventory.GetItem<Velrilix.Framework.Casual.MetadataItem>("inventory_migration").CustomTrait("increase_level_cap_Nov_2016"));

            // Adding 100 and running again leaves XpForLevel500 + 100, so the recorded migration
            // does not trim a second time.
            game.Inventory.Transaction("xp", 100, "test", "migration_test");
            new MigrationController(game.Inventory).RunMigrations();
            Assert.Equal(XpForLevel500 + 100, game.Inventory.Xp);
        });
    }

    [Fact]
    public void AtomicBatchHandsEachRequestItsOwnReply()
    {
        TestGame.WithGame((server, game) =>
        {
            // Each callback appends a name, so the order of replies and the final dispatch
            // callback can be checked.
            List<string> order = new List<string>();
            string inventoryReply = null;
            string infoReply = null;
            // Queued requests are held and not sent until DispatchRequest.
            game.atomicRouteController.QueueAtomicRequest(game.userController.Endpoints.Inventory, Velrilix.Core.VelrilixRequestType.POST,
                new Dictionary<string, object> { { "updates", new Dictionary<string, object> { { "cash", new Dictionary<string, object> { { "quantity", 4242 } } } } } },
                (success, request) => { order.Add("inventory"); inventoryReply = request.Text; });
            game.atomicRouteController.QueueAtomicRequest(game.userController.Endpoints.CensusInfo, Velrilix.Core.VelrilixRequestType.POST,
                new Dictionary<string, object> { { "info", new Dictionary<string, object> { { "age", 30 } } } },
                (success, request) => { order.Add("info"); infoReply = request.Text; });

            // Sends both requests as one; each request's callback gets its own part of the reply,
            // and then the dispatch callback runs.
            game.atomicRouteController.DispatchRequest(() => order.Add("dispatched"));

            Assert.True(EngineLoop.RunUntil(() => order.Count == 3, 300));
            // The replies come in the order the requests were queued, and the dispatch callback
            // comes last.
            Assert.Equal(new[] { "inventory", "info", "dispatched" }, order);
            Assert.Equal(2, (int)JObject.Parse(inventoryReply)["inventory_version"]);
            // The census reply echoes the age that was sent, which shows the replies were not
            // swapped.
            Assert.Equal(30, (int)JObject.Parse(infoReply)["info"]["age"]);
            Assert.Equal(4242, (int)TestGame.ServerItem(server, game, "cash")["quantity"]);
        });
    }
}

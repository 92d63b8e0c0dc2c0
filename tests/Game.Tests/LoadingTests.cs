/*
 * Drives the game's startup in the engine loop against a local game server, from the StartUp scene
 * through the splash login and the loading scene to the lobby, an announcement, or a failed load.
 * StartGame runs first in every server test and waits for the splash scene. The two scene builders
 * then create the splash and loading scenes' root objects in code, with their serialized fields
 * filled so their controllers can run. Each wait goes through EngineLoop.RunUntil with a frame
 * limit, and its result is asserted, so a load that stalls fails the test instead of hanging.
 * Tests that change the server's data or announcements build a GameServer first and hand it to
 * TestGame.WithServer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Entering the game after the splash screen: the splash scene's login, the network load it starts
// (Jingot, mini events, gifting, reference data, user analytics, bundles, inventory, IAP, clubs),
// the loading screen that waits for it, and what comes after.
[Collection("Start")]
public class LoadingTests
{
    // The StartUp scene's objects, as the host example makes them, run until the splash scene is up.
    private static BingoPop StartGame()
    {
        BingoPop game = TestGame.CreateStartUpScene();
        // RunUntil returns false if the splash scene is not active within 900 frames, which fails
        // the assertion.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == SplashSceneController.sceneName, 900));
        return game;
    }

    // The splash scene's root object, with its serialized fields as the scene holds them.
    private static SplashSceneController CreateSplashScene()
    {
        GameObject root = new GameObject(SplashSceneController.sceneName);
        // The root stays inactive while the controller is added, so its Awake and OnEnable run
        // only after its fields are set, when the root is activated below.
        root.SetActive(false);
        SplashSceneController splash = root.AddComponent<SplashSceneController>();
        splash.splashSignAnimator = root.AddComponent<Animator>();
        splash.transitionableViews = new TransitionView[0];
        root.SetActive(true);
        return splash;
    }

    // The loading scene's root object: bar, owl, download image, texts, tip container (UI objects).
    private static LoadingSceneController CreateLoadingScene()
    {
        GameObject root = new GameObject(LoadingSceneController.sceneName);
        root.SetActive(false);
        LoadingSceneController loading = root.AddComponent<LoadingSceneController>();
        loading.transitionableViews = new TransitionView[0];
        loading.loadingBar = new GameObject("LoadingBar", typeof(RectTransform)).AddComponent<Image>();
        loading.LoadingText = new GameObject("LoadingText", typeof(RectTransform)).AddComponent<BPText>();
        loading.LoadingPercentage = new GameObject("LoadingPercentage", typeof(RectTransform)).AddComponent<BPText>();
        loading.OwlObject = new GameObject("Owl", typeof(RectTransform));
        loading.DownloadObject = new GameObject("Download", typeof(RectTransform));
        loading.TipContainer = new GameObject("TipContainer", typeof(RectTransform));
        root.SetActive(true);
        return loading;
    }

    [Fact]
    public void SplashLoginStartsTheNetworkLoadAndOpensTheLoadingView()
    {
        TestGame.WithServer(server =>
        {
            BingoPop game = StartGame();
            // The last session did not quit gracefully.
            PlayerPrefs.SetInt("GracefulQuit", 0);
            List<string> log = new List<string>();
            // Collects every engine log message, so the analytics events can be checked by their
            // text.
            Application.logMessageReceived += (message, stackTrace, type) => log.Add(message);
            SplashSceneController splash = CreateSplashScene();
            // One frame is enough for the splash controller to become the view stack's active
            // scene controller.
            EngineLoop.RunFrame();
            Assert.Same(splash, game.viewStackController.m_ActiveSceneController);
            Assert.Contains("Analog event crash/signal_crash", log);

            // The load starts within this call: the loader reports started and the splash state is
            // EnteringGame before any further frame runs.
            splash.StandardLogin();

            Assert.True(game.m_casualNetworkLoader.HasLoadingStarted());
            Assert.Equal(SplashScreenController.State.EnteringGame, game.splashScreenController.state);
            Assert.True(splash.splashSignAnimator.GetBool("Leave"));
            // The Leave animation then hands over to the loading scene within 60 frames.
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == LoadingSceneController.sceneName, 60));
        });
    }

    [Fact]
    public void NetworkLoadAfterLoginCompletesEveryStepWithTheServersReferenceData()
    {
        // The server is built before WithServer is called, so its resources path can be pointed at
        // the modified copy before it starts.
        Server.GameServer server = new Server.GameServer(TestGame.FreePort());
        // The server's reference data differs from the data the game ships.
        string serverResources = Path.Combine(Path.GetTempPath(), "loading-test-server-" + Guid.NewGuid());
        Directory.CreateDirectory(serverResources);
        JObject referenceData = JObject.Parse(File.ReadAllText(Path.Combine(server.ResourcesPath, "ReferenceData.json")));
        // Only CoinsPerAdView changes, from the shipped 10 to 25, so the value read later shows
        // whose reference data the game holds.
        foreach (JObject setting in (JArray)referenceData["M25_GameSettings"])
        {
            if ((string)setting["reference"] == "CoinsPerAdView")
            {
                setting["value"] = "25";
            }
        }
        File.WriteAllText(Path.Combine(serverResources, "ReferenceData.json"), referenceData.ToString());
        server.ResourcesPath = serverResources;
        TestGame.WithServer(started =>
        {
            BingoPop game = StartGame();
            // Before the load, the game still reads the value it ships with.
            Assert.Equal("10", game.gameSettings.GetString("CoinsPerAdView"));

            game.splashScreenController.GoToLobby(false);
            Assert.True(EngineLoop.RunUntil(() => game.IsGameReady(), 600));

            // Nine steps, none remaining and no failures; the setting now reads the server's 25,
            // so the reference data step took the server's copy.
            Assert.Equal(9, game.m_casualNetworkLoader.TotalSteps);
            Assert.Equal(0, game.m_casualNetworkLoader.StepsRemaining());
            Assert.Equal(0, game.m_casualNetworkLoader.LoadSequenceFailures);
            Assert.Equal("25", game.gameSettings.GetString("CoinsPerAdView"));
            Assert.NotNull(game.gifting);
        }, server);
    }

    [Fact]
    public void LoadingViewWaitsForTheLoadThenOpensTheLobbyForANewPlayer()
    {
        TestGame.WithServer(server =>
        {
            BingoPop game = StartGame();
            game.splashScreenController.GoToLobby(false);
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == LoadingSceneController.sceneName, 60));
            // The loading scene's root is built only once that scene is active, matching the point
            // where the scene's own objects would appear.
            LoadingSceneController loading = CreateLoadingScene();

            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name != LoadingSceneController.sceneName, 900));

            Assert.True(game.IsGameReady());
            Assert.Equal(LobbySceneController.sceneName, SceneManager.GetActiveScene().name);
            // The bar is full when the lobby opens, checked to two decimal places.
            Assert.Equal(1f, loading.loadingBar.fillAmount, 2);
        });
    }

    [Fact]
    public void ShowOnceAnnouncementIsAcknowledgedShownAfterLoadingAndNotAgainOnceSeen()
    {
        // The announcement is published before the server starts, so the first login already
        // receives it; an end_at one day ahead keeps it active.
        Server.GameServer server = new Server.GameServer(TestGame.FreePort());
        server.PublishAnnouncement(new JObject
        {
            ["id"] = 7, ["url"] = "http://127.0.0.1:" + server.Port + "/images/spring.png", ["min_view_time"] = 2,
            ["sort_order"] = 1, ["only_once"] = true, ["end_at"] = DateTime.UtcNow.AddDays(1).ToString("yyyy-MM-ddTHH:mm:ssZ"),
        });
        TestGame.WithServer(started =>
        {
            BingoPop game = StartGame();
            // The game acknowledges id 7 to the server during startup, before the lobby is even
            // requested.
            Assert.True(EngineLoop.RunUntil(() => server.AckedAnnouncements(game.GetUserID()).Contains(7), 300));
            Announcement announcement = Assert.Single(game.userController.announcements.ActiveAnnouncements());
            Assert.Equal(7, announcement.id);

            game.splashScreenController.GoToLobby(false);
            Assert.True(EngineLoop.RunUntil(() => game.IsGameReady(), 600));
            // A player past the first tutorial sees the announcements before the lobby.
            game.tutorialController.SetMainTutorialComplete();
            // Completing the main tutorial also marks the JakesShakesTutorial step complete.
            Assert.True(game.tutorialController.IsTutorialStepComplete(TutorialController.TutorialStep.JakesShakesTutorial));
            CreateLoadingScene();
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name != LoadingSceneController.sceneName, 900));
            Assert.Equal("AnnouncementView", SceneManager.GetActiveScene().name);

            // Seen, it is saved so, and the next start shows it no more.
            game.userController.announcements.OnHideAnnouncement(announcement);
            // A new controller reads the saved state as the next start would, and with only_once
            // set it finds nothing to show.
            Assert.Empty(new AnnouncementController().ActiveAnnouncements());
        }, server);
    }

    [Fact]
    public void FailedStepOfAnOnlineLoadKeepsTheLoadingViewAndForcesALogout()
    {
        TestGame.WithServer(server =>
        {
            BingoPop game = StartGame();
            // The server can no longer answer the reference data query.
            server.ResourcesPath = Path.Combine(Path.GetTempPath(), "loading-test-empty-" + Guid.NewGuid());
            List<string> log = new List<string>();
            Application.logMessageReceived += (message, stackTrace, type) => log.Add(message);
            game.splashScreenController.GoToLobby(false);
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == LoadingSceneController.sceneName, 60));
            CreateLoadingScene();

            // IsGameReady still turns true after a failed step; the 90 extra frames let the
            // failure handling log the forced logout.
            Assert.True(EngineLoop.RunUntil(() => game.IsGameReady(), 600));
            EngineLoop.RunFrames(90);

            Assert.True(game.m_casualNetworkLoader.LoadSequenceFailures > 0);
            Assert.True(game.bLoadingFailure);
            Assert.Contains("Analog event " + LogNames.ForcedLogout + "/LoadSequenceFailures", log);
            // After the failure the loading scene stays active instead of moving on.
            Assert.Equal(LoadingSceneController.sceneName, SceneManager.GetActiveScene().name);
        });
    }

    [Fact]
    public void RepeatingAnnouncementTheServerNoLongerSendsIsRemoved()
    {
        TestGame.WithGame(game =>
        {
            AnnouncementController announcements = game.userController.announcements;
            // The dictionary has the shape of one server announcement; only_once false makes it a
            // repeating one.
            announcements.ParseServerAnnouncements(new List<object> { new Dictionary<string, object>
            {
                ["id"] = 8, ["url"] = "http://127.0.0.1/images/summer.png", ["min_view_time"] = 2, ["sort_order"] = 1,
                ["only_once"] = false, ["end_at"] = DateTime.UtcNow.AddDays(1).ToString("yyyy-MM-ddTHH:mm:ssZ"),
            } });
            Assert.Equal(8, Assert.Single(announcements.ActiveAnnouncements()).id);

            // The operators deleted it: the next login's list no longer holds it.
            announcements.ParseServerAnnouncements(new List<object>());

            Assert.Empty(announcements.ActiveAnnouncements());
        });
    }

    [Fact]
    public void AnnouncementImageAskedForAgainWhileDownloadingReportsTheDownloadsOutcome()
    {
        TestGame.WithGame((server, game) =>
        {
            BPImageCacher images = new GameObject("AnnouncementImages").AddComponent<BPImageCacher>();
            string url = "http://127.0.0.1:" + server.Port + "/images/missing.png";
            // The first call starts the download with no callback; the second, for the same url
            // while it runs, registers the callback that is checked below.
            images.DownloadImage(url, null);
            bool? shown = null;
            images.DownloadImage(url, success => shown = success);

            // missing.png is not served, so the download fails: the waiting callback receives
            // false, and nothing is cached under the url.
            Assert.True(EngineLoop.RunUntil(() => shown.HasValue, 300));
            Assert.False(shown.Value);
            Assert.False(images.cachedImages.ContainsKey(url));
        });
    }
}

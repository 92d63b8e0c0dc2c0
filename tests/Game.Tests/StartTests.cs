/*
 * Tests the game's start-up: two tests build the StartUp scene against a test server, with and
 * without the Adjust object, and step frames until the splash scene is active, then check the user
 * and the loaded content. A third drives the content loader alone with steps that finish at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Velrilix.Framework.Casual;
using Xunit;

// The start, as the host example drives it: the StartUp scene's objects, then frames.
[Collection("Start")]
public class StartTests
{
    [Fact]
    public void StartLogsInNewUserAndLoadsReferenceData()
    {
        TestGame.WithServer(server =>
        {
            BingoPop game = TestGame.CreateStartUpScene();

            // RunUntil steps frames until the check holds, giving up after the limit of 900.
            bool reached = EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "SplashScreenView", 900);

            Assert.True(reached);
            Assert.False(game == null);
            Assert.False(string.IsNullOrEmpty(game.GetUserID()));
            Assert.True(game.m_casualContentLoader.IsGameReady());
            Assert.Equal(0, game.m_casualContentLoader.LoadSequenceFailures);
            Assert.NotEmpty(game.stages.GetEnabledStages());
        });
    }

    [Fact]
    public void LoaderRunsStepsInPriorityOrderAndCountsFailures()
    {
        CasualGameLoader loader = new CasualGameLoader();
        List<string> order = new List<string>();
        bool? result = null;
        loader.RegisterLoadingEvent(string.Empty, done => { order.Add("inventory"); done(true); }, 3000);
        // Only this step reports false, so the failure count expected below is 1.
        loader.RegisterLoadingEvent(string.Empty, done => { order.Add("reference data"); done(false); }, 2000);
        loader.RegisterLoadingEvent(string.Empty, done => { order.Add("jingot"); done(true); }, 1500);
        loader.RegisterOnLoadComplete(success => result = success);

        // One call is expected to run all three steps, since each step calls done at once.
        loader.LoadNext();

        // Steps run lowest value first: 1500, 2000, then 3000.
        Assert.Equal(new[] { "jingot", "reference data", "inventory" }, order);
        Assert.Equal(1, loader.LoadSequenceFailures);
        // A single failed step makes the completion callback report false, yet the loader still
        // reports the game as ready.
        Assert.False(result);
        Assert.True(loader.IsGameReady());
    }

    [Fact]
    public void StartWithoutAdjustObjectStillReachesSplashScreen()
    {
        TestGame.WithServer(server =>
        {
            BingoPop game = TestGame.CreateStartUpScene(withAdjust: false);

            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "SplashScreenView", 900));
            Assert.True(game.m_casualContentLoader.IsGameReady());
        });
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using Velrilix.Framework.Casual;
using Xunit;

// The start, as the host example drives it: the StartUp scene's objects, then frames.
[Collection("Start")]
public class StartTests
{
    private static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private static BingoPop CreateStartUpScene()
    {
        BPAdjust adjust = new GameObject("Adjust").AddComponent<BPAdjust>();

        GameObject gameObject = new GameObject("BingoPop");
        gameObject.SetActive(false);
        BingoPop game = gameObject.AddComponent<BingoPop>();
        game.m_adjust = adjust;
        gameObject.SetActive(true);

        GameObject rootObject = new GameObject("LoadRootViewController");
        rootObject.SetActive(false);
        rootObject.AddComponent<LoadRootViewController>().scene = "SplashScreenView";
        rootObject.SetActive(true);
        return game;
    }

    [Fact]
    public void StartLogsInNewUserAndLoadsReferenceData()
    {
        EngineLoop.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "start-test-" + Guid.NewGuid()));
        Server.GameServer server = new Server.GameServer(FreePort());
        server.Start();
        Environment.SetEnvironmentVariable("BINGO_SERVER_PORT", server.Port.ToString());
        try
        {
            BingoPop game = CreateStartUpScene();

            bool reached = EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "SplashScreenView", 900);

            Assert.True(reached);
            Assert.False(game == null);
            Assert.False(string.IsNullOrEmpty(game.GetUserID()));
            Assert.True(game.m_casualContentLoader.IsGameReady());
            Assert.Equal(0, game.m_casualContentLoader.LoadSequenceFailures);
            Assert.NotEmpty(game.stages.GetEnabledStages());
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void LoaderRunsStepsInPriorityOrderAndCountsFailures()
    {
        CasualGameLoader loader = new CasualGameLoader();
        List<string> order = new List<string>();
        bool? result = null;
        loader.RegisterLoadingEvent(string.Empty, done => { order.Add("inventory"); done(true); }, 3000);
        loader.RegisterLoadingEvent(string.Empty, done => { order.Add("reference data"); done(false); }, 2000);
        loader.RegisterLoadingEvent(string.Empty, done => { order.Add("jingot"); done(true); }, 1500);
        loader.RegisterOnLoadComplete(success => result = success);

        loader.LoadNext();

        Assert.Equal(new[] { "jingot", "reference data", "inventory" }, order);
        Assert.Equal(1, loader.LoadSequenceFailures);
        Assert.False(result);
        Assert.True(loader.IsGameReady());
    }
}

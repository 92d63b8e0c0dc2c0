using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using BingoPopGame;
using UnityEngine;
using Velrilix.Framework.Casual.Bingo;
using Xunit;
using Xunit.Abstractions;

[Collection("Start")]
public class ScratcherTests
{
    private readonly ITestOutputHelper m_out;
    public ScratcherTests(ITestOutputHelper output) { m_out = output; }

    private static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private static BingoPop StartGame(Server.GameServer server)
    {
        EngineLoop.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "scratcher-test-" + Guid.NewGuid()));
        server.Start();
        Environment.SetEnvironmentVariable("BINGO_SERVER_PORT", server.Port.ToString());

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

        Assert.True(EngineLoop.RunUntil(() => game.m_casualContentLoader.IsGameReady(), 900));
        game.UpdateRemoteData();
        Assert.True(EngineLoop.RunUntil(() => game.IsGameReady(), 900));
        return game;
    }

    private static void WithGame(Action<BingoPop> test)
    {
        Server.GameServer server = new Server.GameServer(FreePort());
        try
        {
            test(StartGame(server));
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void Probe()
    {
        WithGame(game =>
        {
            game.lobbyController.SnapToStage("stage1");
            BPGameLogicConfig config = new BPGameLogicConfig(game.lobbyController.currentStage);
            config.InitializeRewardDistributionLogic();
            config.SetBetInterval(1, false);
            config.SetNumberOfCards(1);
            config.SetAutoDaub(true);
            BPGameSummaryData summary = new BPGameSummaryData(config);
            ScratcherController controller = new ScratcherController(summary);
            controller.NewGame(config);
            // no StartGame
            ScratchersProbe(controller, m_out);
            m_out.WriteLine("---- no autodaub");
            config = new BPGameLogicConfig(game.lobbyController.currentStage);
            config.InitializeRewardDistributionLogic();
            config.SetBetInterval(1, false);
            config.SetNumberOfCards(1);
            summary = new BPGameSummaryData(config);
            controller = new ScratcherController(summary);
            controller.NewGame(config);
            controller.StartGame();
            ScratchersProbe(controller, m_out);
        });
    }

    private static void ScratchersProbe(ScratcherController controller, ITestOutputHelper output)
    {
        var f = typeof(ScratcherController).GetField("m_activeLogic", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        BPGameLogic logic = (BPGameLogic)f.GetValue(controller);
        CardData card = logic.GetCards()[0];
        output.WriteLine("cols " + card.m_cells.Count + " rows " + card.m_cells[0].Count + " autodaub " + controller.m_gameConfig.UseAutoDaub() + " state " + logic.GetGameState());
        for (int c = 0; c < card.m_cells.Count; c++)
            for (int r = 0; r < card.m_cells[c].Count; r++)
            {
                int n = card.m_cells[c][r].m_callNumber;
                output.WriteLine("scratch " + n + " good " + controller.IsGoodDaub(n));
                controller.ScratchNumber(n);
                controller.Update(1f / 30f);
                output.WriteLine(" state " + logic.GetGameState() + " called " + logic.GetGameData().m_calledNumbers.Count + " cellstate " + card.m_cells[c][r].m_cellState + " bingos " + card.GetBingoCount());
            }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using BingoPopGame;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The started game of the tests: the server stand-in in-process on a free port, and the StartUp
// scene's objects as the host example makes them, run by the engine loop.
internal static class TestGame
{
    // The engine loop's fixed frame time, by which the tests step a round's controller.
    public const float FrameTime = 1f / 30f;

    public static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // Engine reset, a fresh persistent data folder, then the server (a new one on a free port unless
    // given) started and named to the client; it is stopped after the test.
    public static void WithServer(Action<Server.GameServer> test, Server.GameServer server = null)
    {
        server = server ?? new Server.GameServer(FreePort());
        try
        {
            EngineLoop.Reset();
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid()));
            server.Start();
            Environment.SetEnvironmentVariable("BINGO_SERVER_PORT", server.Port.ToString());
            test(server);
        }
        finally
        {
            server.Stop();
        }
    }

    // The game started (LoadStartUp) against a server of its own.
    public static void WithGame(Action<Server.GameServer, BingoPop> test, Server.GameServer server = null)
    {
        WithServer(started => test(started, LoadStartUp()), server);
    }

    public static void WithGame(Action<BingoPop> test)
    {
        WithGame((server, game) => test(game));
    }

    // As WithGame, the server serving the shipped reference data changed by edit, from a folder of
    // its own that is deleted after.
    public static void WithGame(Action<JObject> edit, Action<Server.GameServer, BingoPop> test)
    {
        string resources = Path.Combine(Path.GetTempPath(), "game-test-resources-" + Guid.NewGuid());
        Directory.CreateDirectory(resources);
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources")))
        {
            File.Copy(file, Path.Combine(resources, Path.GetFileName(file)));
        }
        string referenceDataFile = Path.Combine(resources, "ReferenceData.json");
        JObject referenceData = JObject.Parse(File.ReadAllText(referenceDataFile));
        edit(referenceData);
        File.WriteAllText(referenceDataFile, referenceData.ToString());
        Server.GameServer server = new Server.GameServer(FreePort());
        server.ResourcesPath = resources;
        try
        {
            WithGame(test, server);
        }
        finally
        {
            Directory.Delete(resources, true);
        }
    }

    // The StartUp scene's objects, as the host example makes them (without its Adjust object if asked).
    public static BingoPop CreateStartUpScene(bool withAdjust = true)
    {
        BPAdjust adjust = withAdjust ? new GameObject("Adjust").AddComponent<BPAdjust>() : null;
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

    // The StartUp scene run until the content is ready (login, shipped reference data).
    public static BingoPop LoadContent()
    {
        BingoPop game = CreateStartUpScene();
        Assert.True(EngineLoop.RunUntil(() => game.m_casualContentLoader.IsGameReady(), 900));
        return game;
    }

    // The network load the splash screen starts: reference data, inventory, IAP data, ...
    public static void LoadNetworkData(BingoPop game)
    {
        game.UpdateRemoteData();
        Assert.True(EngineLoop.RunUntil(() => game.IsGameReady(), 900));
    }

    // The StartUp scene run until the network data is in.
    public static BingoPop LoadStartUp()
    {
        BingoPop game = LoadContent();
        LoadNetworkData(game);
        return game;
    }

    // Sets the player's holding of an item to the given quantity.
    public static void Hold(BPInventoryController inventory, string item, int quantity)
    {
        inventory.Transaction(item, quantity - inventory.QuantityOfItem(item), "test", "store_test");
    }

    public static JToken Get(Server.GameServer server, string path)
    {
        using (HttpClient client = new HttpClient())
        {
            return JToken.Parse(client.GetStringAsync("http://127.0.0.1:" + server.Port + "/" + path).Result);
        }
    }

    // The server's record of the user's item.
    public static JToken ServerItem(Server.GameServer server, BingoPop game, string reference)
    {
        foreach (JToken item in Get(server, "users/" + game.GetUserID() + "/inventory")["items"])
        {
            if ((string)item["ref"] == reference)
            {
                return item;
            }
        }
        return null;
    }

    // What another player's game (or an earlier session) sends to the server.
    public static JObject Post(Server.GameServer server, string path, JObject body)
    {
        using (HttpClient client = new HttpClient())
        {
            HttpResponseMessage response = client.PostAsync("http://127.0.0.1:" + server.Port + "/" + path, new StringContent(body.ToString(), Encoding.UTF8, "application/json")).Result;
            return JObject.Parse(response.Content.ReadAsStringAsync().Result);
        }
    }

    // The game scene's controller, inactive as in a scene not yet started; the config is the one
    // GameSceneController.StartGame takes from BingoPop.m_CurrentGameConfig.
    public class GameScene : BingoPopGame.GameSceneController
    {
        public static GameScene For(BPGameLogicConfig config)
        {
            GameObject gameObject = new GameObject("BingoGameScene");
            gameObject.SetActive(false);
            GameScene scene = gameObject.AddComponent<GameScene>();
            scene.m_gameConfig = config;
            // CasualSceneManager.RegisterSceneController hands the scene its game.
            scene.m_ActiveGame = BingoPop.Get();
            return scene;
        }
    }

    // BaseCardSelectView.StartGame and FinalizeGameConfiguration for a config built in the test.
    public static BPGameLogicConfig RoundConfig(BingoPop game, string stageRef, int cards)
    {
        BPGameLogicConfig config = new BPGameLogicConfig(game.stages.GetStage(stageRef));
        config.SetNumberOfCards(cards);
        config.SetBetInterval(0, false);
        config.InitializeRewardDistributionLogic();
        config.SetJackpots(new List<int>());
        return config;
    }

    // GameSceneController.SetupNewGame: the controller is created and its countdown run out.
    public static BingoPopGame.GameController StartRound(BPGameLogicConfig config, int seed)
    {
        config.randomSeed = seed;
        UnityEngine.Random.InitState(config.randomSeed);
        BingoPopGame.GameController controller = new BingoPopGame.GameController(new BPGameSummaryData(config));
        controller.NewGame(config);
        controller.StartGameCountdown();
        for (int frame = 0; frame < 300 && controller.GetState() == BPGameLogic.GameState.Starting; frame++)
        {
            controller.Update(FrameTime);
        }
        Assert.Equal(BPGameLogic.GameState.InProgress, controller.GetState());
        return controller;
    }

    // The player daubs every called number on the card, as a tap on its cell does.
    public static void DaubCalledNumbers(BingoPopGame.GameController controller, BPGameData data, Velrilix.Framework.Casual.Bingo.CardData card)
    {
        for (int row = 0; row < card.GetRowCount(); row++)
        {
            for (int column = 0; column < card.GetColumnCount(); column++)
            {
                if (!card.IsCellDaubed(row, column) && data.m_calledNumbers.Contains(card.GetCellNumber(row, column)))
                {
                    controller.OnCellTouched(column, row, 0);
                }
            }
        }
    }

    public static int DaubedCount(Velrilix.Framework.Casual.Bingo.CardData card)
    {
        return Enumerable.Range(0, card.GetRowCount()).Sum(row => Enumerable.Range(0, card.GetColumnCount()).Count(column => card.IsCellDaubed(row, column)));
    }
}

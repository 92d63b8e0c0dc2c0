using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Velrilix.Library.IAP;
using Xunit;

// The services as the started game holds them: the inventory BingoPop.CreateInventory makes, kept in
// step with the server stand-in, and purchases through the payment provider over the billing stand-in.
[Collection("Start")]
public class ServicesTests
{
    private static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // The start-up scene's objects, as the host example makes them, run until the game is ready.
    private static BingoPop StartGame(Server.GameServer server, bool loadNetworkData = true)
    {
        EngineLoop.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "services-test-" + Guid.NewGuid()));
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
        if (loadNetworkData)
        {
            LoadNetworkData(game);
        }
        return game;
    }

    // The network load the splash screen starts: reference data, inventory, IAP data, ...
    private static void LoadNetworkData(BingoPop game)
    {
        game.UpdateRemoteData();
        Assert.True(EngineLoop.RunUntil(() => game.IsGameReady(), 900));
    }

    private static JObject ServerInventory(Server.GameServer server, BingoPop game)
    {
        using (HttpClient client = new HttpClient())
        {
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + game.m_authenticator.GetAccessToken());
            return JObject.Parse(client.GetStringAsync("http://127.0.0.1:" + server.Port + "/users/" + game.GetUserID() + "/inventory").Result);
        }
    }

    [Fact]
    public void TransactionIsSavedAndSentToServer()
    {
        Server.GameServer server = new Server.GameServer(FreePort());
        try
        {
            BingoPop game = StartGame(server);
            BPInventoryController inventory = game.Inventory;
            int coins = inventory.Coins;

            Assert.True(inventory.Transaction("cash", 250, "test", "services_test"));
            bool? sent = null;
            inventory.ForceSendInventory(success => sent = success);
            EngineLoop.RunUntil(() => sent != null, 300);

            Assert.Equal(coins + 250, inventory.Coins);
            Assert.True(sent);
            JObject saved = JObject.Parse(File.ReadAllText(Velrilix.Library.Inventory.InventoryController.GetFileName(game.GetUserID())));
            Assert.Contains(saved["items"], item => (string)item["ref"] == "cash" && (int)item["quantity"] == coins + 250);
            JObject onServer = ServerInventory(server, game);
            Assert.Contains(onServer["items"], item => (string)item["ref"] == "cash" && (int)item["quantity"] == coins + 250);

            bool? queried = null;
            inventory.QueryInventory(success => queried = success);
            EngineLoop.RunUntil(() => queried != null, 300);
            Assert.True(queried);
            Assert.Equal((int)onServer["version"], inventory.InventoryVersion);
            Assert.Equal(coins + 250, inventory.Coins);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void InventoryOutOfDateIsNotSentUntilQueried()
    {
        Server.GameServer server = new Server.GameServer(FreePort());
        try
        {
            // Logged in: the server holds version 2 of the inventory, the game still its own first one.
            BingoPop game = StartGame(server, false);
            BPInventoryController inventory = game.Inventory;

            Assert.True(inventory.IsInventoryOutOfDate());
            Assert.False(inventory.IsReadyForUse());
            inventory.Transaction("cash", 10, "test", "services_test");
            bool? sent = null;
            inventory.ForceSendInventory(success => sent = success);
            Assert.False(sent);

            LoadNetworkData(game);

            Assert.False(inventory.IsInventoryOutOfDate());
            Assert.Equal((int)ServerInventory(server, game)["version"], inventory.InventoryVersion);
            Assert.True(inventory.Transaction("cash", 10, "test", "services_test"));
            sent = null;
            inventory.ForceSendInventory(success => sent = success);
            EngineLoop.RunUntil(() => sent != null, 300);
            Assert.True(sent);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void UnpaidPurchaseGrantsNothing()
    {
        // The shipped reference data sells nothing for real money: the server here serves it with
        // one store item that names a store product.
        string resources = Path.Combine(Path.GetTempPath(), "services-test-resources-" + Guid.NewGuid());
        Directory.CreateDirectory(resources);
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources")))
        {
            File.Copy(file, Path.Combine(resources, Path.GetFileName(file)));
        }
        string referenceDataFile = Path.Combine(resources, "ReferenceData.json");
        JObject referenceData = JObject.Parse(File.ReadAllText(referenceDataFile));
        referenceData["M29_StoreItems"] = new JArray(new JObject { ["reference"] = "coins_small", ["enabled"] = true, ["productType"] = 2, ["inventoryName"] = "cash", ["quantity"] = 1000, ["cost"] = 0.99, ["currency"] = "USD", ["vendorProductId"] = "com.test.coins_small" });
        File.WriteAllText(referenceDataFile, referenceData.ToString());
        Server.GameServer server = new Server.GameServer(FreePort());
        server.ResourcesPath = resources;
        try
        {
            BingoPop game = StartGame(server);
            BPInventoryController inventory = game.Inventory;
            bool? queried = null;
            game.m_paymentProvider.QueryServer(success => queried = success);
            EngineLoop.RunUntil(() => queried != null, 300);
            Assert.True(queried);
            string vendorID = "com.test.coins_small";
            Assert.NotNull(game.m_paymentProvider.GetProduct(vendorID));
            int coins = inventory.Coins;

            VelrilixPurchaseResult? result = null;
            game.m_paymentProvider.Purchase(vendorID, new VelrilixPurchasePayload(new Dictionary<string, int> { { "cash", 1000 } }, "services_test", 0), (purchaseResult, product) => result = purchaseResult);
            EngineLoop.RunUntil(() => result != null, 300);

            Assert.Equal(VelrilixPurchaseResult.Failed, result);
            EngineLoop.RunFrames(30);
            Assert.Equal(coins, inventory.Coins);
            Assert.Empty(game.m_paymentProvider.GetUnclaimedPurchases());
        }
        finally
        {
            server.Stop();
            Directory.Delete(resources, true);
        }
    }
}

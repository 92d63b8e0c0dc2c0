/*
 * Checks how the game's inventory stays in step with its local save file and the server's copy.
 * The server's copy is read straight over HTTP, bypassing the game's request code. The tests check
 * that a transaction is saved, sent and versioned, that an out-of-date inventory is not sent until
 * it is queried, and that a change saved but not sent survives a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The services as the started game holds them: the inventory BingoPop.CreateInventory makes, kept in
// step with the server stand-in, and purchases through the payment provider over the billing stand-in.
[Collection("Start")]
public class ServicesTests
{
    /// <summary>
    /// Reads the server's inventory with the game's own access token; .Result blocks until the
    /// reply arrives.
    /// </summary>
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
        TestGame.WithGame((server, game) =>
        {
            BPInventoryController inventory = game.Inventory;
            int coins = inventory.Coins;

            Assert.True(inventory.Transaction("cash", 250, "test", "services_test"));
            bool? sent = null;
            inventory.ForceSendInventory(success => sent = success);
            EngineLoop.RunUntil(() => sent != null, 300);

            Assert.Equal(coins + 250, inventory.Coins);
            Assert.True(sent);
            // The local save file the inventory controller writes for this user.
            JObject saved = JObject.Parse(File.ReadAllText(Velrilix.Library.Inventory.InventoryController.GetFileName(game.GetUserID())));
            Assert.Contains(saved["items"], item => (string)item["ref"] == "cash" && (int)item["quantity"] == coins + 250);
            JObject onServer = ServerInventory(server, game);
            Assert.Contains(onServer["items"], item => (string)item["ref"] == "cash" && (int)item["quantity"] == coins + 250);

            bool? queried = null;
            inventory.QueryInventory(success => queried = success);
            EngineLoop.RunUntil(() => queried != null, 300);
            Assert.True(queried);
            // After the query, the local version matches the server's.
            Assert.Equal((int)onServer["version"], inventory.InventoryVersion);
            Assert.Equal(coins + 250, inventory.Coins);
        });
    }

    [Fact]
    public void InventoryOutOfDateIsNotSentUntilQueried()
    {
        TestGame.WithServer(server =>
        {
            // Logged in: the server holds version 2 of the inventory, the game still its own first one.
            BingoPop game = TestGame.LoadContent();
            BPInventoryController inventory = game.Inventory;

            Assert.True(inventory.IsInventoryOutOfDate());
            Assert.False(inventory.IsReadyForUse());
            inventory.Transaction("cash", 10, "test", "services_test");
            bool? sent = null;
            inventory.ForceSendInventory(success => sent = success);
            // The callback has already run with false by the time the send returns; an out-of-date
            // inventory is refused at once.
            Assert.False(sent);

            // Loading network data brings in the server's version and clears the out-of-date
            // state.
            TestGame.LoadNetworkData(game);

            Assert.False(inventory.IsInventoryOutOfDate());
            Assert.Equal((int)ServerInventory(server, game)["version"], inventory.InventoryVersion);
            Assert.True(inventory.Transaction("cash", 10, "test", "services_test"));
            sent = null;
            inventory.ForceSendInventory(success => sent = success);
            EngineLoop.RunUntil(() => sent != null, 300);
            Assert.True(sent);
        });
    }

    // A change saved but not yet sent is kept through the next start's network load, then sent.
    [Fact]
    public void UnsentChangeSurvivesTheNetworkLoadAfterARestartAndIsSent()
    {
        TestGame.WithGame((server, game) =>
        {
            game.Inventory.Transaction("cash", 250, "test", "services_test");
            bool? sent = null;
            game.Inventory.ForceSendInventory(success => sent = success);
            Assert.True(EngineLoop.RunUntil(() => sent != null, 300));
            // The expected total is derived before the second change: with 1250 coins it is 1260.
            int coins = game.Inventory.Coins + 10;
            game.Inventory.Transaction("cash", 10, "test", "services_test");
            // Save writes the 10-coin change to disk without sending it.
            Assert.True(game.Inventory.Save());

            // Resetting the engine loop before loading StartUp again imitates a restart.
            EngineLoop.Reset();
            game = TestGame.LoadStartUp();

            Assert.Equal(coins, game.Inventory.Coins);
            Assert.True(EngineLoop.RunUntil(() => ServerInventory(server, game)["items"].Any(item => (string)item["ref"] == "cash" && (int)item["quantity"] == coins), 300));
        });
    }
}

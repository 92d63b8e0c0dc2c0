/*
 * Checks each bonus of a started game by reading an inventory balance, acting on the bonus
 * controller and asserting the change in tokens, coins or items. Every test runs inside
 * TestGame.WithGame, which hands it a started game. Time-based cases shift a stored last-claim
 * time back instead of waiting. Interval works out to 3600 seconds, so 24 of them make a day.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.GachaBox;
using Xunit;

// The bonuses of the started game: the daily cherry bonus and the club bonus, the daily
// game-played bonus, gacha boxes, the daily spinner and the cherry converter.
[Collection("Start")]
public class BonusTests
{
    // Seconds the server's 24 units a day are apart.
    private const double Interval = 86400 / 24;

    [Fact]
    public void DailyBonusClaimCreditsCherriesAndKeepsPartInterval()
    {
        TestGame.WithGame(game =>
        {
            DailyBonusData bonus = game.userController.dailyBonusData;
            MetadataItem claim = game.Inventory.GetItem<MetadataItem>("daily_bonus");
            double now = game.m_time.UnixSecondsSinceEpoch();
            // Backdating the claim by 2.5 intervals (9000 s) leaves two whole cherries earned plus
            // half an interval of progress.
            claim.SetLastClaimedAt(Math.Floor(now - 2.5 * Interval));
            int tokens = game.Inventory.Tokens;

            // 9000 / 3600 rounds down to 2 cherries, and claiming credits exactly those 2 tokens.
            Assert.Equal(2, bonus.GetNumberOfCherriesAvailable());
            Assert.True(bonus.ClaimDailyBonus());

            Assert.Equal(tokens + 2, game.Inventory.Tokens);
            Assert.Equal(0, bonus.GetNumberOfCherriesAvailable());
            // The half interval already waited counts toward the next cherry.
            Assert.InRange(bonus.GetTimeLeftUntilNextBonus(), Interval / 2 - 2, Interval / 2 + 2);
        });
    }

    [Fact]
    public void DailyBonusAtMaximumDropsTheExtraTime()
    {
        TestGame.WithGame(game =>
        {
            DailyBonusData bonus = game.userController.dailyBonusData;
            // Three days back would earn 72 cherries, but the claim is capped at the maximum of
            // 24. The surplus wait is discarded, so the next cherry needs close to a full 3600 s.
            game.Inventory.GetItem<MetadataItem>("daily_bonus").SetLastClaimedAt(game.m_time.UnixSecondsSinceEpoch() - 3 * 86400);
            int tokens = game.Inventory.Tokens;

            Assert.True(bonus.ClaimDailyBonus());

            Assert.Equal(tokens + 24, game.Inventory.Tokens);
            // The upper bound is Interval itself, because the leftover time cannot exceed one full
            // wait once the excess is dropped.
            Assert.InRange(bonus.GetTimeLeftUntilNextBonus(), Interval - 2, Interval);
        });
    }

    [Fact]
    public void DailyBonusItemRaisesTheMaximum()
    {
        TestGame.WithGame(game =>
        {
            DailyBonusData bonus = game.userController.dailyBonusData;
            Assert.Equal(24, bonus.MaximumBonus());

            // One unit of the "dailybonus" item lifts the cap from 24 to 30, as the next assert
            // checks.
            game.Inventory.Transaction("dailybonus", 1, "test", "bonus_test");

            Assert.Equal(30, bonus.MaximumBonus());
        });
    }

    [Fact]
    public void ClubBonusIsClaimedOnceUntilTheReset()
    {
        TestGame.WithGame(game =>
        {
            BPClubsDailyBonusController clubBonus = game.clubsDailyBonusController;
            int tokens = game.Inventory.Tokens;

            Assert.True(clubBonus.CanCollectBonus());
            Assert.True(clubBonus.ClaimClubBonus());
            Assert.Equal(tokens + 1, game.Inventory.Tokens);

            // A second claim before the reset returns false and credits nothing. The wait it
            // reports is at most one day.
            Assert.False(clubBonus.ClaimClubBonus());
            Assert.Equal(tokens + 1, game.Inventory.Tokens);
            Assert.InRange(clubBonus.SecondsUntilNextCollect(), 1, 86400);
        });
    }

    [Fact]
    public void DailyGamePlayedBonusIsCollectedOncePerDay()
    {
        TestGame.WithGame(game =>
        {
            DailyGamePlayedController played = game.dailyGamePlayedController;
            // The popup stays hidden until a game has been recorded as played.
            Assert.False(played.DailyGamePlayedPopupAvailable(game));

            played.SetGamePlayed(game);
            Assert.True(played.DailyGamePlayedPopupAvailable(game));
            int tokens = game.Inventory.Tokens;

            Assert.True(played.CollectBonus(game));

            // The played bonus pays the same token count as the daily bonus maximum, 24 on the
            // default inventory.
            Assert.Equal(tokens + game.userController.dailyBonusData.MaximumBonus(), game.Inventory.Tokens);
            Assert.False(played.DailyGamePlayedPopupAvailable(game));
            // Recording another game the same day does not reopen the popup after collection.
            played.SetGamePlayed(game);
            Assert.False(played.DailyGamePlayedPopupAvailable(game));
        });
    }

    [Fact]
    public void GachaSceneGrantsTicketsOnceAndPullsSpendThem()
    {
        TestGame.WithGame(game =>
        {
            // Removing this key marks the common box as never pulled, so the next pull is the
            // fixed first one.
            PlayerPrefs.DeleteKey("pulled_box_common");
            BPGachaSceneController scene = new GameObject("GachaScene").AddComponent<BPGachaSceneController>();
            scene.Initialize();
            // The second Initialize checks that the 90 starting tickets are granted only once, not
            // 180.
            scene.Initialize();
            Assert.Equal(90, game.Inventory.QuantityOfItem("gacha_tickets"));

            BPGachaBoxes gacha = game.m_gachaCntrl;
            GachaBox box = Assert.Single(gacha.GetActiveGachas());
            int cash = game.Inventory.Coins;

            // The first pull of the common box is the fixed one.
            List<GachaRollResult> first = gacha.PurchaseGachaBox(box);
            // The fixed pull spends 30 tickets (90 to 60) and yields three results: rabbit_6, 300
            // coins and one gacha_rigged_pulls marker.
            Assert.Equal(3, first.Count);
            Assert.Equal(60, game.Inventory.QuantityOfItem("gacha_tickets"));
            Assert.Equal(1, game.Inventory.QuantityOfItem("rabbit_6"));
            Assert.Equal(cash + 300, game.Inventory.Coins);
            Assert.Equal(1, game.Inventory.QuantityOfItem("gacha_rigged_pulls"));
            // The prize pet is one of the pets the pet scene lists (M29_PetItems).
            Assert.Equal("rabbit_6", Assert.Single(game.petDataController.GetAllInventoryPets()).Ref);

            // Then the box's prize tier: one of its pets.
            GachaRollResult roll = Assert.Single(gacha.PurchaseGachaBox(box));
            // The second pull also costs 30 tickets and draws from the prize tier. The new pet
            // makes two owned pets.
            Assert.Equal(30, game.Inventory.QuantityOfItem("gacha_tickets"));
            Assert.False(roll.isDuplicate);
            Assert.Equal(1, game.Inventory.QuantityOfItem(roll.rewards[0].ItemName));
            Assert.Equal(2, game.petDataController.GetNumberOfOwnedPets());
        });
    }

    [Fact]
    public void GachaDuplicateGivesTheAlternateReward()
    {
        TestGame.WithGame(game =>
        {
            // Setting the key to 1 skips the fixed first pull, so this pull comes from the prize
            // tier.
            PlayerPrefs.SetInt("pulled_box_common", 1);
            // The player already owns owl_7 and baby_owl_6 and holds just enough tickets for one
            // pull.
            game.Inventory.Transaction(new Dictionary<string, int> { { "gacha_tickets", 30 }, { "owl_7", 1 }, { "baby_owl_6", 1 } }, "test", "bonus_test");
            GachaBox box = game.m_gachaCntrl.Get("box_common");
            int cash = game.Inventory.Coins;

            GachaRollResult roll = Assert.Single(game.m_gachaCntrl.PurchaseGachaBox(box));

            Assert.True(roll.isDuplicate);
            // A duplicate pays 250 coins, and neither pet's count rises above 1.
            Assert.Equal(cash + 250, game.Inventory.Coins);
            Assert.Equal(1, game.Inventory.QuantityOfItem("owl_7"));
            Assert.Equal(1, game.Inventory.QuantityOfItem("baby_owl_6"));
            // With all 30 tickets spent, a further pull returns an empty list.
            Assert.Empty(game.m_gachaCntrl.PurchaseGachaBox(box));
            Assert.Equal(0, game.Inventory.QuantityOfItem("gacha_tickets"));
        });
    }
    [Fact]
    public void SpinnerKeepsItsSpinCountUntilTheDailyReset()
    {
        TestGame.WithGame(game =>
        {
            new GameObject("Canvas").AddComponent<Canvas>();
            SpinnerViewController view = new GameObject("Spinner").AddComponent<SpinnerViewController>();
            SpinnerController spinner = new SpinnerController();
            // The view and the "gacha_spinner" reference are shared by both controllers below.
            spinner.Setup("gacha_spinner", view, Vector3.zero);

            // The first opening starts the count and sets the next reset at 11:00 UTC.
            Assert.Equal(0, spinner.PurchasedSpinCount);
            Assert.Equal(2, spinner.GetRewardList().Count);
            TimeSpan toReset = spinner.GetTimeToCostReset();
            Assert.InRange(toReset.TotalHours, 0, 24);
            Assert.Equal(SpinnerController.ResetHour, spinner.CostResetTime.Hour);
            // Setting the count on the first controller should be visible to a fresh controller
            // set up later the same day.
            spinner.PurchasedSpinCount = 2;

            // Opened again before the reset: the spins bought so far still raise the price.
            SpinnerController reopened = new SpinnerController();
            reopened.Setup("gacha_spinner", view, Vector3.zero);
            Assert.Equal(2, reopened.PurchasedSpinCount);
            // With 2 spins already bought, the next spin costs 20.
            Assert.Equal(20, reopened.Data.GetSpinCost(reopened.PurchasedSpinCount));
        });
    }

    // A player whose saved inventory lacks the daily metadata items claims each bonus once; the
    // next claim time is stored.
    [Fact]
    public void DailyBonusesWithoutTheirMetadataItemsAreClaimedOnce()
    {
        TestGame.WithGame(game =>
        {
            string file = Velrilix.Library.Inventory.InventoryController.GetFileName(game.GetUserID());
            JObject saved = JObject.Parse(File.ReadAllText(file));
            // Deletes the daily_game_played and clubs_daily_bonus entries from the saved inventory
            // JSON and writes the file back.
            saved["items"].Where(item => (string)item["ref"] == "daily_game_played" || (string)item["ref"] == "clubs_daily_bonus").ToList().ForEach(item => item.Remove());
            File.WriteAllText(file, saved.ToString());
            // The engine loop is reset and the game is loaded again, so the next start reads the
            // edited save. This replaces the game handed to the test.
            EngineLoop.Reset();
            game = TestGame.LoadStartUp();
            Assert.Null(game.Inventory.GetItem("daily_game_played"));

            // Without the metadata items, the first claims still succeed. The repeated
            // SetGamePlayed and the club check confirm the next claim time was stored.
            game.dailyGamePlayedController.SetGamePlayed(game);
            Assert.True(game.dailyGamePlayedController.CollectBonus(game));
            game.dailyGamePlayedController.SetGamePlayed(game);
            Assert.False(game.dailyGamePlayedController.DailyGamePlayedPopupAvailable(game));
            Assert.True(game.clubsDailyBonusController.ClaimClubBonus());
            Assert.False(game.clubsDailyBonusController.CanCollectBonus());
        });
    }
}

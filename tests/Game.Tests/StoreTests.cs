using System;
using System.Collections.Generic;
using Bingo.ReferenceData;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.Sales;
using Velrilix.Library.IAP;
using Xunit;

// Buying in the stores as the started game does it: currency packs (Stores), daubers, cherry crates,
// limited-time offers (DynamicSaleItems) and video ads, with the store data shipped in src/Resources/ReferenceData.json.
[Collection("Start")]
public class StoreTests
{
    private static void RunToEnd(System.Collections.IEnumerator routine)
    {
        while (routine.MoveNext())
        {
        }
    }

    // Job 15: the lobby's stores open: their windows are prefabs, not written, so opening one stops
    // at its prefab, not at the maintenance window. The coin and cherry tabs sell their packs through
    // the payment provider, as StoreItemView.TryPurchase buys them: priced, and never paid.
    [Fact]
    public void StoresOpenAndSellTheirPacksForRealMoney()
    {
        TestGame.WithGame(game =>
        {
            game.tutorialController.SetMainTutorialComplete();
            Assert.Contains("Bingo.Store.StoreView.ShowStore", Assert.Throws<ArgumentException>(() => game.lobbyController.ShowCashStore()).StackTrace);
            Assert.Contains("Bingo.Store.StoreView.ShowStore", Assert.Throws<ArgumentException>(() => game.lobbyController.ShowCherryStore()).StackTrace);
            Assert.Contains("Bingo.Store.DauberStoreView.ShowStore", Assert.Throws<ArgumentException>(() => game.lobbyController.ShowGeneralStore()).StackTrace);

            BPInventoryController inventory = game.Inventory;
            int coins = inventory.Coins;
            int tokens = inventory.Tokens;
            foreach (RDStore.StoreType type in new[] { RDStore.StoreType.Coins, RDStore.StoreType.Cherries })
            {
                StoreItem pack = game.storeItems.GetStoreItemsFromStore(game.stores.GetAvailableStoreByType(type))[0];
                Assert.NotEmpty(game.m_paymentProvider.GetFormattedPrice(pack.vendorProductId));
                VelrilixPurchaseResult? result = null;
                game.m_paymentProvider.BingoLegacyPurchase(pack.vendorProductId, pack.rewardGroupName, (purchaseResult, product) => result = purchaseResult);
                Assert.True(EngineLoop.RunUntil(() => result != null, 300));
                Assert.Equal(VelrilixPurchaseResult.Failed, result);
            }
            EngineLoop.RunFrames(30);
            Assert.Equal(coins, inventory.Coins);
            Assert.Equal(tokens, inventory.Tokens);
        });
    }

    // Packs pay more from level 3 (the purchase scale of the player's level: coins x1.5): the
    // purchase's payload (BingoPop.ConvertRewardToPurchase) carries the scaled amount.
    [Fact]
    public void StorePackIsScaledByThePlayersLevel()
    {
        TestGame.WithGame(game =>
        {
            TestGame.Hold(game.Inventory, "xp", 150);

            VelrilixPurchasePayload payload = game.ConvertRewardToPurchase(game.storeItems.GetStoreItem("coins_1000").rewardGroupName);

            Assert.Equal(3, game.Inventory.Level);
            Assert.Equal(1500, payload.items["cash"]);
        });
    }

    // Cherry crates: back in the lobby (after the session's first visit), a player without a crate is
    // offered the CherryDrip store's crate; the lobby's check counts the popup and opens it (its
    // prefab is not written, so opening stops there). The popup, built as its prefab holds it, shows
    // the crate's daily cherries, and its Claim opens the cherry store, whose crate panel finds no
    // active crate and sells this one.
    [Fact]
    public void CherryCrateOfferedInTheLobbyAndClaimedInTheCherryStore()
    {
        TestGame.WithGame(game =>
        {
            game.tutorialController.SetMainTutorialComplete();
            ((BPUserProfiler)game.m_userProfiler).UpdateUserLocation(UserLocationState.Lobby);
            ((BPUserProfiler)game.m_userProfiler).UpdateUserLocation(UserLocationState.Lobby);
            GameObject lobbyObject = new GameObject("LobbyView");
            lobbyObject.SetActive(false);
            LobbySceneController lobby = lobbyObject.AddComponent<LobbySceneController>();
            lobby.m_ActiveGame = game;

            Assert.Contains("CheckForUnpurchasedDripItemPopup", Assert.Throws<ArgumentException>(() => lobby.CheckForUnpurchasedDripItemPopup()).StackTrace);
            Assert.Equal(1, game.Inventory.GetItem<DripItem>("cherry_crate").GetNumPopupsShown());

            GameObject popupObject = new GameObject("CherryCrateInfoView");
            popupObject.SetActive(false);
            CherryCrateInfoPopup popup = popupObject.AddComponent<CherryCrateInfoPopup>();
            popup.Title = popupObject.AddComponent<Text>();
            popup.InfoTextOne = new GameObject("InfoOne").AddComponent<Text>();
            popup.InfoTextTwo = new GameObject("InfoTwo").AddComponent<Text>();
            popup.SavingsText = new GameObject("Savings").AddComponent<Text>();
            popup.BackgroundImage = popupObject.AddComponent<Image>();
            popup.ClaimButton = popupObject.AddComponent<BPUIButton>();
            DialogView view = popupObject.AddComponent<DialogView>();
            view.dialog = new GameObject("Dialog");
            popup.SetChildView(view);
            popupObject.SetActive(true);
            popup.Setup(game, game.storeItems.GetStoreItemsFromStore(game.stores.GetAvailableStoreByType(RDStore.StoreType.CherryDrip))[0]);

            Assert.Equal("Collect 5 Cherries every day for 7 days!", popup.InfoTextTwo.text);
            Assert.Contains("Bingo.Store.StoreView.ShowStore", Assert.Throws<ArgumentException>(() => popup.ClaimButtonPressed()).StackTrace);
            Assert.Null(game.storeItems.GetActiveDripItem(RDStoreItem.ProductType.CherryDrip));
        });
    }

    // The dauber store's list item (DauberStoreView: the daubers its store lists and the player does
    // not own), with the item's view as the prefab holds it.
    private static DauberItemGridView DauberView(StoreItem dauber)
    {
        GameObject viewObject = new GameObject("DauberItem");
        viewObject.SetActive(false);
        DauberItemGridView view = viewObject.AddComponent<DauberItemGridView>();
        view.watchers = new List<StoreListViewStateWatcher>();
        view.SetViewProductData(dauber);
        view.UpdateState();
        return view;
    }

    private static List<StoreItem> StoreDaubers(BingoPop game)
    {
        RDStore store = game.stores.GetAvailableStoreByType(RDStore.StoreType.StandardDaubers);
        return game.storeItems.GetStoreItemsByProductType(RDStoreItem.ProductType.Dauber).FindAll(item => store.storeItemReferences.Contains(item.reference));
    }

    // Job 17: the dauber store sells two daubers; one is bought with coins (confirm, then buy), then
    // selected.
    [Fact]
    public void DauberBoughtWithCoinsAndSelected()
    {
        TestGame.WithGame(game =>
        {
            BPInventoryController inventory = game.Inventory;
            TestGame.Hold(inventory, "cash", 800);
            List<StoreItem> daubers = StoreDaubers(game);
            Assert.Equal(new[] { "dauber_hearts", "dauber_classic" }, daubers.ConvertAll(item => item.inventoryName));

            DauberItemGridView view = DauberView(daubers[0]);
            Assert.Equal(StoreItemGridView.State.BuyCoins, view.state);

            view.OnClick();
            Assert.Equal(StoreItemGridView.State.BuyConfirmation, view.state);
            Assert.Equal(0, inventory.QuantityOfItem("dauber_hearts"));
            view.OnClick();
            Assert.Equal(StoreItemGridView.State.Owned, view.state);
            Assert.Equal(300, inventory.Coins);
            Assert.Equal(1, inventory.QuantityOfItem("dauber_hearts"));

            view.OnClick();
            Assert.Equal(StoreItemGridView.State.Active, view.state);
            Assert.Equal("dauber_hearts", game.userController.GetActiveDauberName());
        });
    }

    // With too few coins the buy opens the coin store (its window stops at the prefab) and buys nothing.
    [Fact]
    public void DauberWithTooFewCoinsOpensTheCoinStoreAndBuysNothing()
    {
        TestGame.WithGame(game =>
        {
            BPInventoryController inventory = game.Inventory;
            TestGame.Hold(inventory, "cash", 249);
            DauberItemGridView view = DauberView(StoreDaubers(game)[1]);

            view.OnClick();
            Assert.Contains("LobbyController.ShowImpulseCashStore", Assert.Throws<ArgumentException>(() => view.OnClick()).StackTrace);

            Assert.Equal(249, inventory.Coins);
            Assert.Equal(0, inventory.QuantityOfItem("dauber_classic"));
        });
    }

    // Only one owned dauber is active: selecting another one clears the first.
    [Fact]
    public void SelectingADauberDeselectsTheOther()
    {
        TestGame.WithGame(game =>
        {
            BPInventoryController inventory = game.Inventory;
            TestGame.Hold(inventory, "dauber_classic", 1);
            TestGame.Hold(inventory, "dauber_hearts", 1);
            DauberItem classic = inventory.GetItem<DauberItem>("dauber_classic");
            DauberItem hearts = inventory.GetItem<DauberItem>("dauber_hearts");

            hearts.ActivateDauber();
            classic.ActivateDauber();

            Assert.True(classic.IsActiveDauber());
            Assert.False(hearts.IsActiveDauber());
            Assert.Equal("dauber_classic", game.userController.GetActiveDauberName());
        });
    }

    // Job 18: the coin sale surfaces when the coin shop opens. Its window is a prefab, so the test
    // takes the step the sale's Show takes before the window: the player is put in the sale. The
    // HUD then lists it, and it sells 5,000 coins for 20 cherries once.
    [Fact]
    public void CoinSaleReservedAtCoinShopAndBought()
    {
        TestGame.WithGame(game =>
        {
            BPInventoryController inventory = game.Inventory;
            TestGame.Hold(inventory, "tokens", 30);
            int coins = inventory.Coins;
            Assert.Empty(game.dynamicSaleItems.GetActiveDynamicSales());
            BPDynamicSaleItem offered = (BPDynamicSaleItem)game.dynamicSaleItems.Get("coin_sale");
            Assert.True(offered.HasSurfacePoint(BPDynamicSaleItemSurfacePoint.CoinShopOpen) && offered.IsAvailable());

            Assert.True(offered.ReserveSalesRecord(true));

            BPDynamicSaleItem sale = game.dynamicSaleItems.GetSaleFromHud("coin_sale");
            Assert.Same(offered, sale);
            Assert.Equal("coins_for_cherries_sale", game.m_purchaseProfiler.GetSalesRecord(sale).SaleReference);
            VelrilixPurchaseResult? result = null;
            sale.Purchase(purchaseResult => result = purchaseResult);

            Assert.Equal(VelrilixPurchaseResult.Success, result);
            Assert.Equal(10, inventory.Tokens);
            Assert.Equal(coins + 5000, inventory.Coins);
            Assert.Equal(1, game.m_purchaseProfiler.GetSalesRecord(sale).PurchaseCount);
            Assert.Empty(game.dynamicSaleItems.GetActiveDynamicSales());
        });
    }

    [Fact]
    public void SaleIsNotSurfacedWhereItIsNotListed()
    {
        TestGame.WithGame(game =>
        {
            RunToEnd(game.dynamicSaleItems.ShowSalesAtSurfacePoint(BPDynamicSaleItemSurfacePoint.Lobby));

            Assert.Empty(game.dynamicSaleItems.GetActiveDynamicSales());
            Assert.Null(game.m_purchaseProfiler.GetSalesRecord(game.dynamicSaleItems.Get("coin_sale")));
        });
    }

    [Fact]
    public void SaleWithoutEnoughCherriesFailsAndStaysOnSale()
    {
        TestGame.WithGame(game =>
        {
            BPInventoryController inventory = game.Inventory;
            TestGame.Hold(inventory, "tokens", 19);
            int coins = inventory.Coins;
            game.dynamicSaleItems.Get("coin_sale").ReserveSalesRecord(true);
            BPDynamicSaleItem sale = game.dynamicSaleItems.GetSaleFromHud("coin_sale");

            VelrilixPurchaseResult? result = null;
            sale.Purchase(purchaseResult => result = purchaseResult);

            Assert.Equal(VelrilixPurchaseResult.Failed, result);
            Assert.Equal(19, inventory.Tokens);
            Assert.Equal(coins, inventory.Coins);
            Assert.Equal(0, game.m_purchaseProfiler.GetSalesRecord(sale).PurchaseCount);
            Assert.Same(sale, game.dynamicSaleItems.GetSaleFromHud("coin_sale"));
        });
    }

    // Job 21: the store's "watch a video for cherries" button; no ad is ever ready, so nothing is
    // granted and the button goes out of stock.
    [Fact]
    public void VideoAdForCherriesGrantsNothingWhenNoAdIsReady()
    {
        TestGame.WithGame(game =>
        {
            BPInventoryController inventory = game.Inventory;
            int tokens = inventory.Tokens;
            int viewsRemaining = game.userController.VideoAdCherryViewsRemaining();
            Assert.Equal("unity_ads", game.adController.GetProviderName());
            Assert.Equal(2, game.adController.GetNextAdCherryAmount());

            GameObject buttonObject = new GameObject("WatchVideoAd");
            buttonObject.SetActive(false);
            BDWatchVideoAd button = buttonObject.AddComponent<BDWatchVideoAd>();
            button.button2 = buttonObject.AddComponent<BPUIButton>();
            button.buttonText = buttonObject.AddComponent<BPText>();
            button.SetProductType(RDStoreItem.ProductType.Cherry);
            button.OnClick();
            EngineLoop.RunFrames(10);

            Assert.Equal(tokens, inventory.Tokens);
            Assert.Equal(viewsRemaining, game.userController.VideoAdCherryViewsRemaining());
            Assert.False(button.button2.interactable);
        });
    }

    // Restore with two paid purchases whose receipts the server refuses: each is checked again, each
    // answer is logged for its own transaction, nothing is granted and both stay unfinished.
    [Fact]
    public void RestoreChecksEachOfTwoRefusedPurchases()
    {
        TestGame.WithGame((server, game) =>
        {
            StoreItem item = game.storeItems.GetStoreItemsFromStore(game.stores.GetAvailableStoreByType(RDStore.StoreType.Cherries))[0];
            List<string[]> before = BillingStore.PendingPurchases();
            int tokens = game.Inventory.Tokens;
            for (int i = 0; i < 2; i++)
            {
                BillingStore.PayNextPurchase(item.vendorProductId);
                bool? bought = null;
                game.stores.Purchase(item, success => bought = success, "shop", "cherry_store");
                Assert.True(EngineLoop.RunUntil(() => bought != null, 300));
            }
            List<string[]> paid = BillingStore.PendingPurchases().FindAll(purchase => !before.Exists(old => old[1] == purchase[1]));
            Assert.Equal(2, paid.Count);

            game.m_paymentProvider.RestorePurchases(null);
            System.Func<string[], bool> answered = purchase => server.AnalyticsEvents.Exists(e => (string)e["event_info"]["name"] == "validation_failed" && (string)e["event_info"]["data"]["is_retry"] == "True" && (string)e["event_info"]["data"]["transaction_id"] == purchase[1]);
            Assert.True(EngineLoop.RunUntil(() => { game.m_analogController.Flush(); return paid.TrueForAll(purchase => answered(purchase)); }, 300));
            Assert.Equal(tokens, game.Inventory.Tokens);
            Assert.True(paid.TrueForAll(purchase => BillingStore.PendingPurchases().Exists(pending => pending[1] == purchase[1])));
        });
    }

    // A cherry crate whose expiry comes as a date, not Unix seconds, expires at that date: a day
    // ahead it is not yet expired.
    [Fact]
    public void CherryCrateWithADateExpiryIsNotYetExpired()
    {
        TestGame.WithGame(game =>
        {
            DripItem crate = game.Inventory.GetItem<DripItem>("cherry_crate");
            game.Inventory.SetItemTrait(crate, "expires_at", game.m_time.UtcNow().AddDays(1).ToString("o"));

            Assert.False(crate.IsExpired(game.m_time.UnixSecondsSinceEpoch()));
        });
    }

    // A store item that is not a dauber's (StoreItemGridView) shows the dauber it sells for coins as
    // owned once the second click has bought it.
    [Fact]
    public void StoreItemBoughtWithCoinsShowsOwned()
    {
        TestGame.WithGame(game =>
        {
            TestGame.Hold(game.Inventory, "cash", 800);
            GameObject viewObject = new GameObject("StoreItem");
            viewObject.SetActive(false);
            StoreItemGridView view = viewObject.AddComponent<StoreItemGridView>();
            view.watchers = new List<StoreListViewStateWatcher>();
            view.SetViewProductData(StoreDaubers(game)[0]);
            view.UpdateState();

            view.OnClick();
            view.OnClick();

            Assert.Equal(1, game.Inventory.QuantityOfItem("dauber_hearts"));
            Assert.Equal(StoreItemGridView.State.Owned, view.state);
        });
    }
}

using System.Collections.Generic;
using Bingo.ReferenceData;
using UnityEngine;
using Velrilix.Framework.Casual.Sales;
using Velrilix.Library.IAP;
using Xunit;

// Buying in the stores as the started game does it: currency packs (Stores), daubers, limited-time
// offers (DynamicSaleItems) and video ads, with the store data shipped in src/Resources/ReferenceData.json.
[Collection("Start")]
public class StoreTests
{
    private static void RunToEnd(System.Collections.IEnumerator routine)
    {
        while (routine.MoveNext())
        {
        }
    }

    // Job 15: the coin store sells 1,000 coins for 10 cherries.
    [Fact]
    public void CoinsBoughtWithCherriesInTheCoinStore()
    {
        TestGame.WithGame(game =>
        {
            BPInventoryController inventory = game.Inventory;
            TestGame.Hold(inventory, "tokens", 15);
            int coins = inventory.Coins;

            RDStore store = game.stores.GetAvailableStoreByType(RDStore.StoreType.Coins);
            StoreItem item = game.storeItems.GetStoreItemsFromStore(store)[0];
            bool? bought = null;
            game.stores.Purchase(item, success => bought = success, "shop", "coin_store");

            Assert.True(bought);
            Assert.Equal(5, inventory.Tokens);
            Assert.Equal(coins + 1000, inventory.Coins);
        });
    }

    [Fact]
    public void StorePurchaseWithoutEnoughCherriesBuysNothing()
    {
        TestGame.WithGame(game =>
        {
            BPInventoryController inventory = game.Inventory;
            TestGame.Hold(inventory, "tokens", 9);
            int coins = inventory.Coins;

            bool? bought = null;
            game.stores.Purchase(game.storeItems.GetStoreItem("coins_1000"), success => bought = success, "shop", "coin_store");

            Assert.False(bought);
            Assert.Equal(9, inventory.Tokens);
            Assert.Equal(coins, inventory.Coins);
        });
    }

    // Packs pay more from level 3 (the purchase scale of the player's level: coins x1.5).
    [Fact]
    public void StorePackIsScaledByThePlayersLevel()
    {
        TestGame.WithGame(game =>
        {
            BPInventoryController inventory = game.Inventory;
            TestGame.Hold(inventory, "xp", 150);
            TestGame.Hold(inventory, "tokens", 10);
            int coins = inventory.Coins;

            bool? bought = null;
            game.stores.Purchase(game.storeItems.GetStoreItem("coins_1000"), success => bought = success, "shop", "coin_store");

            Assert.True(bought);
            Assert.Equal(3, inventory.Level);
            Assert.Equal(coins + 1500, inventory.Coins);
        });
    }

    // The cherry store sells for real money: the billing stand-in never takes the payment.
    [Fact]
    public void RealMoneyStoreItemIsNotPaidAndGrantsNothing()
    {
        TestGame.WithGame(game =>
        {
            BPInventoryController inventory = game.Inventory;
            int tokens = inventory.Tokens;

            RDStore store = game.stores.GetAvailableStoreByType(RDStore.StoreType.Cherries);
            StoreItem item = game.storeItems.GetStoreItemsFromStore(store)[0];
            Assert.Equal("USD", item.currency);
            bool? bought = null;
            game.stores.Purchase(item, success => bought = success, "shop", "cherry_store");
            EngineLoop.RunUntil(() => bought != null, 300);

            Assert.False(bought);
            EngineLoop.RunFrames(30);
            Assert.Equal(tokens, inventory.Tokens);
        });
    }

    // Job 17: the dauber store's list item bought with coins (confirm, then buy), then selected.
    [Fact]
    public void DauberBoughtWithCoinsAndSelected()
    {
        TestGame.WithGame(game =>
        {
            BPInventoryController inventory = game.Inventory;
            TestGame.Hold(inventory, "cash", 800);

            RDStore store = game.stores.GetAvailableStoreByType(RDStore.StoreType.StandardDaubers);
            StoreItem dauber = game.storeItems.GetStoreItemsByProductType(RDStoreItem.ProductType.Dauber).Find(item => store.storeItemReferences.Contains(item.reference));
            GameObject viewObject = new GameObject("DauberItem");
            viewObject.SetActive(false);
            DauberItemGridView view = viewObject.AddComponent<DauberItemGridView>();
            view.watchers = new List<StoreListViewStateWatcher>();
            view.SetViewProductData(dauber);
            view.UpdateState();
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

    // Restore with two paid purchases whose receipts the server refuses: each is checked again and
    // each answer is logged for its own transaction.
    [Fact]
    public void RestoreChecksEachOfTwoRefusedPurchases()
    {
        TestGame.WithGame((server, game) =>
        {
            StoreItem item = game.storeItems.GetStoreItemsFromStore(game.stores.GetAvailableStoreByType(RDStore.StoreType.Cherries))[0];
            List<string[]> before = BillingStore.PendingPurchases();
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
        });
    }
}

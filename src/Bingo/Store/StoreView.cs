/*
 * Runs the tabbed store window, with one tab each for cherries and coins. It fills the contents
 * and the purchase-scale banner for whichever tab is selected. ShowStore is the entry point: it
 * sets up with a game, sets the hidden callback, shows the window, logs the open and then switches
 * to the requested tab. Each tab switch tells the user profiler that a shop opened, and Hide
 * reports a store close. The tab names "Cherries" and "Coins" link the tabs, the available stores
 * and the profiler states.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.View;
using Bingo.ReferenceData;

namespace Bingo.Store {
    public class StoreView : TabbedStoreView {
        public StoreContentsController ContentsController;
        public StoreBanner StoreBanner;

        private static string StorePrefab = "Prefabs/Store/StoreView";

        protected BingoPop m_game;

        /// <summary>
        /// Setup(BingoPop) sets this flag. Without it, the parameterless Setup only logs an error,
        /// because loading store data needs m_game.
        /// </summary>
        private bool setupCorrectly = false;

        private Dictionary<RDStore.StoreType, RDStore> availableStores = new Dictionary<RDStore.StoreType, RDStore>();

        public static StoreView ShowStore(BingoPop game, string defaultStore, Action onHidden) {
            StoreView newStore = WindowController.InstantiateWindowController(StorePrefab, -1, WindowView.WindowTheme.Unset) as StoreView;
            newStore.Setup(game);
            newStore.SetOnHidden(onHidden);
            newStore.Show();
            newStore.LogStoreOpen(defaultStore);
            // Building the tabs has already selected the first one, so this switches only when the
            // requested tab differs.
            newStore.TabController.ChangeSelectedTab(defaultStore);
            return newStore;
        }

        public void Setup(BingoPop game) {
            setupCorrectly = true;
            m_game = game;
            Setup();
        }

        public override void Setup() {
            if (!setupCorrectly) {
                BPLog.LogError("ERROR STORE WASN'T SETUP PROPERLY! Provide a game instance!");
                return;
            }
            base.Setup();

            LoadStoreData();

        }

        protected void LoadStoreData() {
            RefreshAvalailableStores();

            ContentsController.Initialize(m_game, this);

            List<TabData> availableTabs = new List<TabData>();
            // GetAvailableStores always returns both keys, so both tabs are built.
            foreach(RDStore.StoreType type in availableStores.Keys) {
                switch(type) {
                    case RDStore.StoreType.Cherries:
                        availableTabs.Add(new TabData("Cherries", InventoryHelper.GetInventoryItemSpritePath("tokens", false), "Cherries"));
                        break;
                    case RDStore.StoreType.Coins:
                        availableTabs.Add(new TabData("Coins", InventoryHelper.GetInventoryItemSpritePath("cash", false), "Coins"));
                        break;
                }
            }

            // Initializing the tab controller selects the first tab, which calls OnTabChanged and
            // fills the contents.
            TabController.Initialize(this, availableTabs);
        }

        public void RefreshAvalailableStores() {
            availableStores = GetAvailableStores();
        }

        public override void OnTabChanged(string newStore) {
            RDStore targetStore = GetStoreFromStoreTabName(newStore);
            ContentsController.ShowItems(targetStore, true);

            SetPurchaseScaling(newStore);

            // Every tab switch pushes a shop-open entry onto the profiler's location stack.
            switch (newStore) {
                case "Cherries":
                    ((BPUserProfiler)BingoPop.Get().m_userProfiler).UpdateUserLocation(UserLocationState.CherryShopOpen);
                    break;
                case "Coins":
                    ((BPUserProfiler)BingoPop.Get().m_userProfiler).UpdateUserLocation(UserLocationState.CoinShopOpen);
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Only a multiplier above 1 counts as a bonus, and the banner shows the excess, so 1.25
        /// displays as 0.25. The next scale also passes its minimum level. Store names other than
        /// Cherries and Coins leave the banner as it is.
        /// </summary>
        public void SetPurchaseScaling(string newStore) {
            int playerLevel = m_game.Inventory.Level;
            RDPurchaseScale currentScale = m_game.purchaseScales.GetCurrentPurchaseScale(playerLevel);
            RDPurchaseScale nextScale = m_game.purchaseScales.GetNextPurchaseScale(playerLevel);

            if (newStore == "Cherries") {
                bool currentValid = (currentScale != null) && (currentScale.cherryMultiplier > 1.0f);
                bool nextValid = (nextScale != null) && (nextScale.cherryMultiplier > 1.0f);

                if (currentValid) {
                    StoreBanner.SetCurrentPurchaseScale(currentScale.cherryMultiplier - 1.0f, "Cherries");
                }
                if (nextValid) {
                    StoreBanner.SetNextPurchaseScale(nextScale.cherryMultiplier - 1.0f, nextScale.minLevel);
                }

                StoreBanner.ShowCurrentPurchaseScale(currentValid);
                StoreBanner.ShowNextPurchaseScale(nextValid);

            } else if(newStore == "Coins") {
                bool currentValid = (currentScale != null) && (currentScale.coinMultiplier > 1.0f);
                // While the BP_coin_iap_increase_V2 feature is on, the upcoming coin bonus is not
                // shown.
                bool nextValid = (nextScale != null) && (nextScale.coinMultiplier > 1.0f) && !m_game.features.GetValue("BP_coin_iap_increase_V2");

                if (currentValid) {
                    StoreBanner.SetCurrentPurchaseScale(currentScale.coinMultiplier - 1.0f, "Coins");
                }
                if (nextValid) {
                    StoreBanner.SetNextPurchaseScale(nextScale.coinMultiplier - 1.0f, nextScale.minLevel);
                }

                StoreBanner.ShowCurrentPurchaseScale(currentValid);
                StoreBanner.ShowNextPurchaseScale(nextValid);
            }
        }

        /// <summary>
        /// Builds a new map on each call from the stores service, with one entry per store type.
        /// </summary>
        public Dictionary<RDStore.StoreType, RDStore> GetAvailableStores() {
            return new Dictionary<RDStore.StoreType, RDStore>() {
                { RDStore.StoreType.Cherries, BingoPop.Get().stores.GetAvailableStoreByType(RDStore.StoreType.Cherries) },
                { RDStore.StoreType.Coins, BingoPop.Get().stores.GetAvailableStoreByType(RDStore.StoreType.Coins) }
            };
        }

        /// <summary>
        /// The StoreClose update pops one entry off the profiler's location stack before the window
        /// hides.
        /// </summary>
        public override void Hide(float delay) {
            ((BPUserProfiler)BingoPop.Get().m_userProfiler).UpdateUserLocation(UserLocationState.StoreClose);
            base.Hide(delay);
        }

        protected override void Update() {
            // Escape closes the store at once and skips the base update for that frame.
            if (InputHelper.isEscapedPressed()) {
                Hide(0.0f);
                return;
            }
            base.Update();
        }

        /// <summary>
        /// Unknown tab names map to null.
        /// </summary>
        private RDStore GetStoreFromStoreTabName(string tabName) {
            switch(tabName) {
                case "Cherries":
                    return availableStores[RDStore.StoreType.Cherries];
                case "Coins":
                    return availableStores[RDStore.StoreType.Coins];
                default:
                    return null;
            }
        }

        private void LogStoreOpen(string storeName) {
            RDStore targetStore = GetStoreFromStoreTabName(storeName);
            StoreLogger.LogStoreOpen(storeName, targetStore.reference);
        }
    }
}

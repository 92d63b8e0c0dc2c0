/*
 * Fills a store panel with one StoreItemView per item of the current store, ordered from highest
 * to lowest cost, and keeps one currency crate view in the banner. Initialize must run before
 * ShowItems, because the refresh paths use the stored game and parent. The item views get
 * RefreshStore as their callback, which re-resolves the store of the same type and rebuilds both
 * the items and the crate. The crate gets RefreshStoreList, which rebuilds the items only.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Bingo.ReferenceData;

namespace Bingo.Store
{
    public class StoreContentsController : MonoBehaviour
    {
        public StoreItemView GenericStoreItem;
        public GameObject ItemList;

        public CurrencyCrateView crateViewTemplate;
        public Transform storeBannerTransform;

        protected List<StoreItemView> ActiveStoreItems = new List<StoreItemView>();

        protected Bingo.ReferenceData.RDStore m_currentStore = null;
        protected StoreView m_parentController;

        protected BingoPop m_game;

        protected CurrencyCrateView currentCurrencyCrate;

        private void Awake()
        {
            // The template is hidden so only its active clones appear in the list.
            if (GenericStoreItem.gameObject.activeSelf)
            {
                GenericStoreItem.gameObject.SetActive(false);
            }
        }

        public void Initialize(BingoPop game, StoreView parent)
        {
            m_parentController = parent;
            m_game = game;
        }

        public void ShowItems(Bingo.ReferenceData.RDStore store, bool refreshCrateView = true) 
        {
            m_currentStore = store;

            RefreshStoreItems();

            if(refreshCrateView)
                RefreshCrateView();
        }

        /// <summary>
        /// refreshes off of the current store item shown, this removes special stuff
        /// </summary>
        public void RefreshStore()
        {
            m_parentController.RefreshAvalailableStores();
            // After the parent refreshes its store list, the store is looked up again by type, so
            // the panel shows whichever store of that type is available now.
            ShowItems(m_game.stores.GetAvailableStoreByType(m_currentStore.storeType));
        }

        public void RefreshStoreList()
        {
            m_parentController.RefreshAvalailableStores();
            // The crate passes this callback and keeps refreshing itself afterwards, so this path
            // leaves the existing crate in place instead of replacing it.
            ShowItems(m_game.stores.GetAvailableStoreByType(m_currentStore.storeType), false);
        }

        public void RefreshStoreItems()
        {
            if (m_currentStore == null)
                return;

            if (ActiveStoreItems == null)
                return;

            // All views from the previous build are destroyed before new ones are created, so
            // repeated refreshes don't stack duplicates.
            for (int i = ActiveStoreItems.Count - 1; i >= 0; i--)
            {
                Destroy(ActiveStoreItems[i].gameObject);
            }

            ActiveStoreItems.Clear();

            var items = m_game.storeItems.GetStoreItemsFromStore(m_currentStore);
            // Sorts by cost, highest first. For example, costs 1.99, 9.99 and 4.99 come out as
            // 9.99, 4.99, 1.99.
            items.Sort((x, y) => y.cost.CompareTo(x.cost));

            foreach (var item in items)
            {
                var instancedItem = GameObject.Instantiate(GenericStoreItem, ItemList.transform, false);
                instancedItem.Initialize(m_game, item, RefreshStore, m_currentStore.reference);
                // Clones copy the template's inactive state from Awake, so each one must be
                // activated explicitly.
                instancedItem.gameObject.SetActive(true);
                ActiveStoreItems.Add(instancedItem);
            }
        }

        private StoreItem GetAvailableDripItem()
        {
            double currentTime = m_game.m_time.UnixSecondsSinceEpoch();
            // Only the Cherries store has a drip offer. It prefers the currently active drip item
            // and otherwise falls back to the first item of the available CherryDrip store. Any
            // other case returns null, which makes the crate view hide itself.
            if (m_currentStore.storeType == RDStore.StoreType.Cherries)
            {
                StoreItem storeItem = m_game.storeItems.GetActiveDripItem(RDStoreItem.ProductType.CherryDrip);
                if (storeItem != null)
                {
                    return storeItem;
                }
                else
                {
                    RDStore cherryDripStore = m_game.stores.GetAvailableStoreByType(RDStore.StoreType.CherryDrip);
                    if (cherryDripStore != null)
                    {
                        List<StoreItem> cherryDripItems =BingoPop.Get().storeItems.GetStoreItemsFromStore(cherryDripStore);

                        if(cherryDripItems != null && cherryDripItems.Count > 0)
                        {
                            return cherryDripItems[0];
                        }
                    }
                }
            }

            return null;
        }

        void RefreshCrateView()
        {
            if (currentCurrencyCrate != null)
            {
                Destroy( currentCurrencyCrate.gameObject);
            }

            // A new crate is instantiated under the banner on every full refresh, replacing the
            // destroyed one.
            currentCurrencyCrate = GameObject.Instantiate(crateViewTemplate, storeBannerTransform, false);
            currentCurrencyCrate.Setup(m_game, GetAvailableDripItem(), RefreshStoreList);
        }
    }
}

/*
 * Shows a two-tab, paged window of dauber store items. The "Owned" tab lists daubers in the
 * player's inventory, and the "Store" tab lists unowned daubers that the chosen store references.
 * ShowStore instantiates the prefab, sets the store type, and runs Setup before Show. Each tab
 * change rebuilds both lists and opens page 1. Next and Previous step through curTab and curPage,
 * which ShowContent records after it hands the built item views to PagedStoreContent for layout.
 */
using System.Collections.Generic;
using UnityEngine;
using Bingo.ReferenceData;

namespace Bingo.Store
{
    public class DauberStoreView : TabbedStoreView
    {

        /// <summary>
        /// The reference prefab to instantiate the DauberStoreView from.
        /// </summary>
        private static string StorePrefab = "Prefabs/Store/DauberStoreView";

        /// <summary>
        /// ShowContent and IsPageValid switch on these same strings, so a tab reference that
        /// matches neither gives an empty page and disabled page buttons.
        /// </summary>
        private const string ownedRef = "Owned";
        private const string storeRef = "Store";

        public int itemsPerPage;
        public PagedStoreContent Content;
        public DauberItemGridView DauberContainerPrefab;
        public BPText PageText;
        public BPUIButton NextButton;
        public BPUIButton PreviousButton;

        List<StoreItem> ownedDaubers = new List<StoreItem>();
        List<StoreItem> storeDaubers = new List<StoreItem>();

        private string curTab;
        private int curPage;

        private RDStore.StoreType m_storeType = RDStore.StoreType.StandardDaubers;

        public static DauberStoreView ShowStore(RDStore.StoreType storeType, System.Action onHidden = null)
        {
            var controller = (DauberStoreView)InstantiateWindowController(StorePrefab);

            // The store type is stored before Setup and Show, so any later BuildDauberLists call
            // filters against the requested store rather than the StandardDaubers default.
            controller.m_storeType = storeType;
            controller.Setup();

            controller.SetOnHidden(onHidden);
            controller.Show();

            return controller;
        }

        override public void Setup()
        {
            base.Setup();
            // The page capacity goes to the layout component first, because CreatePage splits that
            // capacity across its rows.
            Content.Setup(itemsPerPage);

            List<TabData> data = new List<TabData>();
            data.Add(new TabData(ownedRef, InventoryHelper.GetInventoryItemSpritePath("dauber_classic", false), "Your Daubers!"));
            data.Add(new TabData(storeRef, "Assets/Bundles/Auto/Sprites/Daubs/dauberTrophy.png", "Buy Daubers"));

            TabController.Initialize(this, data);
        }

        public override void OnTabChanged(string newTab)
        {
            BuildDauberLists();
            ShowContent(newTab, 1);
        }

        public void NextPage()
        {
            if (!IsPageValid(curTab, curPage + 1))
                return;

            ShowContent(curTab, curPage + 1);
        }

        public void PreviousPage()
        {
            if (!IsPageValid(curTab, curPage - 1))
                return;

            ShowContent(curTab, curPage - 1);
        }

        void BuildDauberLists()
        {
            // Both lists are emptied first, so each rebuild reflects current inventory and store
            // contents without duplicates.
            ownedDaubers.Clear();
            storeDaubers.Clear();

            var daubers = BingoPop.Get().storeItems.GetStoreItemsByProductType(RDStoreItem.ProductType.Dauber);

            var store = BingoPop.Get().stores.GetAvailableStoreByType(m_storeType);

            for (int i = 0; i < daubers.Count; i++)
            {
                StoreItem item = daubers[i];

                // Items without an inventory name can't be checked for ownership, so they appear
                // in neither tab.
                if (string.IsNullOrEmpty(item.inventoryName))
                    continue;

                // Ownership takes priority: an owned dauber lands in the Owned tab even if the
                // store also offers it, and it never appears in both.
                if (BingoPop.Get().Inventory.QuantityOfItem(item.inventoryName) > 0)
                {
                    ownedDaubers.Add(item);
                }
                else if (store.storeItemReferences != null && store.storeItemReferences.Contains(item.reference))
                {
                    storeDaubers.Add(item);
                }
            }
        }

        void ShowContent(string tab, int page)
        {
            var content = new List<GameObject>();

            switch (tab)
            {
                case ownedRef:
                    // The page covers indices (page-1)*itemsPerPage up to, but not including,
                    // page*itemsPerPage, capped by the list size. For example, with 6 per page and
                    // 8 owned items, page 2 takes indices 6 and 7.
                    for (int i = (page - 1) * itemsPerPage; i < ownedDaubers.Count && i < page * itemsPerPage; i++)
                    {
                        content.Add(CreateDauberItem(ownedDaubers[i]));
                    }
                    break;

                case storeRef:
                    for (int i = (page - 1) * itemsPerPage; i < storeDaubers.Count && i < page * itemsPerPage; i++)
                    {
                        content.Add(CreateDauberItem(storeDaubers[i]));
                    }
                    break;
            }

            // An unknown tab still reaches this line with an empty list, which clears the page.
            Content.CreatePage(content);

            PageText.SetText(page.ToString());
            // Each button is enabled only if the neighbouring page would hold at least one item.
            NextButton.SetState(IsPageValid(tab, page + 1), BPButtonColor.BPButtonColors.Green);
            PreviousButton.SetState(IsPageValid(tab, page - 1), BPButtonColor.BPButtonColors.Green);

            curTab = tab;
            curPage = page;


        }

        bool IsPageValid(string tab, int page)
        {
            // A page is valid when its first index is still inside the list. With 6 per page and 7
            // items, page 2 is valid (7 > 6) and page 3 is not (7 > 12 is false). An empty list
            // makes even page 1 invalid.
            if (page < 1)
                return false;

            switch(tab)
            {
                case ownedRef:
                    return ownedDaubers.Count > (page - 1) * itemsPerPage;

                case storeRef:
                    return storeDaubers.Count > (page - 1) * itemsPerPage;
            }

            return false;
        }

        GameObject CreateDauberItem(StoreItem storeItem)
        {
            // Every shown item gets a fresh copy of the grid-view prefab, filled from the store
            // item.
            var itemController = GameObject.Instantiate( DauberContainerPrefab );
			if (itemController != null) {
				itemController.SetViewProductData(storeItem);
				return itemController.gameObject;
			}

			return null;
        }

		override protected void Update()
		{
			// Escape hides the window at once, and base.Update is skipped for that frame.
			if(InputHelper.isEscapedPressed())
			{
				Hide(0f);
				return;
			}

			base.Update();
		}
    }
}

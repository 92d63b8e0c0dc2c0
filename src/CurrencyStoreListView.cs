/*
 * Supplies and lays out the rows of a currency store. GetList builds the product list once and
 * caches it. FilteredVisibleItems narrows that list to this view's product type and fills in
 * formatted prices. InstantiateListViewItem creates a row from the prefab and wires it to its
 * index, data and store. Impulse stores get products sized to an action cost and scaled by a
 * currency multiplier, instead of the full catalogue.
 */
using UnityEngine;
using System.Collections.Generic;
using Bingo.ReferenceData;

public class CurrencyStoreListView : ListView
{
    public RDStoreItem.ProductType productType;
    public CurrencyStoreView currencyStore;
    List<object> products;
    

    public override List<object> GetList()
    {
        // A store counts as an impulse store when its object name contains "impulse" in any letter
        // case.
        if (currencyStore != null && currencyStore.name.ToLower().Contains("impulse"))
        {
            // The cache is only ever filled, never cleared, so later changes to the store data or
            // multiplier do not reach this view.
            if (products == null)
            {
                // Product types other than Coin or Cherry keep a multiplier of 1.
                float groupMultiplier = 1;
                if (productType == RDStoreItem.ProductType.Coin)
                {
                    groupMultiplier = currencyStore.scaleData.GetMultiplier("cash");
                }
                else if (productType == RDStoreItem.ProductType.Cherry)
                {
                    groupMultiplier = currencyStore.scaleData.GetMultiplier("tokens");
                }
                products = ListHelper.CastToObjectList(BingoPop.Get().stores.GetImpulseProducts(productType, currencyStore.actionCost, groupMultiplier));
            }
            return products;
            
        }

        if (products == null)
        {
            List<StoreItem> productList = BingoPop.Get().stores.GetAllStoreItems();
            products = new List<object>();
            
            foreach (StoreItem p in productList)
            {
                products.Add(p);
            }
        }
        return products;
    }

	protected override void UpdateLayout(List<object> list)
	{
		base.UpdateLayout(list);
		// Up to 6 rows are centred; with more rows the pivot moves to the left edge, so the
		// content grows to the right.
		if (items.Count <= 6)
		{ 
			this.GetRectTransform().pivot = new Vector2(0.5f, 0.5f);
		}
		else
		{
			this.GetRectTransform().pivot = new Vector2(0f, 0.5f);
		}
	}

    protected override List<object> FilteredVisibleItems(List<object> list)
    {
        List<object> filteredList = new List<object>();
        bool showInLineVideoAd = BingoPop.Get().gameSettings.GetString("ShowInLineVideoAd") == "1";
        bool unityAdsActive = BingoPop.Get().features.GetValue("unity_video_ads") && !VelrilixSettings.BuildPlatformAmazon;
        foreach (var product in list)
        {
            if (!(product is StoreItem)) continue;

            StoreItem item = (StoreItem)product;

            // When in-line video ads are on (the feature flag is set, the build is not for Amazon,
            // and the setting is "1"), any item with a real category is shown whatever its product
            // type.
            if (unityAdsActive && showInLineVideoAd)
            {
                if (item.category != null && item.category != "Null")
                {
                    filteredList.Add(item);
                    continue;
                }
            }

            if (item.productType == productType)
            {
                filteredList.Add(item);
            }
        }

        // The price is written onto the shared StoreItem objects, so the cached product list also
        // carries it.
        foreach (var purchaseable in filteredList)
        {
            var item = purchaseable as StoreItem;

            item.formattedPrice = BingoPop.Get().m_paymentProvider.GetFormattedPrice(item.vendorProductId);
        }

        return filteredList;
    }

    protected override ListViewItem InstantiateListViewItem(int index, System.Object item)
    {
        string prefabPath;
        StoreItem data = (StoreItem)item;

		// Every row uses the standard prefab from PrefabPath, whatever the item.
		prefabPath = PrefabPath();

        GameObject listViewItemObject = Instantiate(Resources.Load<GameObject>(prefabPath)) as GameObject;
        if (listViewItemObject == null)
        {
            Debug.LogWarning("CurrencyStoreListView ERROR: instatitation failed");
        }

        ListViewItem listViewItem = listViewItemObject.GetComponent<ListViewItem>();
        if (listViewItem != null)
        {
            // Each row gets its position, its StoreItem and the owning store view.
            listViewItem.index = index;
            listViewItem.data = item;
            listViewItem.parent = currencyStore;
        }
        else
        {
            Debug.LogWarning("CurrencyStoreListView ERROR: instantiated a listview item without a listviewitem component");
        }

        return listViewItem;
    }

    public override string PrefabPath()
    {
        return "Prefabs/LobbyView/Store/CurrencyStoreListViewItem";
    }

    public string SpecialPrefabPath()
    {
        return "Prefabs/LobbyView/Store/CurrencyStoreSpecialListViewItem";
    }
}

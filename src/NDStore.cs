using UnityEngine;
using System.Collections.Generic;
using Velrilix.Library.NetworkData;

/// <summary>
/// Represents a single item that the player can buy in the store.
/// </summary>
public class NDStoreItem
{
    public enum ProductType
    {
        Generic,
        Cherry,
        Coin,
        Dauber,
        Scratcher,
        SpecialOffer,
    }

    public ProductType productType;
    public string section;
    public string sectionLocalized;
    /// <summary>
    /// Identifier for a single purchasable product parsed from the store data.
    /// </summary>
    public string productId; // This is used for purchasing the item. This is the "Apple ID".
    public bool active;
    public string description;
    public string descriptionLocalized;
    public string imageName; // This is the name of the image to be used
    public string currency;
    public string currencyCode;
    public int unlockLevel;
    public string featureName;

    public string minAppVersioniOS;
    public string inventoryName; // Used to assign an itemForSaleRef for daubers.
    public string bannerText;
    public string bannerTextLocalized;
    public string currencySymbol;

    // From JSON
    public int quantity;
    public int bonus;
    public string rewardGroupName;
    public string category;
    public int currentClaimed;
    public int viewsPerDay;

    public string name;
    public string nameLocalized;
    public float cost;
    public string formattedPrice;
    /// <summary>
    /// Lowercased while parsing, and the default for refName.
    /// </summary>
    public string vendorProductId; // The ID you use for the purchase.
    public string refName;  // The name of the product itself. Not shared with Apple/Google, etc.

    public virtual string GetName(bool localized = true)
    {
        if (localized && !string.IsNullOrEmpty(nameLocalized))
        {
            return BingoPop.Get().m_localization.GetTextTranslation(nameLocalized, name);
        }
        else
        {
            return name;
        }
    }

    public virtual string GetCost()
    {
        return this.cost.ToString();
    }

    public virtual string GetBannerText(bool localized = true)
    {
        if (localized && !string.IsNullOrEmpty(bannerTextLocalized))
        {
            return BingoPop.Get().m_localization.GetTextTranslation(bannerTextLocalized, bannerText);
        }
        else
        {
            return bannerText;
        }
    }
}

/// <summary>
/// Initializes and caches store data.
/// </summary>
public class NDStoresData : NetworkDataStore
{
    /// <summary>
    /// Filled only when the response holds an "Impulse Purchase" node.
    /// </summary>
    [System.ObsoleteAttribute("This data object will eventually be deprecated in favor of using NDStoreItem objects from within the NDStore object directly.  This object should be used to store the the NDStoreItem that represents the 'minImpulsePurchase' key in the /player/store node on the server")]
    public NDStoreItem minImpulsePurchase;

    /// <summary>
    /// Unique by refName: later duplicates are dropped while parsing.
    /// </summary>
    public List<NDStoreItem> allStoreItems = new List<NDStoreItem>();
}

/// <summary>
/// Stores data from the /player/store node of the server and provides services
/// for querying, sorting, making purchases, silos data requests around different
/// store sections, etc.
/// </summary>
public class NDStores : BPNetworkData
{
    /// <summary>
    /// A getter for all cached store items.  We no longer store store items by section.
    /// </summary>
    /// <returns></returns>
    public List<NDStoreItem> GetAllStoreItems()
    {
        NDStoresData store = this.GetActiveData() as NDStoresData;
        return store.allStoreItems;
    }

    public List<NDStoreItem> GetStoreProductsByProductType(NDStoreItem.ProductType productType)
    {
        List<NDStoreItem> storeProductsOfProductType = new List<NDStoreItem>();

        foreach(NDStoreItem storeItem in ((NDStoresData)this.GetActiveData()).allStoreItems)
        {
            if(storeItem.productType == productType)
            {
                storeProductsOfProductType.Add(storeItem);
            }
        }
        return storeProductsOfProductType;
    }

    #region BPNetworkData implementation

    /// <summary>
    /// "Scratch Cards" and "store_products" are read but not required here.
    /// </summary>
    protected override bool ValidateResponse(ref object response)
    {
        Dictionary<string, object> responseDict = response as Dictionary<string, object>;
        if (responseDict == null)
        {
            return false;
        }
        if (!responseDict.ContainsKey("General Store"))
        {
            return false;
        }
        if (!responseDict.ContainsKey("Store"))
        {
            return false;
        }
        if (!responseDict.ContainsKey("Daubers"))
        {
            return false;
        }

        return true;
    }

    public override string GetDataName()
    {
        return "nd_store";
    }

    /// <summary>
    /// The empty store is an NDStoresData with no items, so the casts in the getters
    /// succeed before real data has loaded.
    /// </summary>
    protected override NetworkDataStore GenerateEmptyData()
    {
        return new NDStoresData();
    }

    protected override bool ProcessJSON(ref object response, out NetworkDataStore newDataStore)
    {
        newDataStore = new NDStoresData();
        NDStoresData store = newDataStore as NDStoresData;

        Dictionary<string, object> responseDict = response as Dictionary<string, object>;
        // The impulse item is kept separate and never goes into allStoreItems.
        if (responseDict.ContainsKey("Impulse Purchase"))
        {
            store.minImpulsePurchase = ParseStoreNode(responseDict.AsDictionary("Impulse Purchase"), false);
        }

        List<object> all_store_products= responseDict.AsList("store_products");

        // Some nodes have a special structure that includes additional information not found
        // in the store_product node of the server.  Flatten these nodes into the root including
        // any additional node info as top level properties converting all nodes into a store_products
        // style node.
        PullHackNodeData(responseDict, ref all_store_products);

        // A node that is not a dictionary parses as null, so AsString on it decides what happens
        // next.
        foreach (object currNode in all_store_products)
        {
            Dictionary<string, object> productNode = currNode as Dictionary<string, object>;
            NDStoreItem currStoreItem = ParseStoreNode(productNode);
            if (currStoreItem != null)
            {
                bool duplicateFound = false;
                // Linear search for duplicates, so parsing is O(n²) in the number of products; the
                // first refName seen wins.
                for (int i = 0; i < store.allStoreItems.Count; ++i)
                {
                    if (store.allStoreItems[i].refName == currStoreItem.refName)
                    {
                        duplicateFound = true;
                        break;
                    }
                }

                if (!duplicateFound)
                {
                    store.allStoreItems.Add(currStoreItem);
                } else
                {
                    Debug.LogWarning("Duplicate product: " + currStoreItem.refName + " type=" + currStoreItem.productType);
                }
                
            }
        }

        return true;
    }

    /// <summary>
    /// There are 3 nodes in the store data that do not conform to the store_products structure.  To keep
    /// the store parsing simple, flatten these nodes into the root object.  This will allow us to run one
    /// simple parsing algorithm on all store data.
    /// </summary>
    /// <param name="storeData">The root object to flatten the nodes into.</param>
    /// <param name="all_store_products">The flattened list of all store nodes found in the root of the store structure.</param>
    void PullHackNodeData(Dictionary<string, object> storeData, ref List<object> all_store_products)
    {
        // Store nodes go in before daubers and general-store products, so on a refName clash the
        // earlier node is kept.
        all_store_products.AddRange(storeData.AsList("Store"));
        all_store_products.AddRange(storeData.AsList("Scratch Cards"));

        List<object> dauberSections = storeData.AsList("Daubers");
        foreach(object currSection in dauberSections)
        {
            Dictionary<string, object> dauberSection = currSection as Dictionary<string, object>;
            if(dauberSection == null)
            {
                continue;
            }

            List<object> daubers = dauberSection.AsList("products");
            List<object> daubersWithProductType = new List<object>();
            foreach (object dauberProduct in daubers)
            {
                Dictionary<string, object> dauber = dauberProduct as Dictionary<string, object>;
                if (dauber != null)
                {
                    // All dauber nodes should be considered dauber product type
                    dauber["product_type"] = "dauber";

                    daubersWithProductType.Add(dauber);
                }
            }

            all_store_products.AddRange(daubersWithProductType);
        }

        List<object> generalStoreSections = storeData.AsList("General Store");
        foreach (object currSection in generalStoreSections)
        {
            Dictionary<string, object> generalStoreSection = currSection as Dictionary<string, object>;
            if (generalStoreSection == null)
            {
                continue;
            }

            all_store_products.AddRange(generalStoreSection.AsList("products"));
        }
    }

    /// Creates a NDStoreItem from a node data.
    private NDStoreItem ParseStoreNode(Dictionary<string, object> node, bool isOffer = false)
    {
        NDStoreItem storeItem = new NDStoreItem();

        string productTypeStr = node.AsString("product_type");
        storeItem.productType = GetProductTypeFromString(productTypeStr);
        storeItem.productId = node.AsString("product_id");
        storeItem.category = node.AsString("category");
        storeItem.viewsPerDay = node.AsInt("views_per_day");
        storeItem.currency = node.AsString("currency");
        // Lowercases the ID; a missing vendor_product_id throws here unless AsString returns a
        // non-null default.
        storeItem.vendorProductId = FixBadPlatformVendorID(node.AsString("vendor_product_id"));
        storeItem.refName = storeItem.vendorProductId;
        if (string.IsNullOrEmpty(storeItem.refName))
        {
            storeItem.refName = storeItem.productId;
        }
        // Fallback order for refName: ref_name, then the lowercased vendor ID, then product_id.
        storeItem.refName = node.AsString("ref_name", storeItem.refName);
        storeItem.name = node.AsString("name");
        // A missing cost becomes 999 so the product cannot be bought cheaply by accident.
        storeItem.cost = node.AsFloat("cost", 999f);
        storeItem.currencyCode = node.AsString("currency");
        storeItem.formattedPrice = storeItem.cost.ToString() + " " + storeItem.currency;
        storeItem.quantity = node.AsInt("quantity");
        storeItem.bonus = node.AsInt("bonus");
        storeItem.rewardGroupName = node.AsString("set_name");
        // reward_group_name takes priority over the older set_name key.
        storeItem.rewardGroupName = node.AsString("reward_group_name", storeItem.rewardGroupName);
        storeItem.imageName = node.AsString("image_name");
        storeItem.description = node.AsString("description");

        storeItem.bannerText = node.AsString("banner_text");
        storeItem.nameLocalized = node.AsString("name_localized");
        storeItem.descriptionLocalized = node.AsString("description_localized");
        storeItem.bannerTextLocalized = node.AsString("banner_text_localized");

        storeItem.section = node.AsString("section");
        storeItem.active = node.AsBool("active");
        storeItem.name = node.AsString("name");

        // A missing unlock level locks the product at int.MaxValue.
        storeItem.unlockLevel = node.AsInt("unlock_level", int.MaxValue);
        storeItem.featureName = node.AsString("feature_name");

        storeItem.inventoryName = node.AsString("inventory_name");
        storeItem.sectionLocalized = node.AsString("section_localized");

        if (storeItem.productType == NDStoreItem.ProductType.Generic)
        {
            Debug.LogWarning("Product without type: " + storeItem.refName);
        }

        // Untyped products are still kept; only a missing refName drops the node.
        if (string.IsNullOrEmpty(storeItem.refName))
        {
            Debug.LogWarning("Store node missing reference name: " + storeItem.ToString());
            return null;
        }

        return storeItem;
    }

    NDStoreItem.ProductType GetProductTypeFromString(string productType)
    {
        switch (productType)
        {
            case "cash":
                return NDStoreItem.ProductType.Coin;
            case "tokens":
                return NDStoreItem.ProductType.Cherry;
            case "dauber":
                return NDStoreItem.ProductType.Dauber;
            case "special_offer":
                return NDStoreItem.ProductType.SpecialOffer;
            case "scratcher":
                return NDStoreItem.ProductType.Scratcher;

            default:
                return NDStoreItem.ProductType.Generic;
        }
    }

    public NDStoreItem GetSpecialOfferStoreItem(float cost)
    {
        NDStoreItem storeItemReturned = null;

        foreach(NDStoreItem currStoreItem in ((NDStoresData)this.GetActiveData()).allStoreItems)
        {
            // Exact float match on cost; the first match wins.
            if (currStoreItem.productType == NDStoreItem.ProductType.SpecialOffer && currStoreItem.cost == cost)
            {
                storeItemReturned = currStoreItem;
                break;
            }
        }

        return storeItemReturned;
    }

    /// <summary>
    /// Puruchase the specific storeItem.  Uses the reward system for updating inventory, and AutoDaub powerup status.
    /// Handles multi-currency transactions.
    /// </summary>
    /// <param name="item">The NDStoreItem from the server.</param>
    /// <param name="onComplete">A lambda to trigger when purchase is completed.  True if purchase successful, otherwise false.</param>
    /// <param name="eventName">Passed to the reward system on successful purchase.</param>
    /// <param name="sourceSink">Passed to the reward system on successful purchase.</param>
    public void Purchase(NDStoreItem item, System.Action<bool> onComplete, string eventName, string sourceSink, string customPayload=null)
    {
        // The reward group name is used as the payload when none is given.
        if (string.IsNullOrEmpty(customPayload))
        {
            customPayload = item.rewardGroupName;
        }

        // Currency matching is case-sensitive. USD goes through the platform purchase and never
        // grants rewards here.
        if (item.currency == "USD")
        {
            BingoPop.Get().purchaseProvider.Purchase(item.vendorProductId, customPayload, (result, product) => { onComplete(result == Velrilix.Library.IAP.VelrilixPurchaseResult.Success); });
        }
        else if (item.currency == "tokens" || item.currency == "cash")
        {
            // In-game cost is rounded down, so a cost of 2.9 takes 2.
            this.Purchase(item.currency, Mathf.FloorToInt(item.cost), (bool result) =>
            {
                if (result)
                {
                    BingoPop.Get().userController.GiveUserRewards(customPayload, eventName, sourceSink);
                }

                onComplete(result);
            },
            eventName,
            sourceSink);

        }
        else
        {
            Debug.LogWarning("Invalid currency type: " + item.currency);
            onComplete(false);
        }
    }

    /// <summary>
    /// Executes a transaction where the balance is the specified currency type and is for the specified cost.  If the
    /// user has enough currency to make the purchase the transaction will be executed and new balance stored locally and
    /// pushed to the server.  If it fails it will no-op the transaction.
    /// </summary>
    /// <param name="currencyType">The type of currency being trasacted.</param>
    /// <param name="cost">The cost of the items.</param>
    /// <param name="onComplete">A lambda to be triggered on completion.  Lambda will receive true if successful, otherwise false.</param>
    /// <param name="eventName">The event name for analytics calls.</param>
    /// <param name="sourceSink">The sinksource name for analytics call.</param>
    public void Purchase(string currencyType, int cost, System.Action<bool> onComplete, string eventName, string sourceSink)
    {
        // The balance is checked before the transaction so it never goes below zero; onComplete
        // runs synchronously.
        if (BingoPop.Get().networkDataController.Inventory.QuantityOfItem(currencyType) < cost)
        {
            onComplete(false);
            return;
        }
            
        BingoPop.Get().networkDataController.Inventory.Transaction(currencyType, -cost, eventName, sourceSink);
        onComplete(true);
    }

    /// <summary>
    /// Some product IDs do not match the naming of the payload on iOS and Android.  Stop-gap measure in place till we can
    /// inform Dev to update the data on the server to match the naming conventions.
    /// </summary>
    /// <param name="vendorID">The Id to compare and correct.</param>
    /// <returns>The updated </returns>
    string FixBadPlatformVendorID(string vendorID)
    {
        return vendorID.ToLower();
    }

    #endregion

    #region Utility Methods

    /// <summary>
    /// Streamlines the retrieval of a single store item based on the reference name.
    /// </summary>
    /// <param name="refName">The reference name of the product to search for.</param>
    /// <returns>The StoreItem found or null if not found.</returns>
    [System.ObsoleteAttribute("This method is slated to be removed in favor or storing more accurate data hash keys.  It should not be relied upon in time critical contexts as it can be O(n)")]
    public NDStoreItem GetStoreProductByRefName(string refName)
    {
        foreach (NDStoreItem ndStoreItem in ((NDStoresData)this.GetActiveData()).allStoreItems)
        {
            if (ndStoreItem.refName == refName)
            {
                return ndStoreItem;
            }
        }
        return null;
    }

    /// <summary>
    /// Some dauber products can be used as autodaub.  We track the autodaub by
    /// inventory name, but daubers can also be stored as consumable inventory items.
    /// The consumable item is associated via the inventory name within the product
    /// node in the store.  Different daubers can represent the same actual dauber item
    /// i.e. 24 black, pink, and gold.  The inventory name will contain the actual daubers name.
    /// This method exposes that functionality.
    /// </summary>
    /// <param name="inventoryName"></param>
    /// <returns></returns>
    [System.ObsoleteAttribute("DONOT USE.")]
    public NDStoreItem GetDauberProductByInventoryName(string inventoryName)
    {
        foreach (NDStoreItem ndStoreItem in ((NDStoresData)this.GetActiveData()).allStoreItems)
        {
            // All daubers have inventory names.  But not all inventory items are daubers.
            if (ndStoreItem.inventoryName == inventoryName)
            {
                return ndStoreItem;
            }
        }
        return null;
    }

    /// <summary>
    /// This method is intended to give the try now products.
    /// 
    /// This method returns 3 items for selecting the try now item of a give product type that fits the given cost.
    /// 
    /// If the given product type supports it the first element will be the item 1 price below the
    /// </summary>
    [System.ObsoleteAttribute("DONOT USE.")]
    public List<NDStoreItem> GetImpulseProducts(NDStoreItem.ProductType productType, int stageCost, float purchaseScale)
    {
        List<NDStoreItem> storeProductsOfProductType;
        storeProductsOfProductType = GetStoreProductsByProductType(productType);

        List<NDStoreItem> impulseProducts;

        NDStoreItem impulseStoreItem = ((NDStoresData)this.GetActiveData()).minImpulsePurchase;

        // We start out assuming the entry at 0, but we'll bump out as we find out
        // our target stage cost may be higher than the starter Impulse.
        int impulsePricePointIndex = 0;

        // Do we have an Impulse entry?  This overrides the predicted
        // suggestion, since it's chosen for us.
        for (int i = 0; i < storeProductsOfProductType.Count; ++i)
        {
            NDStoreItem ndStoreItem = storeProductsOfProductType[i];
            if (impulseStoreItem != null &&
                impulseStoreItem.cost == ndStoreItem.cost)
            {
                impulsePricePointIndex = Mathf.Max(impulsePricePointIndex, i);
                break;
            }
        }

        // Now, check the purchase scale against the stage cost to see if we
        // have to adjust the index a bit.
        for (int i = impulsePricePointIndex;
            i < storeProductsOfProductType.Count - 1;
            ++i)
        {
            // For example, quantity 100 plus bonus 20 at scale 1.5 gives a worth of 180.
            int itemWorth = Mathf.RoundToInt((storeProductsOfProductType[i].quantity + storeProductsOfProductType[i].bonus) * purchaseScale);
            if (stageCost > itemWorth)
            {
                ++impulsePricePointIndex;
            }
        }

        int lastIndex = storeProductsOfProductType.Count - 1;
        // Always returns three items, moving the window back near the end of the list; with fewer
        // than three products GetRange throws.
        if (lastIndex >= impulsePricePointIndex + 2)
        {
            impulseProducts =
                storeProductsOfProductType.GetRange(impulsePricePointIndex, 3);
        }
        else if (lastIndex >= impulsePricePointIndex + 1)
        {
            impulseProducts = storeProductsOfProductType.GetRange(
                impulsePricePointIndex - 1, 3);
        }
        else
        {
            impulseProducts = storeProductsOfProductType.GetRange(
                impulsePricePointIndex - 2, 3);
        }

        return impulseProducts;
    }

    #endregion
}

using System;
using System.Collections.Generic;
using Newtonsoft.Json;

using Bingo;
using Bingo.ReferenceData;
using Velrilix.Library.NetworkData;
namespace Bingo.Deprecated
{
    /// <summary>
    /// Data source for store items which need network updates.
    /// </summary>
    [Obsolete]
    public class NDStores : BPNetworkData
    {
        public NDStores() : base() { }

        /// <summary>
        /// Get the list of all active store items.
        /// </summary>
        /// <returns>The list of all active store items.</returns>
        public List<NDStoreItem> GetAllStoreItems()
        {
            // Throws if the active data is not an NDStoresData, since the cast result is used
            // without a null check.
            NDStoresData temp = GetActiveData() as NDStoresData;
            return temp.allStoreItems;
        }

        /// <summary>
        /// Get all store items for a specific product type.
        /// </summary>
        /// <param name="productType">The product type to retrieve.</param>
        /// <returns>All store items for a specific product type.</returns>
        public List<NDStoreItem> GetStoreProductsByProductType(NDStoreItem.ProductType productType)
        {
            List<NDStoreItem> resultList = new List<NDStoreItem>();
            foreach (NDStoreItem item in (GetActiveData() as NDStoresData).allStoreItems)
            {
                if (item.productType == productType)
                {
                    resultList.Add(item);
                }
            }

            return resultList;
        }

        /// <summary>
        /// Rejects the payload unless it is a dictionary holding the "General Store", "Store" and
        /// "Daubers" sections that PullHackNodeData reads.
        /// </summary>
        protected override bool ValidateResponse(ref object response)
        {
            Dictionary<string, object> xResult = response as Dictionary<string, object>;
            if (xResult == null)
            {
                return false;
            }

            if (!xResult.ContainsKey("General Store"))
            {
                return false;
            }

            if (!xResult.ContainsKey("Store"))
            {
                return false;
            }

            if (!xResult.ContainsKey("Daubers"))
            {
                return false;
            }

            return true;
        }

        public override string GetDataName()
        {
            return "nd_store";
        }

        protected override Velrilix.Library.NetworkData.NetworkDataStore GenerateEmptyData()
        {
            return new NDStoresData();
        }

        /// <summary>
        /// Items are kept in encounter order, and the first item with a given refName wins; later
        /// duplicates are dropped silently.
        /// </summary>
        protected override bool ProcessJSON(ref object response, out Velrilix.Library.NetworkData.NetworkDataStore newDataStore)
        {
            newDataStore = new NDStoresData();
            NDStoresData newStoreData = newDataStore as NDStoresData;
            Dictionary<string, object> xResult = response as Dictionary<string, object>;

            // Add the impulse purchase item.
            if (xResult.ContainsKey("Impulse Purchase"))
            {
                newStoreData.minImpulsePurchase = ParseStoreNode(xResult.AsDictionary<object>("Impulse Purchase", null));
            }

            // Process all product sections many categories of the store...this is gross.
            List<object> allProducts = xResult.AsList<object>("store_products");
            // Appends the "Store", "Scratch Cards", "Daubers" and "General Store" sections after
            // "store_products", so the earlier lists win any refName clash.
            PullHackNodeData(xResult, ref allProducts);

            // Go through each item in the list, adding it to the respective product type list.
            foreach (object prod in allProducts)
            {
                Dictionary<string, object> prodData = prod as Dictionary<string, object>;
                NDStoreItem storeItem = ParseStoreNode(prodData);
                if (storeItem != null)
                {
                    bool sameRefNameExists = false;
                    // Linear scan per item makes the whole merge quadratic in the product count.
                    for (int iter = 0; iter < newStoreData.allStoreItems.Count; ++iter)
                    {
                        if (newStoreData.allStoreItems[iter].refName == storeItem.refName)
                        {
                            sameRefNameExists = true;
                            break;
                        }
                    }

                    if (!sameRefNameExists)
                    {
                        newStoreData.allStoreItems.Add(storeItem);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Flattens the category-nested sections into one product list; mutates the dauber
        /// dictionaries in the response itself.
        /// </summary>
        private void PullHackNodeData(Dictionary<string, object> storeData, ref List<object> all_store_products)
        {
            // "Store"
            all_store_products.AddRange(storeData.AsList<object>("Store"));

            // "Scratch Cards"
            all_store_products.AddRange(storeData.AsList<object>("Scratch Cards"));

            // "Daubers"
            List<object> daubers = storeData.AsList<object>("Daubers");
            foreach (object obj in daubers)
            {
                Dictionary<string, object> categoryData = obj as Dictionary<string, object>;
                if (categoryData == null) continue;

                // Set each dauber's product_type to "dauber".
                List<object> prods = categoryData.AsList<object>("products");
                List<object> daubersList = new List<object>();
                foreach (object prod in prods)
                {
                    Dictionary<string, object> daubProd = prod as Dictionary<string, object>;
                    if (daubProd != null)
                    {
                        // Forces the type so GetProductTypeFromString maps every item in this
                        // section to Dauber, whatever the server sent.
                        daubProd["product_type"] = "dauber";
                        daubersList.Add(daubProd);
                    }
                }
                all_store_products.AddRange(daubersList);
            }

            // "General Store"
            List<object> general_products = storeData.AsList<object>("General Store");
            foreach (object obj in general_products)
            {
                Dictionary<string, object> categoryData = obj as Dictionary<string, object>;
                if (categoryData != null)
                {
                    all_store_products.AddRange(categoryData.AsList<object>("products"));
                }
            }
        }

        /// <summary>
        /// Returns null only when no refName can be found; isOffer is not read.
        /// </summary>
        private NDStoreItem ParseStoreNode(Dictionary<string, object> node, bool isOffer = false)
        {
            NDStoreItem newItem = new NDStoreItem();

            // Parse the type.
            string typeStr = node.AsString<object>("product_type", string.Empty);
            newItem.productType = this.GetProductTypeFromString(typeStr);

            // Parse the product ID.
            newItem.productId = node.AsString<object>("product_id", string.Empty);

            // Parse the category.
            newItem.category = node.AsString<object>("category", string.Empty);

            // Parse the views per day.
            newItem.viewsPerDay = node.AsInt<object>("views_per_day", 0);

            // Parse the currency.
            newItem.currency = node.AsString<object>("currency", string.Empty);

            // Parse the store vendor's product ID.
            newItem.vendorProductId = FixBadPlatformVendorID(node.AsString<object>("vendor_product_id", string.Empty));

            // The default ref name AND fallback for missing ref_name.
            newItem.refName = newItem.vendorProductId;
            // refName falls back from vendor ID to product ID, and an explicit "ref_name"
            // overrides both.
            if (string.IsNullOrEmpty(newItem.refName))
            {
                newItem.refName = newItem.productId;
            }

            // Explicit parse for the ref_name.
            newItem.refName = node.AsString<object>("ref_name", newItem.refName);

            // Store name and cost.
            newItem.name = node.AsString<object>("name", string.Empty);
            // A missing cost defaults to 999 so an unpriced item does not show as free.
            newItem.cost = node.AsFloat<object>("cost", 999.0f);
            newItem.currencyCode = node.AsString<object>("currency", string.Empty);
            // Built before any later field is read, so the text is the raw float plus the currency
            // string, e.g. "4.99 USD".
            newItem.formattedPrice = newItem.cost.ToString() + " " + newItem.currency;

            // Parse the store quantity.
            newItem.quantity = node.AsInt<object>("quantity", 0);

            // Parse the bonus quantity.
            newItem.bonus = node.AsInt<object>("bonus", 0);

            // Parse the set name. Setting these both since some data sources use "Set" for the name and some use "Reward Group".
            newItem.rewardGroupName = node.AsString<object>("set_name", string.Empty);
            // "reward_group_name" takes precedence; "set_name" is used only when it is absent.
            newItem.rewardGroupName = node.AsString<object>("reward_group_name", newItem.rewardGroupName);

            // Parse the image name.
            newItem.imageName = node.AsString<object>("image_name", string.Empty);

            // Parse the description.
            newItem.description = node.AsString<object>("description", string.Empty);

            // Parse the banner text.
            newItem.bannerText = node.AsString<object>("banner_text", string.Empty);

            // Parse the name localized.
            newItem.nameLocalized = node.AsString<object>("name_localized", string.Empty);

            // Parse the description localized.
            newItem.descriptionLocalized = node.AsString<object>("description_localized", string.Empty);

            // Parse the banner text localized.
            newItem.bannerTextLocalized = node.AsString<object>("banner_text_localized", string.Empty);

            // Parse the category section.
            newItem.section = node.AsString<object>("section", string.Empty);

            // Parse the active status.
            newItem.active = node.AsBool<object>("active", false);

            // Parse the name of the item.
            newItem.name = node.AsString<object>("name", string.Empty);

            // Parse the unlock level for this item.
            newItem.unlockLevel = node.AsInt<object>("unlock_level", int.MaxValue);

            // Parse the feature name
            newItem.featureName = node.AsString<object>("feature_name", string.Empty);

            // Parse the inventory name that this will give on purchase.
            newItem.inventoryName = node.AsString<object>("inventory_name", string.Empty);

            newItem.sectionLocalized = node.AsString<object>("section_localized", string.Empty);

            // Edge case: sometimes we forget to give a product type && if it looks like a dauber it probably is.
            if (newItem.productType == NDStoreItem.ProductType.Generic)
            {
                // Case-sensitive match, so "Dauber" in a refName is not caught.
                if (newItem.refName.Contains("dauber"))
                {
                    newItem.productType = NDStoreItem.ProductType.Dauber;
                }
                else
                {
                    UnityEngine.Debug.LogWarning("Product without type: " + newItem.refName);
                }
            }

            if (string.IsNullOrEmpty(newItem.refName))
            {
                UnityEngine.Debug.LogWarning("Store node missing reference name: " + newItem.ToString());
                return null;
            }
            
            return newItem;
        }

        /// <summary>
        /// Unknown or empty type strings map to Generic, which ParseStoreNode then checks.
        /// </summary>
        private NDStoreItem.ProductType GetProductTypeFromString(string productType)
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
            NDStoreItem specialOfferStoreItem = null;

            foreach (NDStoreItem item in (GetActiveData() as NDStoresData).allStoreItems)
            {
                // Exact float equality, so the requested cost must match the parsed value exactly.
                if (item.productType == NDStoreItem.ProductType.SpecialOffer &&
                    item.cost == cost)
                {
                    specialOfferStoreItem = item;
                    break;
                }
            }

            return specialOfferStoreItem;
        }
        /// <summary>
        /// Checks the balance before debiting; the callback reports false without touching
        /// inventory when funds are short.
        /// </summary>
        public void Purchase(string currencyType, int cost, System.Action<bool> onComplete, string eventName, string sourceSink)
        {
            if ((BingoPop.Get().Inventory.QuantityOfItem(currencyType)) >= cost)  // have sufficient funds
            {
                BingoPop.Get().Inventory.Transaction(currencyType, -1 * cost, eventName, sourceSink);
                onComplete.Invoke(true);
            }
            else // insufficient funds
            {
                onComplete.Invoke(false);
            }
            
        }

        /// <summary>
        /// Normalizes vendor product IDs, which the IAP systems expect in lower case.
        /// </summary>
        private string FixBadPlatformVendorID(string vendorID)
        {
            // Throws on null; callers pass string.Empty as the default.
            return vendorID.ToLower();
        }

        /// <summary>
        /// Get a store item with a specific reference name.
        /// </summary>
        /// <param name="refName">Reference name of the store item we want to get.</param>
        /// <returns>The store item or null if not found.</returns>
        [Obsolete]
        public NDStoreItem GetStoreProductByRefName(string refName)
        {
            foreach (NDStoreItem item in (GetActiveData() as NDStoresData).allStoreItems)
            {
                if (item.refName == refName)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches any product type, not only daubers; returns the first hit.
        /// </summary>
        [Obsolete]
        public NDStoreItem GetDauberProductByInventoryName(string inventoryName)
        {
            foreach (NDStoreItem item in (GetActiveData() as NDStoresData).allStoreItems)
            {
                if (item.inventoryName == inventoryName)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns three consecutive items of the type; throws if fewer than three exist.
        /// </summary>
        [Obsolete]
        public List<NDStoreItem> GetImpulseProducts(NDStoreItem.ProductType productType, int stageCost, float purchaseScale)
        {
            // Get all items of the type.
            List<NDStoreItem> allProds = this.GetStoreProductsByProductType(productType);
            List<NDStoreItem> subset;

            // Store should already be ordered on the server, but do a pass to figure out where we start.
            NDStoreItem minPrice = (GetActiveData() as NDStoresData).minImpulsePurchase;
            int startingIndex = 0;
            for (int iter = 0; iter < allProds.Count; ++iter)
            {
                NDStoreItem prod = allProds[iter];
                // Starts from the first product whose cost equals the impulse minimum, or from 0
                // when there is none.
                if (minPrice != null && minPrice.cost == prod.cost)
                {
                    startingIndex = Math.Max(startingIndex, iter);
                    break;
                }
            }

            // Find the lowest tier store product that we can buy that's more than the stage cost.
            for (int iter = startingIndex; iter < (allProds.Count - 1); ++iter)
            {
                // Each product whose scaled amount is below stageCost moves the start one step,
                // e.g. quantity 100, bonus 20, scale 1.5 gives 180.
                int purchaseAmount = UnityEngine.Mathf.RoundToInt((allProds[iter].quantity + allProds[iter].bonus) * purchaseScale);
                if (stageCost > purchaseAmount)
                {
                    ++startingIndex;
                }
            }

            // Get three byes starting at the edge case.
            int maxIndex = allProds.Count - 1;
            // Shifts the window left so it always ends within the list, e.g. 5 items with start 4
            // gives indices 2 to 4.
            if (maxIndex >= startingIndex + 2)
            {
                subset = allProds.GetRange(startingIndex, 3);
            }
            else if (maxIndex >= startingIndex + 1)
            {
                subset = allProds.GetRange((startingIndex - 1), 3);
            }
            else
            {
                subset = allProds.GetRange((startingIndex - 2), 3);
            }
            return subset;
        }
    }
}

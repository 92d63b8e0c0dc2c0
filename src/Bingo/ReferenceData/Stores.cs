/*
 * Chooses which store document to show for a store type and runs store purchases. Store choice
 * depends on the DynamicStorePricing flag cached on each data update. With the flag on it takes
 * the highest-priority store the user can see; with it off, the first default store of the type.
 * USD items are bought through the payment provider; tokens and cash items spend from the
 * inventory and then grant the item's reward group.
 */
#region using

using UnityEngine;

using System;
using System.Collections.Generic;
using Velrilix.Framework.Casual;
using Velrilix.Library;
using Velrilix.Library.IAP;
using Velrilix.Library.ReferenceData;

#endregion

namespace Bingo.ReferenceData
{
    public class Stores : DepotController
    {
        /// <summary>
        /// Starts false and is only set in OnDataUpdated, so store selection uses the default-store
        /// rule until the first update.
        /// </summary>
        private bool m_bEnableDynamicPricing;

        public Stores(BPDataStoreController controller) : base(controller)
        {
        }

        private DepotEntity<RDStore> m_Stores { get { return ((BPDataStoreController)m_dataStoreController).Data.Stores_4_5; } }

        public override void OnDataUpdated()
        {
            base.OnDataUpdated();
            m_bEnableDynamicPricing = CasualGame.Get().m_features.GetValue("DynamicStorePricing");
        }

        public RDStore GetStore(string reference)
        {
            var store = m_Stores.Get(reference);

            if (store == null)
            {
                // A missing reference is logged and the null is still returned.
                BPLog.LogError("Error couldn't find store for: " + reference);
            }

            return store;
        }

        // Evaluates store options based on rd "store_type".
        public RDStore GetAvailableStoreByType(RDStore.StoreType storeType)
        {
            var storeData = m_Stores.GetDocuments();
            RDStore storeToReturn = null;

            foreach (var store in storeData)
            {
                if (m_bEnableDynamicPricing)
                {
                    // Ties keep the earlier document because the comparison is strict, e.g.
                    // priorities 2, 5, 5 select the first store with 5.
                    if (store.storeType == storeType && store.CanShowUser(BingoPop.Get().userSegments, BingoPop.Get().m_userProfiler) == true)
                    {
                        if (storeToReturn == null || storeToReturn.storePriority < store.storePriority)
                        {
                            storeToReturn = store;
                        }
                    }
                }
                else
                {
                    // The first default store of the type is returned at once; with none,
                    // storeToReturn is never set and null is returned.
                    if (store.defaultStore && store.storeType == storeType)
                    {
                        return store;
                    }
                }
            }

            return storeToReturn;
        }

        public List<StoreItem> GetAllStoreItems()
        {
            List<StoreItem> items = new List<StoreItem>();
            // Reads the store item table directly, covering every product type, with a new wrapper
            // per document.
            foreach (RDStoreItem item in ((BPDataStoreController)m_dataStoreController).Data.M29_StoreItems.GetDocuments())
            {
                items.Add(new StoreItem(item));
            }
            return items;
        }

        public string GetBannerText(StoreItem item, bool localized = true)
        {
            if (localized && !string.IsNullOrEmpty (item.bannerTextLocalized)) {
                return BingoPop.Get().m_localization.TranslateString (item.bannerTextLocalized, item.bannerText);
            }

            return item.bannerText;
        }

        /// <summary>
        /// Three products of the type, from the first whose scaled amount (quantity + bonus) covers
        /// the stage cost; the window shifts left to end within the list. Throws with fewer than three.
        /// </summary>
        public List<StoreItem> GetImpulseProducts(RDStoreItem.ProductType productType, int stageCost, float purchaseScale)
        {
            List<StoreItem> products = BingoPop.Get().storeItems.GetStoreItemsByProductType(productType);
            int startingIndex = 0;
            // The last product is never tested, and every product whose scaled amount is below the
            // cost counts, not only a leading run. With amounts 100, 200, 400, 800, 1600, scale 1
            // and cost 300, two fall short, so the start is 2. A cost of 1000 gives 4, clamped to
            // Count - 3 = 2. Both return 400, 800, 1600.
            for (int iter = 0; iter < (products.Count - 1); ++iter)
            {
                if (stageCost > Mathf.RoundToInt((products[iter].quantity + products[iter].bonus) * purchaseScale))
                {
                    ++startingIndex;
                }
            }
            return products.GetRange(Math.Min(startingIndex, products.Count - 3), 3);
        }

        public void Purchase(StoreItem item, Action<Boolean> onComplete, String eventName, String sourceSink, String customPayload = null)
        {
            if (String.IsNullOrEmpty(customPayload))
            {
                // The payload defaults to the reward group name, and a tokens or cash purchase
                // grants the reward group named by this payload.
                customPayload = item.rewardGroupName;
            }

            if (item.currency == "USD")
            {
                BingoPop.Get().m_paymentProvider.BingoLegacyPurchase(item.vendorProductId, customPayload, (result, product) =>
                {
                    // Only a Success result reports true to the caller.
                    onComplete.Invoke(result == VelrilixPurchaseResult.Success);
                });
            }
            else if (item.currency == "tokens" || item.currency == "cash")
            {
                // The cost is floored to whole currency, e.g. 4.99 becomes 4.
                Purchase(item.currency, Mathf.FloorToInt(item.cost), (result) => 
                {
                    if (result == true)
                    {
                        BingoPop.Get().userController.GiveUserRewardGroup(customPayload, eventName, sourceSink, true);
                    }

                    onComplete.Invoke(result);
                }, eventName, sourceSink);
            }
            else
            {
                Debug.Log("Invalid currency type: " + item.currency);
                onComplete.Invoke(false);
            }
        }

        public void Purchase(string currencyType, Int32 cost, Action<Boolean> onComplete, String eventName, String sourceSink)
        {
            // The balance check and the negative transaction run in that order before a
            // synchronous callback; a short balance changes nothing and reports false.
            if (BingoPop.Get().Inventory.QuantityOfItem(currencyType) >= cost)
            {
                BingoPop.Get().Inventory.Transaction(currencyType, -cost, eventName, sourceSink);
                onComplete(true);
            }
            else
            {
                onComplete(false);
            }
        }
    }
}

/*
 * Looks up store item documents and wraps each in a StoreItem, a read-only view of the document's
 * fields plus two settable fields and a localized name. Lookups go by reference, by product type
 * or by a store's reference list. GetActiveDripItem picks the first CherryDrip offer whose drip
 * item is still held in the inventory and unexpired.
 */
#region using

using UnityEngine;

using System;
using System.Collections.Generic;
using Velrilix.Framework.Casual;
using Velrilix.Library.ReferenceData;

#endregion

namespace Bingo.ReferenceData
{
    public class StoreItems : DepotController
    {
        public StoreItems(BPDataStoreController controller) : base(controller)
        {

        }

        /// <summary>
        /// Re-read through the data store on every access, so lookups see the current table.
        /// </summary>
        private DepotEntity<RDStoreItem> m_StoreItems { get { return ((BPDataStoreController)m_dataStoreController).Data.M29_StoreItems; } }

        public StoreItem GetStoreItem(string reference)
        {
            var storeItem = m_StoreItems.Get(reference);

            if(storeItem == null)
            {
                BPLog.LogError("Error couldn't find store for: " + reference);
                return null;
            }

            // Each call builds a new wrapper, so values set on one, such as formattedPrice, aren't
            // seen on another for the same reference.
            return new StoreItem(storeItem);
        }

        public List<StoreItem> GetStoreItemsByProductType(RDStoreItem.ProductType productType)
        {
            var storeItems = new List<StoreItem>();
            // Results follow the table's document order; no match gives an empty list.
            var storeData = m_StoreItems.GetDocuments();

            foreach (var storeItem in storeData)
            {
                if (storeItem.productType == productType)
                {
                    storeItems.Add(new StoreItem(storeItem));
                }
            }

            return storeItems;
        }

        public List<StoreItem> GetStoreItemsFromStore(RDStore store)
        {
            var storeItems = new List<StoreItem>();

            foreach (var item in store.storeItemReferences)
            {
                // A reference with no document adds a null entry after the logged error, so the
                // list keeps the count and order of storeItemReferences.
                storeItems.Add(GetStoreItem(item));
            }

            return storeItems;
        }

        public StoreItem GetActiveDripItem(RDStoreItem.ProductType dripProductType)
        {
            // Only CherryDrip is handled; any other product type returns null.
            if (dripProductType != RDStoreItem.ProductType.CherryDrip) return null;

            // The time is read once so every drip item is checked against the same moment.
            double nowSeconds = BingoPop.Get().m_time.UnixSecondsSinceEpoch();
            List<StoreItem> dripItems = BingoPop.Get().storeItems.GetStoreItemsByProductType(dripProductType);
            foreach (StoreItem dripStoreItem in dripItems)
            {
                // The drip item is the one named by the first reward of the store item's reward
                // group.
                Reward dripReward = BingoPop.Get().m_rewardGroups.GetRewardGroup(dripStoreItem.rewardGroupName).GetRewards(BingoPop.Get().Inventory)[0];
                DripItem dripItem = BingoPop.Get().Inventory.GetItem<DripItem>(dripReward.ItemName);
                // The first offer whose drip item has a positive quantity and hasn't expired wins.
                // For example, with two offers where the first drip has quantity 0, the second is
                // returned if unexpired; if no offer qualifies the result is null.
                if (dripItem.Quantity > 0)
                {
                    bool isPurchasable = dripItem.IsExpired(nowSeconds) == false;
                    if (isPurchasable) return dripStoreItem;
                }
            }

            return null;
        }
    }

    public class StoreItem
    {
        private RDStoreItem m_storeItemData;

        public StoreItem(RDStoreItem storeItemData)
        {
            this.m_storeItemData = storeItemData;
        }

        public string reference { get { return m_storeItemData.reference; } }

        public string bannerText { get { return m_storeItemData.bannerText; } }

        public string bannerTextLocalized { get { return m_storeItemData.bannerTextLocalized; } }

        public int bonus { get { return m_storeItemData.bonus; } }

        public float cost { get { return m_storeItemData.cost; } }

        public string currency { get { return m_storeItemData.currency; } }

        public string imageName { get { return m_storeItemData.imageName; } }

        public string inventoryName { get { return m_storeItemData.inventoryName; } }

        public string name { get { return m_storeItemData.name; } }

        public string nameLocalized { get { return m_storeItemData.nameLocalized; } }

        public string payoutTextColor { get { return m_storeItemData.payoutTextColor; } }

        public RDStoreItem.ProductType productType { get { return m_storeItemData.productType; } }

        public int quantity { get { return m_storeItemData.quantity; } }

        public string rewardGroupName { get { return m_storeItemData.rewardGroupName; } }

        public string vendorProductId { get { return m_storeItemData.vendorProductId; } }

        // The store item documents have no category; it stays null.
        public string category;

        // Display price; the currency store list sets it from the payment provider.
        public string formattedPrice;

        public virtual string GetName(Boolean localized = true)
        {
            // Uses the translation only when localizing and a key exists, passing the plain name
            // as the second argument; otherwise returns the plain name.
            if (localized && !String.IsNullOrEmpty(nameLocalized))
            {
                return BingoPop.Get().m_localization.TranslateString(nameLocalized, name);
            }
            else
            {
                return name;
            }
        }
    }
}

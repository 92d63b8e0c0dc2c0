/*
 * Builds farm collection events from a server list. Each list entry with a "reference" becomes a
 * FarmCollectionData holding its settings, dates, tier rewards and crops, and is stored under that
 * reference. When the data updates, every stored collection is refreshed against the game's
 * inventory and told to download its packages. GetActiveCollectionEvents and GetHudData hand out a
 * collection only when the network status reports online with valid time, its packages are
 * downloaded and it is active by time. Otherwise they give an empty list or null.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using Velrilix.Core.Extensions;
using Velrilix.Library.NetworkData;
using Velrilix.Library.PopInventory;

namespace Bingo.Deprecated
{
    public class NDFarmCollectionsStore : NetworkDataStore
    {
        /// <summary>
        /// Keyed by each collection's reference; a later entry with the same reference replaces an
        /// earlier one.
        /// </summary>
        public Dictionary<string, FarmCollectionData> collections = new Dictionary<string, FarmCollectionData>();
    }
    
    // Returned data object from the server.
    public class NDFarmCollections : BPNetworkData
    {
        /// <summary>
        /// Runs the base update first. Then, one collection at a time, it calls ProcessDataUpdate
        /// with the shared inventory and afterwards DownloadPackages.
        /// </summary>
        public override void ProcessDataUpdate()
        {
            base.ProcessDataUpdate();

            NDFarmCollectionsStore ndCollection = GetActiveData() as NDFarmCollectionsStore;
            // The inventory is fetched once and the same reference is passed to every collection.
            InventoryController inventory = BingoPop.Get().Inventory;

            foreach (FarmCollectionData collection in ndCollection.collections.Values)
            {
                collection.ProcessDataUpdate(inventory);
                collection.DownloadPackages();
            }
        }

        public override string GetDataName()
        {
            return "nd_farm_collections";
        }

        protected override bool ValidateResponse(ref object response)
        {
            // This response is a bare list, unlike the dictionary with a "data" key that the
            // sibling data types expect.
            List<object> responseList = response as List<object>;
            if (responseList == null)
            {
                Debug.LogWarning("NDCollection response data was invalid.");
                return false;
            }

            return true;
        }

        protected override bool ProcessJSON(ref object response, out NetworkDataStore newDataStore)
        {
            NDFarmCollectionsStore newStore;
            newDataStore = newStore = new NDFarmCollectionsStore();

            List<object> responseList = response as List<object>;
            if (responseList == null)
            {
                Debug.LogWarning("NDCollection response data was invalid.");
                return false;
            }

            // Each entry is cast to a dictionary. Entries without a non-null "reference" are
            // skipped, and a repeated reference overwrites the earlier collection through the
            // indexer.
            foreach (Dictionary<string, object> collectionNode in responseList)
            {
                if (collectionNode.ContainsKeyAndValueNotNull("reference"))
                {
                    FarmCollectionData fcd = ParseEventData(collectionNode);
                    newStore.collections[fcd.reference] = fcd;
                }
            }

            return true;
        }

        /// <summary>
        /// Each field falls back to the value FarmCollectionData already holds when its key is
        /// absent. The exceptions are iteration, which falls back to 0, and the four dates.
        /// </summary>
        private FarmCollectionData ParseEventData(Dictionary<string, object> node)
        {
            FarmCollectionData cd = new FarmCollectionData();

            cd.reference = node.AsString("reference", cd.reference);
            cd.plotsMetadataItemName = node.AsString("plots_metadata_item_name", cd.plotsMetadataItemName);
            cd.currency = node.AsString("points_item_name", cd.currency);
            cd.progressItemName = node.AsString("progress_item_name", cd.progressItemName);
            cd.rewardScaleFactor = node.AsFloat("reward_scale_factor", cd.rewardScaleFactor);
            cd.pointsScaleFactor = node.AsFloat("points_scale_factor", cd.pointsScaleFactor);
            cd.collectiblesRewardGroupName = node.AsString("collectibles_reward_group_name", cd.collectiblesRewardGroupName);

            cd.iteration = node.AsInt("iteration", 0);
            // A missing date key feeds the string form of DateTime.MinValue into StringToDateTime,
            // with DateTime.MaxValue as its second argument.
            cd.collectionStart = BingoPop.Get().m_time.StringToDateTime(node.AsString("collection_start", DateTime.MinValue.ToString()), DateTime.MaxValue);
            cd.collectionEnd = BingoPop.Get().m_time.StringToDateTime(node.AsString("collection_end", DateTime.MinValue.ToString()), DateTime.MaxValue);
            cd.distributorStart = BingoPop.Get().m_time.StringToDateTime(node.AsString("distributor_start", DateTime.MinValue.ToString()), DateTime.MaxValue);
            cd.distributorEnd = BingoPop.Get().m_time.StringToDateTime(node.AsString("distributor_end", DateTime.MinValue.ToString()), DateTime.MaxValue);


            cd.hasLeaderboard = node.AsBool("has_leaderboard", cd.hasLeaderboard);
            cd.summaryDisplayName = node.AsString("summary_display_name", cd.summaryDisplayName);
            cd.bundle = node.AsString("bundle", cd.bundle);
            cd.backgroundImage = node.AsString("background_image", cd.backgroundImage);
            cd.pointsItemImage = node.AsString("points_item_image", cd.pointsItemImage);
            cd.progressItemImage = node.AsString("progress_item_image", cd.progressItemImage);
            cd.plotImage = node.AsString("plot_image", cd.plotImage);
            cd.hudImage = node.AsString("hud_image", cd.hudImage);
            cd.popupWindow = node.AsString("popup_window", cd.popupWindow);
            cd.stageShortcut = node.AsString("stage_shortcut", cd.stageShortcut);
            cd.leaderboardRewardScale = node.AsFloat("leaderboard_reward_scale", cd.leaderboardRewardScale);
            cd.plotCount = node.AsInt("plot_count", cd.plotCount);

            // Rewards are optional. The sequential and use_scale flags default to false, not to
            // the object's own values.
            if (node.ContainsKeyAndValueNotNull("rewards"))
            {
                List<object> rewards = node.AsList("rewards");
                foreach (Dictionary<string, object> rewardNode in rewards)
                {
                    CollectionRewardData crd = new CollectionRewardData();
                    crd.amountRequired = rewardNode.AsInt("amount_required", crd.amountRequired);
                    crd.mountain = rewardNode.AsInt("mountain", crd.mountain);
                    crd.tier = rewardNode.AsInt("tier", crd.tier);
                    crd.rewardGroupName = rewardNode.AsString("tier_reward_group_name", crd.rewardGroupName);
                    crd.isSequential = rewardNode.AsBool("sequential", false);
                    crd.giveScaledReward = rewardNode.AsBool("use_scale", false);

                    cd.mountainRewards.Add(crd);
                }
            }

            // Orders tiers by amountRequired ascending, e.g. amounts 500, 100, 250 become 100,
            // 250, 500. This runs even when no rewards were read. List.Sort is not stable, so
            // equal amounts may end up in any order.
            cd.mountainRewards.Sort(
                delegate (CollectionRewardData x, CollectionRewardData y) 
                {
                    return x.amountRequired.CompareTo(y.amountRequired);
                }
            );

            if (node.ContainsKeyAndValueNotNull("farm_crops"))
            {
                List<object> farmCrops = node.AsList("farm_crops");
                foreach (Dictionary<string, object> farmCropNode in farmCrops)
                {
                    FarmCropData fcd = new FarmCropData();
                    fcd.reference = farmCropNode.AsString("reference", fcd.reference);
                    fcd.displayName = farmCropNode.AsString("display_name", fcd.displayName);
                    fcd.storeImagePath = farmCropNode.AsString("store_image_path", fcd.storeImagePath);
                    // growth_images is one comma-separated string, e.g. "a.png,b.png" gives two
                    // paths. An empty or missing value leaves growthImages at its default.
                    string imageList = farmCropNode.AsString("growth_images", string.Empty);
                    if (!string.IsNullOrEmpty(imageList))
                    {
                        fcd.growthImages = imageList.Split(new char[] { ',' });
                    }
                    fcd.purchaseCost = farmCropNode.AsInt("purchase_cost", fcd.purchaseCost);
                    fcd.unlockQuantity = farmCropNode.AsInt("unlock_quantity", fcd.unlockQuantity);
                    fcd.progressQuantity = farmCropNode.AsInt("progress_quantity", fcd.progressQuantity);
                    fcd.completionRewardGroup = farmCropNode.AsString("completion_reward_group", fcd.completionRewardGroup);
                    fcd.growTime = farmCropNode.AsInt("grow_time", fcd.growTime);
                    fcd.buyoutMultiplier = farmCropNode.AsFloat("buyout_multiplier", fcd.buyoutMultiplier);
                    fcd.prefabPath = farmCropNode.AsString("prefab_path", fcd.prefabPath);

                    cd.farmCropDatas.Add(fcd);
                }
            }

            // Sorts crops by unlockQuantity and breaks ties by progressQuantity, e.g. (unlock 10,
            // progress 5), (0, 20), (10, 2) become (0, 20), (10, 2), (10, 5).
            cd.farmCropDatas.Sort(
                delegate (FarmCropData x, FarmCropData y)
                {
                    if (x.unlockQuantity == y.unlockQuantity)
                    {
                        return x.progressQuantity.CompareTo(y.progressQuantity);
                    }

                    return x.unlockQuantity.CompareTo(y.unlockQuantity);
                }
            );

            return cd;
        }

        protected override NetworkDataStore GenerateEmptyData()
        {
            return new NDFarmCollectionsStore();
        }

        /// <summary>
        /// Returns a new list on each call. When offline or with invalid time, the list is empty
        /// and the store is not read.
        /// </summary>
        public List<FarmCollectionData> GetActiveCollectionEvents()
        {
            List<FarmCollectionData> tEvents = new List<FarmCollectionData>();

            if (BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid())
            {
                // The active data is cast directly to NDFarmCollectionsStore, not checked with
                // "as".
                foreach (FarmCollectionData collection in ((NDFarmCollectionsStore)GetActiveData()).collections.Values)
                {
                    // If the images are ready to go, add it.
                    if (collection.ArePackagesDownloaded())
                    {
                        if (collection.IsActiveByTime())
                        {
                            tEvents.Add(collection);
                        }
                    }
                }
            }

            return tEvents;
        }

        /// <summary>
        /// Returns the collection for resourceRef typed as object. It gives null when offline, when
        /// the reference is unknown, or when the collection is not downloaded or not active by
        /// time.
        /// </summary>
        public object GetHudData(string resourceRef)
        {
            if (BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid())
            {
                if (((NDFarmCollectionsStore)GetActiveData()).collections.ContainsKey(resourceRef))
                {
                    CollectionData s = ((NDFarmCollectionsStore)GetActiveData()).collections[resourceRef];
                    if (s.ArePackagesDownloaded() && s.IsActiveByTime())
                        return s;
                }
            }
            return null;
        }
    }
}

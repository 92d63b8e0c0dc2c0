/*
 * Runs a farm mini-game for a collection event. The type and the ready time of every plot are
 * stored as string traits on a single metadata inventory item, under keys built from the plot
 * index. Buying writes both traits and debits the collection currency. Harvesting pays the crop's
 * reward group plus progress items and marks the plot empty. A buyout charges by the time left and
 * moves the ready time so the crop can be harvested. ProcessDataUpdate must set the inventory
 * before any plot method runs, because every path reads or writes it.
 */
using Velrilix.Framework.Casual;
using Velrilix.Library.PopInventory;
namespace Bingo.Deprecated
{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using Velrilix.Library.Analytics;
    using Velrilix.Library.VelrilixTime;
    using Bingo.ReferenceData;

    public class FarmCollectionData : CollectionData
    {
        /// <summary>
        /// Plot count, used as the loop bound in ShouldShowNotificationIcon and as the quantity
        /// granted when the metadata item has to be seeded.
        /// </summary>
        public int plotCount;
        public string plotImage = string.Empty;
        public InventoryController inventory;
        public string summaryDisplayName = "bucks";
        public string pointsItemImage = string.Empty;
        public string progressItemImage = string.Empty;
        public string plotsMetadataItemName = string.Empty;
        /// <summary>
        /// Order matters: GetCurrentCropTier scans forward and ShouldShowNotificationIcon scans
        /// backward, so the list is expected to be in ascending unlock order.
        /// </summary>
        public List<FarmCropData> farmCropDatas = new List<FarmCropData>();

        public static string PlotTypeEmpty = "empty";

        public FarmCollectionData() : base()
        {
        }

        /// <summary>
        /// Must be called before any plot, cost or harvest method, because they all dereference
        /// inventory.
        /// </summary>
        public void ProcessDataUpdate(InventoryController _inventory)
        {
            inventory = _inventory;
        }

        public bool IsCropUnlocked(FarmCropData cropData)
        {
            // Compares the progress item count with the scaled threshold. For example,
            // unlockQuantity 100 and pointsScaleFactor 1.5 give 150, so the crop unlocks at 150
            // progress.
            return GetProgressQuantity() >= GetScaledUnlockQuantity(cropData);
        }

        public string GetPlotType(int plotIndex)
        {
            MetadataItem plotMetadata = GetPlotsMetadataItem();
            if (plotMetadata == null)
            {
                return null;
            }

            // Returns null when the metadata item is missing, the trait is absent, or the trait is
            // not a string.
            return plotMetadata.CustomTrait(PlotTypeTraitKey(plotIndex)) as string;
        }

        public int GetScaledUnlockQuantity(FarmCropData crop)
        {
            // CeilToInt rounds up. For example, 10 × 0.25 = 2.5 becomes 3.
            return Mathf.CeilToInt(crop.unlockQuantity * pointsScaleFactor);
        }

        public bool IsPlotFreeForPurchase(int plotIndex)
        {
            string plotType = GetPlotType(plotIndex);
            // A plot counts as free when it has no type recorded or is marked empty, which is the
            // state a harvest leaves it in.
            return string.IsNullOrEmpty(plotType) || plotType == RDFarmCollectionEvent.PlotTypeEmpty;
        }

        public bool HasEnoughResourcesForPurchase(FarmCropData crop)
        {
            // Compares the unscaled purchase cost with the points item count.
            return GetPointsQuantity() >= crop.purchaseCost;
        }

        public bool HasEnoughResourcesForBuyout(int plotIndex)
        {
            int buyoutCost = GetPurchaseCost(plotIndex);

            // GetPurchaseCost returns -1 for free or unknown plots.
            if (buyoutCost < 0)
            {
                Debug.LogWarning("Warning: checking buyout cost on invalid plot");
                return false;
            }

            return GetPointsQuantity() >= buyoutCost;
        }

        /// <summary>
        /// Returns the first crop whose scaled unlock threshold is still above current progress, or
        /// null once every crop is unlocked. For example, with thresholds 0, 50 and 200, progress
        /// 60 returns the third crop.
        /// </summary>
        public FarmCropData GetCurrentCropTier()
        {
            int currentQuantity = GetProgressQuantity();
            FarmCropData farmCrop = null;

            for (int i = 0; i < farmCropDatas.Count; ++i)
            {
                if (currentQuantity < GetScaledUnlockQuantity(farmCropDatas[i]))
                {
                    farmCrop = farmCropDatas[i];
                    break;
                }
            }

            return farmCrop;
        }

        public int GetPurchaseCost(int plotIndex)
        {
            MetadataItem plotsMetadata = GetPlotsMetadataItem();
            
            // Only occupied plots have a buyout cost; free plots and a missing metadata item yield
            // -1.
            if (plotsMetadata == null || IsPlotFreeForPurchase(plotIndex))
            {
                Debug.LogWarning("Warning: farm buyout cost was invalid!!!");
                return -1;
            }

            string plotType = GetPlotType(plotIndex);
            FarmCropData crop = GetFarmCropByReference(plotType);

            if (crop == null)
            {
                Debug.LogWarning("Warning: farm buyout cost was invalid!!!");
                return -1;
            }

            TimeSpan timeLeft = GetTimeLeft(plotIndex);
            // Cost is the minutes left times the crop multiplier, truncated and floored at 1. For
            // example, 10 minutes × 1.5 = 15. With 20 seconds left, 0.33 × 1.5 = 0.5 truncates to
            // 0 and becomes 1. A finished crop, with negative time left, also costs 1.
            int buyoutCost = (int)(timeLeft.TotalMinutes * crop.buyoutMultiplier);
            return Mathf.Max(1, buyoutCost);
        }

        /// <summary>
        /// Gives the grown fraction: the start is rebuilt as the stored end time minus growTime,
        /// and InverseLerp clamps the result to 0–1. For example, growTime 3600 with the end 30
        /// minutes away gives 0.5. The crop data comes from the caller and is not read from the
        /// plot.
        /// </summary>
        public float GetTimeLeftLerp(int plotIndex, FarmCropData cropData)
        {
            MetadataItem plotsMetadata = GetPlotsMetadataItem();
            string plotTime = plotsMetadata.CustomTrait(PlotTimeTraitKey(plotIndex)) as string;
            DateTime utcCurrent = BingoPop.Get().m_time.UtcNow();
            DateTime utcEnd = BingoPop.Get().m_time.StringToDateTime(plotTime, DateTime.UtcNow);
            DateTime utcStart = utcEnd.AddSeconds(-cropData.growTime);
            TimeSpan totalTime = utcEnd - utcStart;
            TimeSpan curentTime = utcCurrent - utcStart;

            float lerp = Mathf.InverseLerp(0f, (float)totalTime.TotalSeconds, (float)curentTime.TotalSeconds);
            return lerp;
        }

        /// <summary>
        /// Negative once the stored ready time has passed, which is how harvest and notification
        /// checks decide a crop is ready.
        /// </summary>
        public TimeSpan GetTimeLeft(int plotIndex)
        {
            MetadataItem plotsMetadata = GetPlotsMetadataItem();
            string plotTime = plotsMetadata.CustomTrait(PlotTimeTraitKey(plotIndex)) as string;
            DateTime utcCurrent = BingoPop.Get().m_time.UtcNow();
            DateTime utcEnd = BingoPop.Get().m_time.StringToDateTime(plotTime, DateTime.UtcNow);
            return utcEnd - utcCurrent;
        }

        public bool BuyCropInPlot(FarmCropData crop, int plotIndex)
        {
            MetadataItem plotsMetadata = GetPlotsMetadataItem();
            // Requires the metadata item, enough points for the crop, and a free plot. If any is
            // missing, nothing is written or charged.
            if (plotsMetadata == null || ! HasEnoughResourcesForPurchase(crop) || ! IsPlotFreeForPurchase(plotIndex))
            {
                Debug.LogWarning("Warning: BuyCropInPlot called for invalid plot!!!");
                return false;
            }

            inventory.SetItemTrait(plotsMetadata, PlotTypeTraitKey(plotIndex), crop.reference);
            // The ready time is now plus growTime seconds, stored as a string. The default
            // growTime of 129600 seconds is 36 hours.
            DateTime utc = BingoPop.Get().m_time.UtcNow().AddSeconds(crop.growTime);
            inventory.SetItemTrait(plotsMetadata, PlotTimeTraitKey(plotIndex), utc.ToString());
            inventory.Transaction(currency, -crop.purchaseCost, "slot_type_purchased_payment", "slot_type_purchased");
            LogCropPurchase(crop.reference, crop.purchaseCost, crop.growTime);
            return true;
        }

        public override bool ShouldShowNotificationIcon()
        {
            // Potential points are added to owned points, so pending points can make an empty plot
            // count as affordable.
            int currentPointsQuantity = GetPointsQuantity() + GetPotentialPointsQuantity();
            int largestCurrentCropCost = 8;

            // Scans from the last crop backward and stops at the first unlocked crop costing more
            // than 8; the threshold stays 8 when none does. For example, with costs 5, 20 and 40
            // and only the first two unlocked, the threshold becomes 20.
            for (int i = farmCropDatas.Count - 1; i >= 0; i--)
            {
                if (IsCropUnlocked(farmCropDatas[i]) && farmCropDatas[i].purchaseCost > largestCurrentCropCost)
                {
                    largestCurrentCropCost = farmCropDatas[i].purchaseCost;
                    break;
                }
            }

            // Returns true for the first empty plot that the threshold makes affordable or the
            // first occupied plot whose time has run out.
            for (int plotIndex = 0; plotIndex < plotCount; ++plotIndex)
            {
                string plotType = GetPlotType(plotIndex);
                if (string.IsNullOrEmpty(plotType) || plotType == RDFarmCollectionEvent.PlotTypeEmpty)
                {
                    if (currentPointsQuantity >= largestCurrentCropCost)
                    {
                        return true;
                    }
                }
                else
                {
                    TimeSpan timeLeft = GetTimeLeft(plotIndex);

                    if (timeLeft.TotalSeconds <= 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Reports only the first reward of the crop's completion group, for display by the caller.
        /// </summary>
        public class CropHarvestSummary
        {
            public string cropReference = string.Empty;
            public string rewardCurrency = string.Empty;
            public int rewardQuantity = 0;
        }

        /// <summary>
        /// Harvests a grown crop after checking for an occupied plot, a known crop, time up and a
        /// valid reward group, returning null on any failure. It grants every reward in the group
        /// plus the crop's progress quantity, then resets the plot type to empty and leaves the
        /// time trait as is. It does not call LogCropHarvest.
        /// </summary>
        public CropHarvestSummary CollectRewardForCropInPlot(int plotIndex)
        {
            MetadataItem plotsMetadata = GetPlotsMetadataItem();

            if (plotsMetadata == null || IsPlotFreeForPurchase(plotIndex))
            {
                Debug.LogWarning("Warning: CollectRewardForCropInPlot called for invalid plot!!!!");
                return null;
            }

            string plotTraitKey = PlotTypeTraitKey(plotIndex);
            string plotType = GetPlotType(plotIndex);
            FarmCropData crop = GetFarmCropByReference(plotType);

            if (crop == null)
            {
                Debug.LogWarning("Warning: CollectRewardForCropInPlot called for invalid plot!!!!");
                return null;
            }

            TimeSpan timeLeft = GetTimeLeft(plotIndex);

            // Any time left above zero blocks the harvest.
            if (timeLeft.TotalSeconds > 0)
            {
                Debug.LogWarning("Warning: CollectRewardForCropInPlot called too early!!!");
                return null;
            }

            RewardGroup completionRewardGroup = BingoPop.Get().m_rewardGroups.GetRewardGroup(crop.completionRewardGroup);

            if (completionRewardGroup == null)
            {
                Debug.LogWarning("Warning: CollectRewardForCropInPlot had invalid rewardgroup reference!!!");
                return null;
            }

            List<Bingo.ReferenceData.Reward> simpleRewardsList = completionRewardGroup.GetRewards();
            Dictionary<string, int> simpleRewardsMap = new Dictionary<string, int>();
            string primaryRewardCurrency = null;
            int primaryRewardCurrencyQuantity = 0;

            for (int i = 0; i < simpleRewardsList.Count; ++i)
            {
                int quantity = simpleRewardsList[i].GetQuantity();

                if (i == 0)
                {
                    primaryRewardCurrency = simpleRewardsList[i].ItemName;
                    primaryRewardCurrencyQuantity = quantity;
                }

                // Dictionary.Add throws on a repeated item name, so a reward group listing the
                // same item twice fails here, before anything is granted.
                simpleRewardsMap.Add(simpleRewardsList[i].ItemName, quantity);
            }

           inventory.Transaction(simpleRewardsMap, "slot_type_harvest_reward", "slot_type_harvested");
            inventory.Transaction(progressItemName, crop.progressQuantity, "slot_type_harvest_reward", "slot_type_harvested");

            CropHarvestSummary harvestSummary = new CropHarvestSummary();
            harvestSummary.cropReference = crop.reference;
            harvestSummary.rewardCurrency = primaryRewardCurrency;
            harvestSummary.rewardQuantity = primaryRewardCurrencyQuantity;
            inventory.SetItemTrait(plotsMetadata, plotTraitKey, RDFarmCollectionEvent.PlotTypeEmpty);
            return harvestSummary;
        }

        /// <summary>
        /// Finishes a growing crop at once for points. Time left and cost are read before the time
        /// trait is overwritten, because GetPurchaseCost and the analytics log both depend on the
        /// original ready time.
        /// </summary>
        public bool BuyoutCropInPlot(int plotIndex)
        {
            MetadataItem plotsMetadata = GetPlotsMetadataItem();
            int pointsCount = GetPointsQuantity();

            if (plotsMetadata == null || IsPlotFreeForPurchase(plotIndex))
            {
                Debug.LogWarning("Warning: BuyoutCropInPlot called for invalid plot!!!");
                return false;
            }

            TimeSpan timeLeft = GetTimeLeft(plotIndex);
            int timeLeftInSeconds = (int)timeLeft.TotalSeconds;
            int buyoutCost = GetPurchaseCost(plotIndex);

            if (buyoutCost < 0 || buyoutCost > pointsCount)
            {
                Debug.LogWarning("Warning: BuyoutCropInPlot called with insufficient funds!!!");
                return false;
            }

            // Replacing the ready time with VelrilixTimeController.Epoch is what makes GetTimeLeft
            // report the crop as done.
            inventory.SetItemTrait(plotsMetadata, PlotTimeTraitKey(plotIndex), VelrilixTimeController.Epoch.ToString());
            string cropType = GetPlotType(plotIndex);
            LogCropBuyOut(cropType, timeLeftInSeconds, buyoutCost);
            inventory.Transaction(currency, -buyoutCost, "slot_type_speed_up_payment", "slot_type_speed_up");
            return true;
        }

        /// <summary>
        /// When the item is missing, it is seeded with plotCount by a transaction and then fetched
        /// again. The result can still be null if the seeding yields no MetadataItem.
        /// </summary>
        public MetadataItem GetPlotsMetadataItem()
        {
            MetadataItem plotsMetadata = inventory.GetItem(plotsMetadataItemName) as MetadataItem;

            if (plotsMetadata == null)
            {
                // This might be overkill, but want to play it super safe. We can not risk missing the metadata
                // item, since we cannot promise our backend will always send this as a seed item
                inventory.Transaction(plotsMetadataItemName, plotCount, "seed_initial_plots_item", "GetPlotsMetadataItem");
            }
            else
            {
                return plotsMetadata;
            }
            
            // Try to fetch it again, since we just seeded it
            plotsMetadata = inventory.GetItem(plotsMetadataItemName) as MetadataItem;
            return plotsMetadata;
        }

        public FarmCropData GetFarmCropByReference(string reference)
        {
            // Linear search by reference. The first match wins, and no match returns null with a
            // warning.
            for (int i = 0; i < farmCropDatas.Count; ++i)
            {
                if (farmCropDatas[i].reference == reference)
                {
                    return farmCropDatas[i];
                }
            }

            Debug.LogWarning("Warning: GetFarmCropByReference not found!!!");
            return null;
        }

        public string PlotTimeTraitKey(int plotIndex)
        {
            // Plot 2, for example, gives "plot_2_plant_time".
            return "plot_" + plotIndex + "_plant_time";
        }

        public string PlotTypeTraitKey(int plotIndex)
        {
            return "plot_" + plotIndex + "_plant_type";
        }

        public override string GetCollectionViewPrefabPath()
        {
            return FarmCollectionView.WindowPrefab;
        }

        private void LogCropPurchase(string cropReference, int cost, int growTimeInSeconds)
        {
            AnalyticsEventLog logEntry = BPAnalyticsLogger.Get().Create(GameLogType.Lobby, "slot_type_purchased");
            logEntry.EventData("slot_type_id", cropReference);
            logEntry.EventData("plant_cost", cost);
            logEntry.EventData("grow_time_in_seconds", growTimeInSeconds);
            // Each purchase plants exactly one crop in one plot.
            logEntry.EventData("amount", 1); // always buying just one crop
            logEntry.Send();
        }

        public void LogCropHarvest(string cropReference, string rewardCurrency, int rewardQuantity)
        {
            AnalyticsEventLog logEntry = BPAnalyticsLogger.Get().Create(GameLogType.Lobby, "slot_type_harvested");
            logEntry.EventData("slot_type_id", cropReference);
            logEntry.EventData("reward_currency", rewardCurrency);
            logEntry.EventData("reward_quantity", rewardQuantity);
            logEntry.Send();
        }

        public void LogCropBuyOut(string cropReference, int timeLeftInSeconds, int cost)
        {
            AnalyticsEventLog logEntry = BPAnalyticsLogger.Get().Create(GameLogType.Lobby, "slot_type_speed_up");
            logEntry.EventData("slot_type_id", cropReference);
            logEntry.EventData("seconds_remaining", timeLeftInSeconds);
            logEntry.EventData("cost", cost);
            logEntry.Send();
        }
    }

    public class FarmCropData
    {
        public string setName = string.Empty;
        public string reference = string.Empty;
        public string displayName = string.Empty;
        public string storeImagePath = string.Empty;
        public string prefabPath = string.Empty;
        public int purchaseCost = 0;
        public int unlockQuantity = 0;
        public int progressQuantity = 0;
        public string[] growthImages = { string.Empty };
        public string completionRewardGroup = null;
        /// <summary>
        /// 1296000/10 is 129600 seconds, which is 36 hours.
        /// </summary>
        public int growTime = 1296000/10; // seconds
        public float buyoutMultiplier = 1.5f; // multiply time remaining by this amount to determine how much a plot with this crop costs to instantly finish

        public FarmCropData()
        {
        }
    }
}

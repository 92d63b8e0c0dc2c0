/*
 * Rebuilds a cached list of FarmCollectionEvent objects from reference data on each data update,
 * resolving every event's crops, reward distributor and schedule. For events active at that moment
 * it starts package downloads and clears inventory left from earlier iterations. The lookup
 * methods read only that cached list, filtering on online and time validity, downloaded packages
 * and time-based activity. m_collectionsController is assigned only in OnDataUpdated, so
 * DeleteOldIterationItemsForEvent depends on that having run first.
 */
using System;
using System.Collections.Generic;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events;
using Velrilix.Library.Inventory;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
    public class FarmCollectionEvents : DepotController<BPDataStoreController>
    {
        /// <summary>
        /// These depot properties read the store's current data on each access rather than holding
        /// a copy.
        /// </summary>
        private DepotEntity<RDFarmCollectionEvent> m_FarmCollectionEvents =>
            m_dataStoreController.Data.M27_FarmCollectionEvents;

        private DepotEntity<RDFarmCrop> m_FarmCrops => m_dataStoreController.Data.M25_FarmCrops;
        private DepotEntity<RDRewardDistributor> m_RewardDistributors => m_dataStoreController.Data.RewardDistributor;

        private LegacyCollectionsController m_collectionsController;
        private EventSchedules m_scheduleCntrl;

        /// <summary>
        /// Shared by every query below and refilled only by OnDataUpdated.
        /// </summary>
        private List<FarmCollectionEvent> m_farmCollectionEvents = new List<FarmCollectionEvent>();

        public FarmCollectionEvents(BPDataStoreController controller, EventSchedules schedules) : base(controller)
        {
            m_scheduleCntrl = schedules;
        }

        public override void OnDataUpdated()
        {
            base.OnDataUpdated();

            InventoryController inventoryController = BingoPop.Get().Inventory;
            m_collectionsController = BingoPop.Get().collectionsController;

            // Clearing first makes a data update replace the cached events instead of appending
            // duplicates.
            m_farmCollectionEvents.Clear();

            foreach (var theCollectionEvent in m_FarmCollectionEvents.GetDocuments())
            {
                // Crops are resolved in the order listed in the event's crops references.
                List<RDFarmCrop> rewardCrops = new List<RDFarmCrop>();
                for (int i = 0; i < theCollectionEvent.crops.Count; i++)
                {
                    rewardCrops.Add(m_FarmCrops.Get(theCollectionEvent.crops[i]));
                }

                // Each wrapper receives the inventory, leaderboard configs, its resolved reward
                // distributor and its schedule from the schedule controller.
                m_farmCollectionEvents.Add(new FarmCollectionEvent(inventoryController, BingoPop.Get().m_leaderboardConfigs, theCollectionEvent, m_RewardDistributors.Get(theCollectionEvent.rewardDistributor), this.m_scheduleCntrl.Get(theCollectionEvent.eventSchedule), rewardCrops));
            }

            foreach (FarmCollectionEvent collectionEvent in m_farmCollectionEvents)
            {
                // The time is read again for each event, unlike DownloadActiveEventBundles, which
                // reads it once.
                DateTime currentTime = BingoPop.Get().m_time.UtcNow();
                if (collectionEvent.IsActive(currentTime))
                {
                    collectionEvent.DownloadPackages();

                    // Cleanup runs only for events that are active now, right after their package
                    // download is started.
                    DeleteOldIterationItemsForEvent(collectionEvent);
                }
            }
        }

        /// <summary>
        /// Starts the download of each active event's bundle that is not downloaded yet.
        /// </summary>
        public void DownloadActiveEventBundles()
        {
            DateTime currentTime = BingoPop.Get().m_time.UtcNow();
            foreach (FarmCollectionEvent collectionEvent in m_farmCollectionEvents)
            {
                var isEventActive = collectionEvent.IsActive(currentTime);
                // Both checks must hold, so repeated calls skip inactive events and bundles
                // already downloaded.
                var isBundleDownloaded = BingoPop.Get().m_assetController.IsBundleDownloaded(collectionEvent.assetBundle);
                if (isEventActive && !isBundleDownloaded)
                {
                    BingoPop.Get().m_assetController.DownloadAssetBundle(collectionEvent.assetBundle);
                }
            }
        }
        
        public void DeleteOldIterationItemsForEvent(FarmCollectionEvent eventData)
        {
            InventoryController inv = BingoPop.Get().Inventory;
            List<string> itemNames = new List<string>();
            // The collections controller checks these three item names against the event's current
            // Iteration.
            itemNames.Add(eventData.CollectionItemRef);     // These are the item names that we must check
            itemNames.Add(eventData.FarmBucksItemName);
            itemNames.Add(eventData.ProgressItemName);

            m_collectionsController.DeleteOldIterationItems(eventData.Iteration, itemNames);

            // Package is like a "Board" the plots are filled with crops
            MetadataItem eventPackage = eventData.GetPlotsMetadataItem();
            // With no plots package there is no board to reset, and only the progress check below
            // runs.
            if (eventPackage != null)
            {
                // A stored iteration that differs marks a board from an older run. Example: trait
                // 3 and Iteration 4 set the trait to "4" and blank the plots.
                int itemIteration = eventPackage.GetTraitInt("collection_iteration");
                if (itemIteration != eventData.Iteration)
                {
                    // HACK - delete traits of this EventPackage
                    eventPackage.SetItemTrait("collection_iteration", eventData.Iteration.ToString());
                    // Each plot whose type is set and not already PlotTypeEmpty is written back as
                    // PlotTypeEmpty through the inventory, and null plot types are left untouched.
                    for (int i = 0; i < eventData.PlotCount; ++i)
                    {
                        string plotType = eventData.GetPlotType(i);
                        if (plotType != null && plotType != RDFarmCollectionEvent.PlotTypeEmpty)
                        {
                            inv.SetItemTrait(eventPackage.m_reference, eventData.PlotTypeTraitKey(i), RDFarmCollectionEvent.PlotTypeEmpty);
                        }
                    }
                }
            }

            CollectionItem progress = inv.GetItem<CollectionItem>(eventData.ProgressItemName);
            int progressQuantity = inv.QuantityOfItem(eventData.ProgressItemName);
            // Progress with zero quantity has its last confirmed reward amount reset to 0.
            if (progress != null && progressQuantity == 0)
            {
                progress.SetLastConfirmedRewardAmount(0, true);
            }
        }

        /// <summary>
        /// Returns an empty list when offline or when the time is invalid; otherwise events need
        /// downloaded packages and time-based activity.
        /// </summary>
        public List<FarmCollectionEvent> GetActiveCollectionEvents(DateTime currentTime)
        {
            List<FarmCollectionEvent> activeEvents = new List<FarmCollectionEvent>();
            if (BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid())
            {
                foreach (FarmCollectionEvent collectionEvent in m_farmCollectionEvents)
                {
                    if (collectionEvent.ArePackagesDownloaded())
                    {
                        if (collectionEvent.IsActiveByTime(currentTime))
                        {
                            activeEvents.Add(collectionEvent);
                        }
                    }
                }
            }

            return activeEvents;
        }

        public FarmCollectionEvent Get(string reference)
        {
            // Linear search by EventReference; the first match is returned, or null.
            foreach (FarmCollectionEvent collectionEvent in m_farmCollectionEvents)
            {
                if (collectionEvent.EventReference() == reference)
                {
                    return collectionEvent;
                }
            }
            return null;
        }

        public IEvent GetEventData(string reference, DateTime currentTime)
        {
            if (BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid())
            {
                FarmCollectionEvent collectionEvent = Get(reference);
                // Applies the same three filters as GetActiveCollectionEvents to one event,
                // returning null if any of them fails.
                if (collectionEvent != null && collectionEvent.ArePackagesDownloaded() && collectionEvent.IsActiveByTime(currentTime))
                {
                    return collectionEvent;
                }
            }

            return null;
        }
    }
}

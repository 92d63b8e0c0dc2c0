/*
 * Builds CollectionEvent objects from the data store and answers lookups over them: by reference,
 * by active flag, for the HUD, and for events whose rewards include fractional daubers.
 * OnDataUpdated must run before cleanup, since it sets the collections controller that cleanup
 * uses. Each rebuild creates fresh instances, so per-event caches such as foundFragmentDauber
 * start empty again.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
    public class CollectionEvents : DepotController<BPDataStoreController>
    {
        private List<CollectionEvent> m_collectionEvents = new List<CollectionEvent>();
        private CollectionsController m_collectionsController;

        public CollectionEvents(BPDataStoreController controller) : base(controller)
        {
        }

        /// <summary>
        /// Clearing first stops a repeated update from duplicating events. Reward references are
        /// resolved and then sorted by amountRequired ascending, the order that CollectionEvent's
        /// tier walks and last-row lookups depend on.
        /// </summary>
        public override void OnDataUpdated()
        {
            base.OnDataUpdated();
            m_collectionsController = BingoPop.Get().collectionsController;
            m_collectionEvents.Clear();

            foreach (RDCollectionEventData data in m_dataStoreController.Data.CollectionEventData.GetDocuments())
            {
                List<RDCollectionRewardData> rewardDatas = new List<RDCollectionRewardData>();

                for (int i = 0; i < data.collectionRewards.Count; i++)
                {
                    rewardDatas.Add(m_dataStoreController.Data.CollectionRewardData.Get(data.collectionRewards[i]));
                }

                rewardDatas.Sort((RDCollectionRewardData x, RDCollectionRewardData y) =>
                {
                    return x.amountRequired.CompareTo(y.amountRequired);
                });

                m_collectionEvents.Add(new CollectionEvent(data, rewardDatas));
            }
        }

        /// <summary>
        /// Gathers every collectible in the event's reward group, its currency and each tier marker
        /// name, and passes them with the current iteration to the collections controller. A
        /// missing reward group only logs a warning, and the currency and markers are still passed.
        /// </summary>
        public void DeleteOldIterationItemsForEvent(CollectionEvent eventData)
        {
            RewardGroup rewardGroup = BingoPop.Get().rewardGroups.GetRewardGroup(eventData.CollectiblesRewardGroupName);
            List<String> itemsNames = new List<String>();

            if (rewardGroup == null)
            {
                UnityEngine.Debug.LogWarning("Error reward group not present: " + eventData.CollectiblesRewardGroupName);
            }
            else
            {
                foreach (var reward in rewardGroup.Rewards)
                {
                    itemsNames.Add(reward.ItemName);
                }
            }

            itemsNames.Add(eventData.Currency);

            foreach (var rdCollectionRewardData in eventData.GetCollectionRewardData())
            {
                String itemName = CollectionEvent.RewardItemName(eventData.reference, rdCollectionRewardData.mountain, rdCollectionRewardData.tier);
                itemsNames.Add(itemName);
            }

            m_collectionsController.DeleteOldIterationItems(eventData.Iteration, itemsNames);
        }

        /// <summary>
        /// Filters on the data's active flag only; the time window is checked separately.
        /// </summary>
        public List<CollectionEvent> GetAllActiveCollections()
        {
            List<CollectionEvent> result = new List<CollectionEvent>();

            foreach(CollectionEvent eventInstance in m_collectionEvents)
            {
                if (eventInstance.IsActive())
                {
                    result.Add(eventInstance);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first event whose reference matches, or null.
        /// </summary>
        public CollectionEvent GetEvent(string reference)
        {
            foreach (CollectionEvent eventInstance in m_collectionEvents)
            {
                if (eventInstance.EventReference() == reference)
                {
                    return eventInstance;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null unless the device is online with valid time and the event exists, has its
        /// bundle downloaded and is inside its time window.
        /// </summary>
        public IHudable GetHudData(string reference)
        {
            if (BingoPop.Get().networkStatusCentre.IsOnlineAndTimeValid())
            {
                var eventInstance = GetEvent(reference);
                if (eventInstance != null && eventInstance.ArePackagesDownloaded() && eventInstance.IsActiveByTime())
                {
                    return eventInstance;
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps active events that are inside their time window, have a dauberRewardFraction below
        /// 1, and offer a dauber reward on their current mountain.
        /// </summary>
        public List<CollectionEvent> FindAllActiveCollectionsWithFragmentDaubers()
        {
            List<CollectionEvent> result = new List<CollectionEvent>();
            List<CollectionEvent> eventCollections = GetAllActiveCollections();
            foreach(CollectionEvent data in eventCollections)
            {
                if (data.IsActiveByTime()
                    && data.dauberRewardFraction < 1.0f)
                {
                    CacheFragmentDauberForCollection(data);

                    if(data.foundFragmentDauber != null)
                    {
                        result.Add(data);
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Searches only the current mountain's tiers, in tier order, and stores the first reward
        /// item name containing "dauber". A found name is reused on later calls, while a failed
        /// search is repeated next time.
        /// </summary>
        private void CacheFragmentDauberForCollection(CollectionEvent data)
        {
            if (data.foundFragmentDauber == null)
            {
                List<RDCollectionRewardData> mountainDatas = data.GetMountainRewards();
                for (int i = 0; i < mountainDatas.Count; i++)
                {
                    RewardGroup rewardGroup = BingoPop.Get().rewardGroups.GetRewardGroup(mountainDatas[i].rewardGroup);
                    if (rewardGroup == null)
                    {
                        continue;
                    }
                    for (int j = 0; j < rewardGroup.Rewards.Count; j++)
                    {
                        if (rewardGroup.Rewards[j].ItemName.Contains("dauber"))
                        {
                            data.foundFragmentDauber = rewardGroup.Rewards[j].ItemName;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same filter as above but returns the distinct dauber item names.
        /// </summary>
        public HashSet<string> FindAllFragmentDaubersInActiveEvents()
        {
            HashSet<string> result = new HashSet<string>();

            List<CollectionEvent> eventCollections = GetAllActiveCollections();
            foreach(CollectionEvent data in eventCollections)
            {
                if (data.IsActiveByTime()
                    && data.dauberRewardFraction < 1.0f)
                {
                    CacheFragmentDauberForCollection(data);

                    if(data.foundFragmentDauber != null)
                    {
                        result.Add(data.foundFragmentDauber);
                    }
                }
            }

            return result;
        }
    }
}

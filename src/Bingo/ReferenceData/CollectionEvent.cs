/*
 * Wraps one collection event's reference data and its tier rows, and turns inventory quantities
 * into progress, tier and notification answers for the lobby HUD icon. Progress is the quantity of
 * the event's currency item. Collectibles held in the inventory are worth their catalog points,
 * and RedeemCollectibles converts them into that currency. Tier thresholds go through
 * GetScaledAmountRequired, so comparisons use pointsScaleFactor. Several methods walk the tier
 * list in order or read its last row, relying on CollectionEvents having sorted it by
 * amountRequired ascending. Mountains are counted from zero.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;
using UnityEngine;
using UnityEngine.Events;
using Velrilix.Framework.Casual;

namespace Bingo.ReferenceData
{
    public class CollectionEvent : IHudable
    {
        /// <summary>
        /// Tier rows supplied by the constructor. GetCurrentMountainTier, NumberOfMountains and
        /// OverallProgress read them in list order.
        /// </summary>
        private List<RDCollectionRewardData> m_collectionRewards;
        private RDCollectionEventData m_eventData;
        /// <summary>
        /// Item name of the first dauber reward found on the current mountain, cached by
        /// CollectionEvents and null until a search finds one.
        /// </summary>
        public string foundFragmentDauber;

        public CollectionEvent(RDCollectionEventData eventData, List<RDCollectionRewardData> collectionRewards)
        {
            m_eventData = eventData;
            m_collectionRewards = collectionRewards;
        }

        public int Iteration { get { return m_eventData.iteration; } }
        public string CollectiblesRewardGroupName { get { return m_eventData.collectibleRewardGroup; } }
        public string Currency { get { return m_eventData.currency; } }
        public string reference { get { return m_eventData.reference; } }
        public string StageShortcut { get { return m_eventData.stageShortcut; } }
        public string BackgroundImage { get { return m_eventData.backgroundImage; } }
        public string PopupWindow { get { return m_eventData.popupWindow; } }
        public string DisplayName { get { return m_eventData.displayName; } }
        public string CurrencyDisplayName { get { return m_eventData.currencyDisplayName; } }
        public string CollectibleBackgroundImage { get { return m_eventData.collectibleBackgroundImage; } }
        public string VisualizerPath { get { return m_eventData.visualizerPath; } }
        public bool hasLeaderboard { get { return m_eventData.hasLeaderboard; } }
        public bool showRewards { get { return m_eventData.showRewards; } }

        public string adventurePathBingusBody { get { return m_eventData.adventurePathBingusBody; } }
        public string adventurePathRoad { get { return m_eventData.adventurePathRoad; } }
        public string adventurePathDetail { get { return m_eventData.adventurePathRoadDetail; } }

        public float rewardScaleFactor { get { return m_eventData.rewardScaleFactor; } }

        public string mountainName { get {  return m_eventData.mountainName; } }
        public List<string> mountainImages { get { return m_eventData.mountainImages; } }

        public string rewardTabImage { get {  return m_eventData.rewardTabImage; } }

        public DateTime distributorEnd { get { return m_eventData.distributorEnd; } }

        public float dauberRewardFraction { get { return m_eventData.dauberRewardFraction; } }

        public bool IsActive()
        {
            return m_eventData.active;
        }

        public string EventReference()
        {
            return m_eventData.reference;
        }

        /// <summary>
        /// Joins reference and iteration, so "winter" and 3 give "winter_itr3". It is used as the
        /// event name in inventory transactions and reward queues.
        /// </summary>
        public string GetEventNameWithIteration()
        {
            return m_eventData.reference + "_itr" + m_eventData.iteration;
        }

        /// <summary>
        /// Shows the bubble when unspent collectibles would push progress past the current tier.
        /// For example, 8 points held plus 5 potential against a 12-point tier gives 12 &lt; 13. It
        /// also shows when the collection is complete, collectibles are still held and the event
        /// has a leaderboard. The test is strictly less-than, so 8 + 4 against 12 shows nothing.
        /// </summary>
        public bool ShouldShowNotificationIcon()
        {
            var currentQuantity = GetProgressQuantity();
            var potentialQuantity = GetPotentialPointsQuantity();
            var total = currentQuantity + potentialQuantity;
            var shouldShowBubbleBecauseNotCompleted =
                !IsCollectionComplete() && GetCurrentMountainTier().GetScaledAmountRequired(m_eventData) < total;
            var shouldShowBubbleBecauseCompletedAndHasLeaderboard = IsCollectionComplete() && potentialQuantity > 0 &&
                                                                    m_eventData.hasLeaderboard;
            return shouldShowBubbleBecauseNotCompleted ||
                   shouldShowBubbleBecauseCompletedAndHasLeaderboard;
        }

        public int GetProgressQuantity()
        {
            return BingoPop.Get().networkDataController.Inventory
                .QuantityOfItem(m_eventData.currency);
        }

        /// <summary>
        /// Null when the event names no collectible reward group, which callers treat as nothing to
        /// value or redeem.
        /// </summary>
        protected RewardGroup GetRewardGroup()
        {
            if (!string.IsNullOrEmpty(m_eventData.collectibleRewardGroup))
            {
                return BingoPop.Get().rewardGroups.GetRewardGroup(m_eventData.collectibleRewardGroup);
            }

            return null;
        }

        /// <summary>
        /// Values the collectibles currently held as held quantity times catalog points for each
        /// item in the collectible reward group. For example, 3 items worth 5 points each add 15.
        /// Items not held, or without a catalog entry, add nothing.
        /// </summary>
        public int GetPotentialPointsQuantity()
        {
            var rewardGroup = GetRewardGroup();
            if (rewardGroup == null) return 0;

            var total = 0;
            foreach (var reward in rewardGroup.Rewards)
            {
                var quantity = BingoPop.Get().networkDataController.Inventory.QuantityOfItem(reward.ItemName);
                if (quantity == 0) continue;

                RDCollectionItem itemData = null;
                if(BingoPop.Get() != null)
                {
                    itemData = BingoPop.Get().Catalogs.GetCollectionItem(reward.ItemName);
                }
                if (itemData == null)
                    continue;
                if (itemData != null) total += quantity * itemData.points;
            }

            return total;
        }

        /// <summary>
        /// Complete once progress reaches the scaled requirement of the highest mountain and tier.
        /// </summary>
        public bool IsCollectionComplete()
        {
            var currentAmount = GetProgressQuantity();
            if (currentAmount >= GetTotalPointsForCollection()) return true;
            return false;
        }

        /// <summary>
        /// Keeps the row with the highest mountain, and the highest tier within it, whatever the
        /// list order.
        /// </summary>
        public int GetTotalPointsForCollection()
        {
            RDCollectionRewardData finishTier = null;
            foreach (var tier in m_collectionRewards)
            {
                if (finishTier == null || finishTier.mountain < tier.mountain ||
                    (finishTier.mountain == tier.mountain && finishTier.tier < tier.tier))
                {
                    finishTier = tier;
                }
            }

            // The finish tier is the highest numbered mountain and tier.
            var scaled = finishTier.GetScaledAmountRequired(m_eventData);
            return scaled;
        }

        //Returns the total points required to complete a given rewardTier
        public int GetTierCost(RDCollectionRewardData tier)
        {
            return tier.GetScaledAmountRequired(m_eventData);
        }

        /// <summary>
        /// Returns the first tier in list order whose scaled requirement is above current progress.
        /// With requirements 10, 20 and 30, progress 15 returns the 20 tier and progress 20 returns
        /// the 30 tier. When every tier is reached the last row is returned, and an empty list
        /// gives null.
        /// </summary>
        public RDCollectionRewardData GetCurrentMountainTier()
        {
            var currentQuantity = GetProgressQuantity();
            RDCollectionRewardData lastCheckedReward = null;
            foreach (var reward in m_collectionRewards)
            {
                lastCheckedReward = reward;
                if (currentQuantity < reward.GetScaledAmountRequired(m_eventData))
                    break;
            }

            return lastCheckedReward;
        }

        /// <summary>
        /// Highest-numbered tier within the given mountain, or null when no row carries that
        /// mountain number.
        /// </summary>
        public RDCollectionRewardData GetFinalMountainTier(int mountainNumber)
        {
            var mountain = mountainNumber;
            RDCollectionRewardData data = null;
            foreach (var e in m_collectionRewards)
            {
                if (e.mountain != mountain)
                {
                    continue;
                }

                if (data == null || e.tier > data.tier)
                {
                    data = e;
                }
            }

            return data;
        }

        public List<RDCollectionRewardData> GetCollectionRewardData()
        {
            return m_collectionRewards;
        }

        /// <summary>
        /// Tiers on the same mountain as the current tier, re-sorted by tier number rather than by
        /// requirement.
        /// </summary>
        public List<RDCollectionRewardData> GetMountainRewards()
        {
            var mountain = GetCurrentMountainTier().mountain;
            var mountainList = new List<RDCollectionRewardData>();

            foreach (var e in m_collectionRewards)
            {
                if (e.mountain == mountain) mountainList.Add(e);
            }

            mountainList.Sort((x, y) => x.tier.CompareTo(y.tier));
            return mountainList;
        }

        public void DownloadPackages()
        {
            BingoPop.Get().m_assetController.DownloadAssetBundle(m_eventData.bundle);
        }

        /// <summary>
        /// An empty bundle name logs a warning and reports not downloaded, which also keeps the HUD
        /// icon hidden.
        /// </summary>
        public bool ArePackagesDownloaded()
        {
            if (string.IsNullOrEmpty(m_eventData.bundle))
            {
                Debug.LogWarning("ArePackagesDownloaded: Error bundle name is empty!");
                return false;
            }

            return BingoPop.Get().m_assetController.IsBundleDownloaded(m_eventData.bundle);
        }

        /// <summary>
        /// The start is inclusive and the end is pushed back one second. So with an end of
        /// 12:00:00, the event still counts as active at 12:00:00.9.
        /// </summary>
        public bool IsActiveByTime()
        {
            DateTime nowTime = BingoPop.Get().time.UtcNow();
            return nowTime >= m_eventData.collectionStart &&
                   nowTime < m_eventData.collectionEnd.AddSeconds(1);
        }

        /// <summary>
        /// Converts held collectibles into event currency. Each valued item is removed by a
        /// negative transaction for its full held quantity. Their summed points, such as 2×10 + 1×5
        /// = 25, are then added to the currency item in one final transaction. Items without
        /// catalog data are skipped and stay in the inventory.
        /// </summary>
        public void RedeemCollectibles()
        {
            var rewardGroup = GetRewardGroup();
            if (rewardGroup == null) return;

            var eventName = GetEventNameWithIteration();
            var points = 0;

            foreach (var reward in rewardGroup.Rewards)
            {
                var quantity = BingoPop.Get().networkDataController.Inventory.QuantityOfItem(reward.ItemName);
                if (quantity == 0) continue;

                RDCollectionItem itemData = null;
                if(BingoPop.Get() != null)
                {
                    itemData = BingoPop.Get().Catalogs.GetCollectionItem(reward.ItemName);
                }
                if (itemData == null)
                    continue;
                if (itemData != null)
                    points += quantity * itemData.points;

                BingoPop.Get().networkDataController.Inventory.Transaction(reward.ItemName, -quantity, eventName,
                    "redeem_collectibles");
            }

            BingoPop.Get().networkDataController.Inventory.Transaction(m_eventData.currency, points, eventName,
                "redeem_collectibles");
        }

        /// <summary>
        /// Builds the per-tier marker name, so "winter", 1 and 2 give "winter_mountain1_tier_2".
        /// RedeemPrizes only queues a tier while this item's count is zero, and CollectionEvents
        /// lists it for old-iteration cleanup.
        /// </summary>
        public static string RewardItemName(string eventName, int mountainNumber, int tierNumber)
        {
            return eventName + "_mountain" + mountainNumber + "_tier_" + tierNumber;
        }

        /// <summary>
        /// Adds one to the last row's mountain number because mountains count from zero. This
        /// assumes the row with the largest requirement sits on the last mountain.
        /// </summary>
        public int NumberOfMountains()
        {
            return m_collectionRewards[m_collectionRewards.Count - 1].mountain + 1;
        }

        /// <summary>
        /// Divides progress by the last row's scaled requirement, so 45 of 90 gives 0.5. The result
        /// is not clamped and exceeds 1 once progress passes the final requirement.
        /// </summary>
        public float OverallProgress() //0 to 1, 0 being beginning to 1 being peak of final mountain
        {
            float quantity = GetProgressQuantity();
            var Progress = quantity / m_collectionRewards[m_collectionRewards.Count - 1].GetScaledAmountRequired(m_eventData);
            return Progress;
        }

        /// <summary>
        /// Each tier of the current mountain adds 1 when passed, or the passed fraction of its
        /// step, and the sum is divided by the tier count. For example, say the previous mountain
        /// ends at 100, the tiers sit at 130, 160 and 200, and progress is 145. The first 30-point
        /// step is passed (1), 15 of the next 30 gives 0.5 and the third adds nothing, so 1.5 / 3 =
        /// 0.5.
        /// </summary>
        public float MountainProgress() //How far through the mountain you are, Top reached is 1.0.
        {
            float quantity = GetProgressQuantity();
            var mountain = GetCurrentMountainTier().mountain;
            float Progress = 0;
            int previousCost = 0;
            // On mountains after the first, progress is measured from the previous mountain's
            // final requirement.
            if (mountain > 0)
            {
                previousCost = GetFinalMountainTier(mountain - 1).GetScaledAmountRequired(m_eventData);
                quantity -= previousCost;
            }

            var mountain_rewards = GetMountainRewards();
            for (var i = 0; i < mountain_rewards.Count; i++)
            {
                var TierCost = mountain_rewards[i].GetScaledAmountRequired(m_eventData) -
                               previousCost;
                // Each step subtracts TierCost, leaving what remains beyond this tier. Once the
                // remainder is zero or below, later tiers add nothing.
                if (quantity > TierCost)
                {
                    Progress++;
                }
                else
                {
                    if (quantity > 0)
                        Progress += quantity / TierCost;
                }

                previousCost = mountain_rewards[i].GetScaledAmountRequired(m_eventData);
                quantity -= TierCost;
            }

            Progress /= mountain_rewards.Count;
            return Progress;
        }

        /// <summary>
        /// Gives the fraction of the way from the last passed requirement to the next one. With the
        /// previous mountain ending at 100, tiers at 130 and 160, and progress 145, the 130 tier is
        /// passed and the result is (145 − 130) / 30 = 0.5. Progress equal to a requirement returns
        /// 1 for that tier, because the pass test is strictly greater.
        /// </summary>
        public float TierProgress() //How far through the current reward, 0 is at start, 1 is reached.
        {
            float quantity = GetProgressQuantity();
            var previousTier = 0;
            var mountain = GetCurrentMountainTier().mountain;
            if (mountain > 0)
                previousTier = GetMountainCost(mountain - 1);

            var MountainRewards = GetMountainRewards();
            for (var i = 0; i < MountainRewards.Count; i++)
            {
                if (quantity > MountainRewards[i].GetScaledAmountRequired(m_eventData))
                {
                    previousTier = MountainRewards[i].GetScaledAmountRequired(m_eventData);
                    continue;
                }

                quantity -= previousTier;
                float TierCost = MountainRewards[i].GetScaledAmountRequired(m_eventData) - previousTier;
                return quantity / TierCost;
            }

            // Reached when progress is above every requirement on the current mountain.
            Debug.LogWarning("Tier Progress Failed");
            return 0;
        }

        public int GetNumerOfTiers()
        {
            return GetCollectionRewardData().Count;
        }

        public int GetPointsRequired(RDCollectionRewardData tier)
        {
            return tier.GetScaledAmountRequired(m_eventData);
        }

        public int GetMountainCost(int mountainNumber)
        {
            return GetFinalMountainTier(mountainNumber).GetScaledAmountRequired(m_eventData);
        }

        /// <summary>
        /// Queues the reward groups of every reached tier whose marker item is not held. Scalable
        /// rewards are scaled by rewardScaleFactor when the tier has useScale. For events with
        /// fractional daubers, dauber rewards get their inventory item prepared. The return value
        /// says whether anything was queued, and ShowNext receives onComplete either way.
        /// </summary>
        [Obsolete]
        public bool RedeemPrizes(Action onComplete = null)
        {
            var currentQuantity = GetProgressQuantity();
            var rewardQueue = new RewardWindowQueue();

            foreach (var reward in m_collectionRewards)
            {
                if (currentQuantity < reward.GetScaledAmountRequired(m_eventData)) continue;

                var eventNameWithIteration = GetEventNameWithIteration();
                var rewardItemName = RewardItemName(reference, reward.mountain, reward.tier);
                var numberOfSame = BingoPop.Get().networkDataController.Inventory.QuantityOfItem(rewardItemName);
                if (numberOfSame == 0)
                {
                    var group = BingoPop.Get().rewardGroups.GetRewardGroup(reward.rewardGroup);
                    var rewards = group.GetRewards();

                    if (rewards != null)
                    {
                        foreach (var rcReward in rewards)
                        {
                            float scale = 1f;
                            if (reward.useScale && rcReward.IsScalable)
                            {
                                scale = m_eventData.rewardScaleFactor;
                            }

                            rewardQueue.AddReward(rcReward, eventNameWithIteration, rewardItemName, scale);
                            rewardQueue.AddTierReward(rewardItemName, eventNameWithIteration);
                            if (rcReward.ItemName.Contains("dauber") &&
                                dauberRewardFraction < 1.0f)
                            {
                                TouchFragmentDauber(rcReward);
                            }
                        }
                    }
                }
            }

            var rewardsWereUnlocked = false;
            if (rewardQueue.GetRewardQueueCount() > 0)
                rewardsWereUnlocked = true;

            rewardQueue.ShowNext(onComplete);
            return rewardsWereUnlocked;
        }

        /// <summary>
        /// Makes sure a DauberItem exists for the reward, creating it with fragment progress "0"
        /// when GetItem yields none, then writes its last-seen quantity back.
        /// </summary>
        public void TouchFragmentDauber(Reward reward)
        {
            InventoryController inventory = BingoPop.Get().networkDataController.Inventory;

            DauberItem dauber = inventory.GetItem(reward.ItemName) as DauberItem;
            if (dauber == null)
            {
                inventory.CreateItem(reward.ItemName);
                dauber = inventory.GetItem(reward.ItemName) as DauberItem;
                inventory.SetItemTrait(reward.ItemName, DauberItem.FragmentProgressTraitKey, "0");
            }

            float lastSeenQuantity = DauberItem.LastSeenQuantity(dauber);
            DauberItem.SetLastSeenQuantity(dauber, lastSeenQuantity);
        }
        /// <summary>
        /// Adds dauberRewardFraction to the stored construction progress, so 0.5 + 0.25 stores
        /// 0.75. A sum reaching DauberItem.CompleteDauberProgress is stored as 1.0. When the
        /// re-read progress is complete, one unit of the dauber item is granted.
        /// </summary>
        public void DoFragmentDauberAwarding(Reward reward)
        {
            //dauber progress is stored in the reward.ItemName
            InventoryController inventory = BingoPop.Get().networkDataController.Inventory;
            DauberItem dauber = inventory.GetItem(reward.ItemName) as DauberItem;

            float oldProgress = dauber.GetConstructionProgress();
            float progressAmountThisTime = dauberRewardFraction;

            float newProgress = oldProgress + progressAmountThisTime;

            if(newProgress >= DauberItem.CompleteDauberProgress)
            {
                newProgress = 1.0f;
            }

            inventory.SetItemTrait(reward.ItemName, DauberItem.FragmentProgressTraitKey, "" + newProgress);
            if(dauber != null && dauber.GetConstructionProgress() >= DauberItem.CompleteDauberProgress)
            {
                string eventName = GetEventNameWithIteration();
                BingoPop.Get().networkDataController.Inventory.Transaction(reward.ItemName, 1, reward.ItemName, eventName);
            }
        }

        #region IHudable

        /// <summary>
        /// Removes inventory items left over from earlier iterations of this event when its icon is
        /// set up.
        /// </summary>
        public void HudIconInitialize(RDHudIcon hudIconData, HudIconView hudIconView)
        {
            //Clean up old iteration inventory items
            BingoPop.Get().collectionEvents.DeleteOldIterationItemsForEvent(this);
        }

        /// <summary>
        /// Checks run in order. A tutorial lock shows the finish-tutorial popup, and a missing
        /// network shows the offline message. Otherwise the collection window opens for this event.
        /// </summary>
        public void HudIconClick(HudIconView hudIconView)
        {
            if (BingoPop.Get().tutorialController.ShouldLockActionsOnLobbyScreen())
            {
                BingoPop.Get().tutorialController.ShowFinishTutorialPopup();
                return;
            }

            if (!BingoPop.Get().networkStatusCentre.IsNetworkAvailable())
            {
                OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!");
                return;
            }

            var window =
                (GlobalCollectionView) WindowController.InstantiateWindowController(GlobalCollectionView.WindowPrefab,
                    -1);
            window.Setup(this);
            // When the window hides, unredeemed goals are triggered and the bubble is
            // re-evaluated.
            window.OnHideStarted_Event.AddListener(() => { this.OnCollectionWindowHide(hudIconView); });
            window.Show();
        }

        public void HudIconRefresh(HudIconView hudIconView)
        {
            hudIconView.ToggleNotificationIcon(ShouldShowNotificationIcon());
        }

        public DateTime HudIconResourceEndTime()
        {
            return distributorEnd;
        }

        /// <summary>
        /// The icon shows only inside the time window and once the bundle is downloaded.
        /// </summary>
        public bool HudIconIsActiveAndValid()
        {
            return IsActiveByTime() && ArePackagesDownloaded();
        }

        private void OnCollectionWindowHide(HudIconView hudIconView)
        {
            var goals = BingoPop.Get().networkDataController.goals;
            goals.GetActiveStore().TriggerUnredeemedGoals();
            if (hudIconView != null)
                hudIconView.ToggleNotificationIcon(ShouldShowNotificationIcon());
        }

        #endregion
    }
}

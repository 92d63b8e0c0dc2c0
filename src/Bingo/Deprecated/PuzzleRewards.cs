/*
 * Holds per-stage puzzle reward data and the data of a reward distributor that builds a collection
 * reward group for each game. PuzzleRewardData finds its reward group by name through the global
 * BingoPop instance and reads reward amounts, a daily-bonus flag and daily-bonus token totals from
 * it. RewardDistributorData chooses a stage's reward group and points per cherry, using the stage
 * entry when it is set and the distributor default otherwise. It is active only inside a UTC time
 * window and only with positive points. GetCollectionRewardGroup sorts a group's rewards into
 * buckets by collection points, picks three neighbouring point tiers, and draws random rewards
 * from them until it reaches an ideal point total or the tile limit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Bingo.ReferenceData;
using Bingo;
using Velrilix.Framework.Casual;
namespace Bingo.Deprecated
{
    #region StageRewardDistributionData
    /// <summary>
    /// Plain reward record for one puzzle slot; rewardGroupName is the only link to the actual
    /// rewards, which are looked up again on every call.
    /// </summary>
    public class PuzzleRewardData
    {
        public int index;
        public StageData.PuzzleReward rewardType;
        public int value;
        public string rewardGroupName;
        public int numPieces;
        public bool unlimited;

        public PuzzleRewardData()
        {
        }

        /// <summary>
        /// Copies the arguments as given, with no checks.
        /// </summary>
        public PuzzleRewardData(StageData.PuzzleReward aRewardType, int aValue, string rewardGroup, int anIndex, int puzzleCount, bool _unlimited)
        {
            this.index = anIndex;
            this.rewardType = aRewardType;
            this.value = aValue;
            this.rewardGroupName = rewardGroup;
            this.numPieces = puzzleCount;
            this.unlimited = _unlimited;
        }

        /// <summary>
        /// True as soon as any reward's item name contains "puzzle_reward"; a missing group gives
        /// false.
        /// </summary>
        public bool IsDailyBonus()
        {
            bool isDailyBonus = false;
            RewardGroup xRewards = this.GetRewards();

            if (xRewards == null)
            {
                return false;
            }

            // Walks the group's full Rewards list rather than GetRewards(), so a random or
            // sequential group type has no effect here.
            foreach (Bingo.ReferenceData.Reward reward in xRewards.Rewards)
            {
                if (reward.ItemName.Contains("puzzle_reward"))
                {
                    isDailyBonus = true;
                    break;
                }
            }

            return isDailyBonus;
        }

        public RewardGroup GetRewards()
        {
            // Returns null when no group has this name, and every caller below treats null as "no
            // rewards".
            return BingoPop.Get().m_rewardGroups.GetRewardGroup(rewardGroupName);
        }

        /// <summary>
        /// Returns the quantity of the first reward whose item name matches exactly, or 0 when
        /// there is no match or no group.
        /// </summary>
        public int GetRewardAmount(string itemName)
        {
            RewardGroup rewards = this.GetRewards();
            
            // No rewards given.
            if (rewards == null)
            {
                return 0;
            }

            foreach (Bingo.ReferenceData.Reward reward in rewards.Rewards)
            {
                if (reward.ItemName == itemName)
                {
                    return reward.GetQuantity();
                }
            }
            return 0;
        }

        /// <summary>
        /// Sum the token amounts for all reward items in this data, wrapped in daily bonus items.
        /// </summary>
        public int GetDailyBonusTokenQuantity()
        {
            // This is kind of heinous but we can figure out what's in all the daily bonus items.
            int tokenAdd = 0;
            RewardGroup rewards = this.GetRewards();
            
            // No daily bonus.
            if (rewards == null)
            {
                return 0;
            }

            // Each "puzzle_reward" item names a daily bonus catalog item, whose own reward group
            // holds the actual token rewards.
            foreach (Bingo.ReferenceData.Reward reward in rewards.Rewards)
            {
                if (reward.ItemName.Contains("puzzle_reward"))
                {
                    RDDailyBonusItem bonusItem = null;

                    if (BingoPop.Get() != null)
                    {
                        bonusItem = BingoPop.Get().Catalogs.GetDailyBonusItem(reward.ItemName);
                    }
                    
                    if (bonusItem == null)
                    {
                        // A bonus item missing from the catalog is skipped, and the loop goes on
                        // with the remaining rewards.
                        continue;
                    }

                    RewardGroup bonusReward = BingoPop.Get().m_rewardGroups.GetRewardGroup(bonusItem.rewardGroupName);
                    if (bonusReward == null)
                    {
                        // A missing bonus reward group returns 0 and drops any tokens already
                        // summed, unlike the skip above.
                        return 0;
                    }

                    foreach (Bingo.ReferenceData.Reward bonusBit in bonusReward.Rewards)
                    {
                        if (bonusBit.ItemName == "tokens")
                        {
                            // Only rewards named exactly "tokens" are added; other items in the
                            // bonus group are ignored.
                            tokenAdd += bonusBit.GetQuantity();
                        }
                    }
                }
            }
            return tokenAdd;
        }
    }

    public class StageRewardDistributionData
    {
        /// <summary>
        /// The -1 default takes effect only when OverridePointsPerCherry is set.
        /// </summary>
        public int PointsPerCherry = -1;
        public bool OverridePointsPerCherry;
        public string RewardGroupName;
        public string stageRef;
    }

    public class RewardDistributorData
    {
        public string defaultRewardGroupName;
        public string distributorType;
        public int globalMinTiles;
        public int globalMaxTiles;
        public int pointsPerCherry;
        public DateTime start;
        public DateTime end;
        public string stageBoosterIcon;
        /// <summary>
        /// Keyed by stage reference; stages with no entry use the distributor-wide defaults.
        /// </summary>
        public Dictionary<string, StageRewardDistributionData> stageRewards;
        public string bundle;

        public RewardDistributorData()
        {
            this.stageRewards = new Dictionary<string, StageRewardDistributionData>();
        }

        /// <summary>
        /// Reward groups here come from the NDRewardGroups network data source, not from the
        /// m_rewardGroups collection that PuzzleRewardData uses.
        /// </summary>
        public RewardGroup GetRewardGroup(string stageRef)
        {
            NDRewardGroups rewardData = BingoPop.Get().networkDataController.GetDataSource(NetworkData.RewardGroups) as NDRewardGroups;
            string groupName = string.Empty;
            
            if (this.stageRewards.ContainsKey(stageRef) && 
                !string.IsNullOrEmpty(this.stageRewards[stageRef].RewardGroupName))
            {
                groupName = this.stageRewards[stageRef].RewardGroupName;
            }
            else
            {
                // The default is used both when the stage has no entry and when its entry has an
                // empty group name; an empty default gives null.
                groupName = this.defaultRewardGroupName;
            }

            if (!string.IsNullOrEmpty(groupName))
            {
                return rewardData.GetRewardGroup(groupName);
            }

            return null;
        }

        ///
        /// \brief
        ///         Get the points per cherry for a stage, using the stage override when set.
        /// 
        public int GetPointsPerCherryForStage(string stageRef)
        {
            int pointsPer = this.pointsPerCherry;

            if (this.stageRewards.ContainsKey(stageRef))
            {
                if (this.stageRewards[stageRef].OverridePointsPerCherry)
                {
                    // The override value replaces the default even when it is -1 or 0. With
                    // pointsPerCherry 5 and an override of -1, the result is -1, and
                    // IsActiveForStage is then false.
                    pointsPer = this.stageRewards[stageRef].PointsPerCherry;
                }
            }

            return pointsPer;
        }

        public bool IsActiveForStage(string stageRef)
        {
            // Zero or negative points per cherry turns the distributor off for that stage even
            // inside the time window.
            return this.IsActiveByTime() && this.GetPointsPerCherryForStage(stageRef) > 0;
        }

        public void DownloadPackages()
        {
            if (!string.IsNullOrEmpty(this.bundle))
            {
                BingoPop.Get().m_assetController.DownloadAssetBundle(this.bundle);
            }
        }

        public bool ArePackagesDownloaded()
        {
            if (string.IsNullOrEmpty(this.bundle))
            {
                // An empty bundle name counts as not downloaded.
                return false;
            }

            if (BingoPop.Get().m_assetController.IsBundleDownloaded(this.bundle))
            {
                return true;
            }
            
            return false;
        }

        public bool IsActiveByTime()
        {
            DateTime currTime = BingoPop.Get().m_time.UtcNow();
            // The end time is padded by one second, so an end of 12:00:00 stays active through
            // 12:00:00.999.
            return currTime >= this.start && currTime < this.end.AddSeconds(1.0);
        }

        /// <summary>
        /// Retrieves an appropriately scaled reward group for the given game configuration.
        /// </summary>
        public RewardGroup GetCollectionRewardGroup(BingoPopGame.GameLogicConfig gameConfig)
        {
            // get the full reward group
            RewardGroup xFullRewards = this.GetRewardGroup(gameConfig.StageData.stageRef);

            if (xFullRewards == null)
            {
                return null;
            }

            // The clone keeps the group name and reward type, and its rewards are rebuilt below,
            // so the stored group is never changed.
            RewardGroup xCollectionRewards = xFullRewards.Clone();
            xCollectionRewards.Rewards.Clear();

            // calculate the "ideal" total
            int nColPointsPerCherry = this.GetPointsPerCherryForStage(gameConfig.StageData.stageRef);
            if (nColPointsPerCherry == 0)
            {
                // Zero points gives no collection rewards at all.
                return null;
            }

            Bingo.ReferenceData.Stage xStageData = gameConfig.StageData;
            int nTotalIdealCollectionPoints = 0;
            // Loyalty stages scale with the current bet per card; other stages use the stage cost.
            // For example, a cost of 10 at 5 points per cherry gives an ideal total of 50.
            if (xStageData.ruleSet == Bingo.ReferenceData.Stage.RuleSet.Loyalty)
            {
                nTotalIdealCollectionPoints = gameConfig.m_currentBetPerCard * nColPointsPerCherry;
            }
            else
            {
                nTotalIdealCollectionPoints = xStageData.m_cost * nColPointsPerCherry;
            }

            // sort the rewards into "buckets" - one list for each reward group item name
            List<Bingo.ReferenceData.Reward> xAllRewards = xFullRewards.Rewards;
            List<int> xAllCachedPoints = new List<int>();

            Dictionary<int, List<Bingo.ReferenceData.Reward>> xAllPointRewardMap
                = new Dictionary<int, List<Bingo.ReferenceData.Reward>>();

            // Rewards with no collection catalog item are logged and left out. Every kept reward
            // adds its points to the list, so equal values appear more than once. For example,
            // points of 10, 10 and 20 give three entries and two buckets.
            foreach (Bingo.ReferenceData.Reward xSubReward in xAllRewards)
            {
                RDCollectionItem xCollectionItem = BingoPop.Get().Catalogs.GetCollectionItem(xSubReward.ItemName);
                if (xCollectionItem != null)
                {
                    int nCachedPoints = xCollectionItem.points;

                    xAllCachedPoints.Add(nCachedPoints);
                    if (!xAllPointRewardMap.ContainsKey(nCachedPoints))
                    {
                        xAllPointRewardMap.Add(nCachedPoints, new List<Bingo.ReferenceData.Reward>());
                    }

                    xAllPointRewardMap[nCachedPoints].Add(xSubReward);
                }
                else
                {
                    UnityEngine.Debug.LogWarning("CollectionRewards: Could not find reward item " + xSubReward.ItemName);
                }
            }

            // sort all items and then make sure we include the max
            xAllCachedPoints.Sort();

            // three point amounts are needed to select from consecutive buckets
            if (xAllCachedPoints.Count < 3)
            {
                // The count includes duplicate point values, so the three tiers chosen below can
                // share one point value.
                return null;
            }

            // Integer division. For example, 50 ideal points over 5 minimum tiles gives 10.
            int nIdealBucketSize = nTotalIdealCollectionPoints / this.globalMinTiles;

            int nMaxBucketIndex = -1;
            float fCurMaxIdealPoints = 0;
            // Scans the sorted points for the first value that reaches the ideal bucket size. Only
            // strictly larger values move the index. With points 2, 4, 8, 12, 20 and a bucket size
            // of 10, it stops at index 3 (12 points). If no value reaches the size, it ends on the
            // first entry holding the largest value.
            for (int i = 0; i < xAllCachedPoints.Count; ++i)
            {
                if (xAllCachedPoints[i] > fCurMaxIdealPoints)
                {
                    fCurMaxIdealPoints = xAllCachedPoints[i];
                    nMaxBucketIndex = i;

                    if (fCurMaxIdealPoints >= nIdealBucketSize)
                    {
                        break;
                    }
                }
            }

            // Forces at least index 2 so three indexes exist.
            if (nMaxBucketIndex < 2) // Always give back the min 3.
            {
                // Index 2 is the lowest that leaves room for the two tiers below it.
                nMaxBucketIndex = 2;
            }
            if (nMaxBucketIndex >= xAllCachedPoints.Count) // Never try to give more than total count.
            {
                nMaxBucketIndex -= 1;
            }

            // decide how to fill based on the bucket sizes
            List<int> xSelectedBuckets = new List<int>();
            // Tracks the lowest selected index, so a cheaper tier can be brought in when a
            // selected one would overshoot.
            int nLowBucketIndex = nMaxBucketIndex - 2;
            xSelectedBuckets.Add(nMaxBucketIndex - 2);
            xSelectedBuckets.Add(nMaxBucketIndex - 1);
            xSelectedBuckets.Add(nMaxBucketIndex);

            // add each of those groups
            int nCurPoints = 0;
            int nCurDrops = 0;
            for (int i = 0; i < xSelectedBuckets.Count; ++i)
            {
                int nSelectedIndex = xSelectedBuckets[i];
                int nSelectedPoints = xAllCachedPoints[nSelectedIndex];

                // pick a random item in that bucket to add
                List<Bingo.ReferenceData.Reward> xSelectedBucket = xAllPointRewardMap[nSelectedPoints];
                
                // One reward is taken from each of the three tiers before any limit is checked.
                // This can pass the ideal total or globalMaxTiles. In the 2/4/8/12/20 example, the
                // tiers 4, 8 and 12 start at 24 points.
                xCollectionRewards.Rewards.Add(ListHelper.SelectRandom(xSelectedBucket));
                ++nCurDrops;
                nCurPoints += nSelectedPoints;
            }

            // now distribute remaining balls randomly
            while (nCurPoints < nTotalIdealCollectionPoints && nCurDrops < this.globalMaxTiles)
            {
                // The chosen value is an index into the sorted points, and the points map back to
                // one shared bucket through the dictionary.
                int nSelectedIndex = xSelectedBuckets[UnityEngine.Random.Range(0, xSelectedBuckets.Count)];
                int nSelectedPoints = xAllCachedPoints[nSelectedIndex];

                // only add it if it doesn't put us too over the limit
                if (nCurPoints + nSelectedPoints > nTotalIdealCollectionPoints)
                {
                    // A tier that would overshoot is removed for good, and the next lower index
                    // joins if one is left. Continuing the example toward 50: 24+12+12 reaches 48.
                    // Another 12 would reach 60, so index 3 leaves and index 0 (2 points) joins. A
                    // 4 would reach 52, so index 1 leaves with nothing to replace it. The 8 tier
                    // is then removed as well, and a 2 finishes at 50.
                    xSelectedBuckets.Remove(nSelectedIndex);

                    --nLowBucketIndex;
                    if (nLowBucketIndex >= 0)
                    {
                        xSelectedBuckets.Add(nLowBucketIndex);
                    }
                    
                    // no more buckets - bail out
                    if (xSelectedBuckets.Count <= 0)
                    {
                        // The loop also ends once the points reach the ideal total or the drops
                        // reach globalMaxTiles.
                        break;
                    }
                }
                else
                {
                    // pick a random item in that bucket to add
                    List<Bingo.ReferenceData.Reward> xSelectedBucket = xAllPointRewardMap[nSelectedPoints];

                    xCollectionRewards.Rewards.Add(ListHelper.SelectRandom(xSelectedBucket));
                    ++nCurDrops;
                    nCurPoints += nSelectedPoints;
                }
            }

            // The clone keeps the source group's reward type, so RewardGroup.GetRewards on it
            // still returns all rewards, one random reward or one sequential reward.
            return xCollectionRewards;
        }
    }

    #endregion
}

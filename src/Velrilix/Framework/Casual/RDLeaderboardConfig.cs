/*
 * Reference data record for one leaderboard, which LeaderboardConfigs reads to build a runtime
 * config with dates, a repeat interval, rewards and an optional user segment.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
    [Group("Leaderboards")]
    public class RDLeaderboardConfig : BaseEntityDocument
    {
        public System.DateTime startDate;
        public System.DateTime endDate;
        public bool repeats;
        [EntityReference("LeaderboardIntervals", true)]
        public string interval;
        public LeaderboardType type;
        public LeaderboardRewardType rewardType;
        [EntityReference("RewardScaleSets", true)]
        public string rewards;
        [EntityReference("UserSegments", true)]
        public string userSegmentReference;

        /// <summary>
        /// Each entry assigns a reward group to a rank range and is applied on top of the base
        /// rewards scale set.
        /// </summary>
        public List<LeaderboardReward> rewardOverrides = new List<LeaderboardReward>();
        [Description("Used to scale rewards given from the reward group")]
        public float LeaderboardScale = 1f;

        public enum LeaderboardType
        {
            Timed,
            Persistent
        }

        public class LeaderboardReward
        {
            public int lowerRank;
            public int upperRank;
            [EntityReference("RewardGroups", true)]
            public string rewardGroup;
        }

        public RDLeaderboardConfig(string _refName)
        {
            reference = _refName;
        }
    }
}

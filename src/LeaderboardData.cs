/*
 * Holds leaderboard state for one leaderboard key as a map from board name to per-board data. Each
 * board holds world and friend leader lists, the player's own and last entries, rank-ranged
 * rewards and an end time. RegisterBoards creates empty entries for board names that are not yet
 * in the map.
 */
using System;
using System.Collections.Generic;
using Bingo.ReferenceData;
using Velrilix.Library.VelrilixTime;
using UnityEngine;
using Velrilix.Framework.Casual;

public class LeaderboardData
{
    public class RewardInfo
    {
        public Reward reward;

        public int amount;

        /// <summary>
        /// rangeLower and rangeUpper are both inclusive bounds, as GetRewardsForRank checks them.
        /// </summary>
        public int rangeUpper;

        public int rangeLower;

        public float scale;

        /// <summary>
        /// Multiplies the reward's quantity by the scale and rounds to the nearest int, so a scale
        /// of 1.2 on a quantity of 12 gives 14.4 and returns 14.
        /// </summary>
        public int GetScaledAmount()
        {
            return Mathf.RoundToInt(scale * (float)reward.GetQuantity());
        }
    }

    public class Leader
    {
        public bool unranked;

        public int rank;

        public float score;

        public string facebookId;

        public string dauberImage;

        public bool isEllipsis;
    }

    public class LeaderboardBoardData
    {
        public Leader lastLeader;

        public Leader selfLeader;

        public ObservableCollection<Leader> worldLeaders = new ObservableCollection<Leader>();

        public ObservableCollection<Leader> friendLeaders = new ObservableCollection<Leader>();

        public ObservableCollection<RewardInfo> rewards = new ObservableCollection<RewardInfo>();

        /// <summary>
        /// Starts at VelrilixTimeController.Epoch until an end time is assigned.
        /// </summary>
        public DateTime endTime = VelrilixTimeController.Epoch;

        public bool HasRewards()
        {
            if (rewards.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns every reward whose inclusive range contains the rank, in collection order. Rank
        /// 5 matches a 1..10 range, overlapping ranges yield several entries and no match yields an
        /// empty list.
        /// </summary>
        public List<RewardInfo> GetRewardsForRank(int rank)
        {
            List<RewardInfo> list = new List<RewardInfo>();
            foreach (RewardInfo reward in rewards)
            {
                if (rank >= reward.rangeLower && rank <= reward.rangeUpper)
                {
                    list.Add(reward);
                }
            }
            return list;
        }
    }

    public string leaderboardKey;

    public string quantityLabel;

    public Dictionary<string, LeaderboardBoardData> leaderboardBoardData = new Dictionary<string, LeaderboardBoardData>();

    /// <summary>
    /// Starts at DateTime.MinValue, earlier than any real timestamp.
    /// </summary>
    public DateTime lastUpdated = DateTime.MinValue;

    public LeaderboardData()
    {
    }

    /// <summary>
    /// A null or empty key is still stored; it only triggers a warning.
    /// </summary>
    public LeaderboardData(string key)
    {
        leaderboardKey = key;
        if (string.IsNullOrEmpty(key))
        {
            Debug.LogWarning("Leaderboard data created with empty key!");
        }
    }

    /// <summary>
    /// Adds an empty board for each name not yet present. Existing boards keep their data, and a
    /// name repeated in the list is added only once.
    /// </summary>
    public void RegisterBoards(List<string> boards)
    {
        for (int i = 0; i < boards.Count; i++)
        {
            if (!leaderboardBoardData.ContainsKey(boards[i]))
            {
                leaderboardBoardData.Add(boards[i], new LeaderboardBoardData());
            }
        }
    }
}

using System;
using System.Collections.Generic;

using Velrilix.Library.NetworkData;
using Bingo.ReferenceData;
using Bingo;
// Represents a data element on the server.  
public class RewardGroup
{
    /// <summary>
    /// Server-defined reward set; rewardType decides whether GetRewards returns all, one weighted
    /// random or the next sequential reward.
    /// </summary>
    public string GroupName;
    public string rewardType;
    public List<Bingo.ReferenceData.Reward> Rewards;

    public RewardGroup()
    {
        this.GroupName = "none";
        this.rewardType = RewardType.All;
        this.Rewards = new List<Bingo.ReferenceData.Reward>();
    }

    public class RewardType
    {
        public static string All = "all";
        public static string Random = "random";
        public static string Sequential = "sequential";
    }

    public void AddReward(Bingo.ReferenceData.Reward reward)
    {
        // Stores a copy so later edits to the caller's reward don't reach the group.
        this.Rewards.Add(reward.Clone());
    }
    
    /// <summary>
    /// Clone the data.
    /// </summary>
    /// <returns>A copy of this data.</returns>
    public RewardGroup Clone()
    {
        RewardGroup group = new RewardGroup();
        group.GroupName = this.GroupName;
        group.rewardType = this.rewardType;
        group.Rewards = new List<Bingo.ReferenceData.Reward>();

        foreach (Bingo.ReferenceData.Reward r in this.Rewards)
        {
            group.Rewards.Add(r.Clone());
        }

        return group;
    }
    
    public List<Bingo.ReferenceData.Reward> GetRewards()
    {
        if (this.rewardType == RewardType.Random)
        {
            Bingo.ReferenceData.Reward reward = this.GetRandomReward();
            if (reward != null)
            {
                return new List<Bingo.ReferenceData.Reward>() { reward };
            }
        }
        else if (this.rewardType == RewardType.Sequential)
        {
            Bingo.ReferenceData.Reward reward = this.GetSequentialReward(true); // don't have a "last" yet

            if (reward != null)
            {
                return new List<Bingo.ReferenceData.Reward>() { reward };
            }
        }
        else // "all"
        {
            // Returns the live list, not a copy; callers can change the group.
            return this.Rewards;
        }

        return null;
    }

    private Bingo.ReferenceData.Reward GetRandomReward()
    {
        // weaven in a list of probabilities to key by each reward
        List<KeyValuePair<float, Bingo.ReferenceData.Reward>> cdfList = new List<KeyValuePair<float, Bingo.ReferenceData.Reward>>();
        float weightSum = 0;
        foreach (Bingo.ReferenceData.Reward r in this.Rewards)
        {
            weightSum += r.Weight;
            KeyValuePair<float, Bingo.ReferenceData.Reward> pair = new KeyValuePair<float, Bingo.ReferenceData.Reward>(weightSum, r);
            cdfList.Add(pair);
        }

        // generate a random number a bit inside that range
        float rand = UnityEngine.Random.Range(0.001f, weightSum - 0.001f);

        // now loop through and find which bucket we should drop in
        for (int i = 0; i < cdfList.Count; ++i)
        {
            if (cdfList[i].Key >= rand)
            {
                return cdfList[i].Value;
            }
        }

        // this shouldn't ever happen unless something is horribly wrong...
        return null;
    }

    /// <summary>
    /// Returns the lowest-weight reward the player has none of; when all are owned, returns the
    /// highest-weight one if repeatLastReward is set.
    /// </summary>
    private Bingo.ReferenceData.Reward GetSequentialReward(bool repeatLastReward)
    {
        // find the highest weight - no weight defaults to 0
        Bingo.ReferenceData.Reward highest = null;
        Bingo.ReferenceData.Reward lowest = null;
        Bingo.ReferenceData.Reward nextOne = null;
        foreach (Bingo.ReferenceData.Reward r in this.Rewards)
        {
            if (lowest == null || r.Weight < lowest.Weight)
            {
                lowest = r;
            }
            if (highest == null || r.Weight > highest.Weight)
            {
                highest = r;
            }
			// Get the next reward (supports out of order definitions)
            if (nextOne == null || r.Weight < nextOne.Weight)
            {
                int playerQty = BingoPop.Get().networkDataController.Inventory.QuantityOfItem(r.ItemName);
				// Reads live inventory, so the result moves forward as the player collects each
				// item.
				if (playerQty == 0)
				{
					nextOne = r;
				}
            }
        }

        if (nextOne != null)
        {
            return nextOne;
        }
        else if (repeatLastReward && highest != null)
        {
            return highest;
        }
        else
        {
            return null;
        }
    }
}

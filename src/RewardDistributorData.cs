using UnityEngine;
using System;
using System.Collections.Generic;
using BingoPopGame;
using Velrilix.Library.NetworkData;

public class StageRewardDistributionData
{
	public string stageRef;
	public bool OverridePointsPerCherry = false;
	/// <summary>
	/// The value -1 means the base value is used unless the override flag is set.
	/// </summary>
	public int PointsPerCherry = -1; //if it should read from base
	public string RewardGroupName; //if it should read from base
};

public class RewardDistributorData
{
	public string defaultRewardGroupName; //the default reward group name
	public string distributorType;
	public int globalMinTiles;
	public int globalMaxTiles;
	public int pointsPerCherry;
	public DateTime start;
	public DateTime end;
	public string stageBoosterIcon;
	public Dictionary<string, StageRewardDistributionData> stageRewards; //overrides for reward groups, points per cherry per stage
	public string bundle;

	public RewardDistributorData()
	{
		stageRewards = new Dictionary<string, StageRewardDistributionData>();
	}

	public RewardGroup GetRewardGroup(string stageRef)
	{
		NDRewardGroups rewardGroups = BingoPop.Get().networkDataController.GetDataSource(3) as NDRewardGroups;
		
		//if there's a custom reward group for this stage, use that one
		string customRewardGroup = string.Empty;

		// A stage override applies only when it names a group; otherwise the default group is
		// used.
		if (stageRewards.ContainsKey(stageRef) && !string.IsNullOrEmpty(stageRewards[stageRef].RewardGroupName))
		{
			customRewardGroup = stageRewards[stageRef].RewardGroupName;
		}
		else //if not, use the default reward group
		{
			customRewardGroup = defaultRewardGroupName;
		}

		if (!string.IsNullOrEmpty(customRewardGroup))
		{
			return rewardGroups.GetRewardGroup(customRewardGroup);
		}

		return null;
	}

	public int GetPointsPerCherryForStage(string stageRef)
	{
		int retVal = pointsPerCherry;
		if (stageRewards.ContainsKey(stageRef))
		{
			if (stageRewards[stageRef].OverridePointsPerCherry)
			{
				retVal = stageRewards[stageRef].PointsPerCherry;
				
				//if the value is 0, this event is not applicable for this stage - ignore this part of the reward group
				if (retVal == 0)
				{
					return 0;
				}
			}
		}

		return retVal;
	}

	public bool IsActiveForStage(string stageRef)
	{
		return IsActiveByTime() && GetPointsPerCherryForStage(stageRef) > 0;
	}

	public void DownloadPackages()
	{
		if (!string.IsNullOrEmpty(bundle))
		{
			BingoPop.Get().m_assetController.DownloadAssetBundle(bundle);
		}
	}

	public bool ArePackagesDownloaded()
	{
		if (string.IsNullOrEmpty(bundle))
		{
			// An empty bundle name counts as not downloaded.
			return false;
		}

		if (BingoPop.Get().m_assetController.IsBundleDownloaded(bundle))
		{
			return true;
		}

		return false;
	}

	public bool IsActiveByTime()
	{
		DateTime utcNow = BingoPop.Get().time.UtcNow();
		return utcNow >= start && utcNow < end.AddSeconds(1);
	}

	/// <summary>
	/// Fills a clone of the stage reward group with collection items whose points add up toward the
	/// cherry investment, choosing from neighbouring point tiers.
	/// </summary>
	public RewardGroup GetCollectionRewardGroup(GameLogicConfig gameConfig)
	{
		RewardGroup baseGroup = GetRewardGroup(gameConfig.StageData.stageRef);
		if (baseGroup == null)
		{
			return null;
		}
		
		RewardGroup collectionGroup = baseGroup.Clone();
		collectionGroup.Rewards.Clear();
		

		int pointsPerCherry = GetPointsPerCherryForStage(gameConfig.StageData.stageRef);
		if (pointsPerCherry == 0)
		{
			return null;
		}
		

		StageData stageData = gameConfig.StageData;
		int cherryInvestment = 0;

		//calculate the cherry cost
		if ( stageData.Mode().ruleSet == StageData.RuleSet.RULESET_FAST_CARD )
		{
			cherryInvestment = gameConfig.m_currentBetPerCard * pointsPerCherry;
		}
		else
		{		
			cherryInvestment = stageData.m_cost * pointsPerCherry;
		}

		// flush out the group - assign items to point buckets
		List<Reward> rewards = baseGroup.Rewards;
		List<int> itemPointAmounts = new List<int>(); //list of the points per item
		Dictionary<int, List<Reward>> rewardPointGroups = new Dictionary<int, List<Reward>>(); //point amounts as keys, linked to item names
		
		//sort ites into point buckets
		foreach (Reward reward in rewards)
		{
			CollectionItem item = null;
			if (BingoPop.Get().ItemCatalogue() != null)
			{
				item = BingoPop.Get().ItemCatalogue().GetItem(reward.ItemName) as CollectionItem;
			}
			
			if (item != null)
			{
				int pointAmount = item.points;
				
				// One entry per reward, so a point value appears once per item; index steps below
				// move through items in ascending point order, and equal values share a bucket.
				itemPointAmounts.Add(pointAmount);
				
				if (!rewardPointGroups.ContainsKey(pointAmount))
				{
					rewardPointGroups.Add(pointAmount, new List<Reward>());
				}
				
				rewardPointGroups[pointAmount].Add(reward);
			}
			else
			{
				Debug.LogWarning ("CollectionRewards: Could not find reward item " + reward.ItemName);
			}
		}
		
		//sort point values
		itemPointAmounts.Sort();
		
		//three point amounts are needed to select from consecutive groups
		if (itemPointAmounts.Count < 3)
		{
			return null;
		}
		
		//find a point range that we'll select our rewards from.
		//the GlobalMinTiles and CostToCherryStep will define target point amount.
		//the group will then fetch three consecutive sections from the point-amounts array, and then select at random from there, iterating through as we build to the target point amount.
		
		//calculate how many points we'll aim for
		int targetPointAmount = cherryInvestment / globalMinTiles;
		
		//find which point amount group we should start from
		int stepIndex = -1;
		float pointAmount = 0; //how many points the selected index has
		
		//find the first index that has the target point amount
		for (int i = 0; i < itemPointAmounts.Count; i++)
		{
			if (itemPointAmounts[i] > pointAmount)
			{
				pointAmount = itemPointAmounts[i];
				stepIndex = i;
				
				if (pointAmount >= targetPointAmount)
				{
					break;
				}
			}
		}
		
		//set the top at least 2 rewards so we can decrement appropriately
		if (stepIndex < 2)
		{
			stepIndex = 2;
		}
		
		//set the top 1 away from the end so we can increment appropriately
		if (stepIndex >= itemPointAmounts.Count)
		{
			stepIndex -= 1;
		}

		//select from three consecutive point amount groups - this will be the base group
		List<int> selectedPointGroupIndices = new List<int>();
		
		int minSelectedIndex = stepIndex - 2;
		
		selectedPointGroupIndices.Add(stepIndex - 2);
		selectedPointGroupIndices.Add(stepIndex - 1);
		selectedPointGroupIndices.Add(stepIndex);

		//select one item from each
		int pointsToAward = 0;
		int itemsToAward = 0;
		
		foreach (int index in selectedPointGroupIndices)
		{
			int selectedPointAmount = itemPointAmounts[index];
			
			collectionGroup.Rewards.Add(ListHelper.SelectRandom(rewardPointGroups[selectedPointAmount]));
			itemsToAward++;
			
			pointsToAward += selectedPointAmount;
		}
		
		//iterate through items until the target point amount is reached, or until max tiles is hit
		while (pointsToAward < cherryInvestment && itemsToAward < globalMaxTiles)
		{
			int currentIndex = selectedPointGroupIndices[UnityEngine.Random.Range(0, selectedPointGroupIndices.Count)];
			int currentPoints = itemPointAmounts[currentIndex];
			
			// A tier that would overshoot is dropped and replaced by the next lower one; the loop
			// stops once no tier is left, at max tiles, or when points reach the investment.
			if (pointsToAward+currentPoints > cherryInvestment)
			{
				selectedPointGroupIndices.Remove(currentIndex);
				
				//shift the minSelectedIndex and insert if it is greater than 0
				minSelectedIndex--;
				
				if (minSelectedIndex >= 0)
				{
					selectedPointGroupIndices.Add(minSelectedIndex);
				}
				
				//exit the loop if nothing is in the index list
				if (selectedPointGroupIndices.Count <= 0)
				{
					break;
				}
				
				continue;
			}
			
			collectionGroup.Rewards.Add(ListHelper.SelectRandom(rewardPointGroups[currentPoints]));
			itemsToAward++;
			
			pointsToAward += currentPoints;
		}

		return collectionGroup;
	}
}

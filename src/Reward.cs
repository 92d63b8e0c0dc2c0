/*
 * One reward entry with inclusive quantity and count ranges, a weight and a scalable flag. The
 * getters roll a value within their range, and the setters collapse a range to one fixed value.
 */
using System;
using UnityEngine;

public class Reward
{
	public int QuantityMin = 0;
	public int QuantityMax = 0;
	public int NumRewardsMin = 0;
	public int NumRewardsMax = 0;
	public float Weight = 0f;
	public string ItemName = string.Empty;
	public bool IsScalable = false;

	public Reward (string itemName)
	{
		ItemName = itemName;
	}

	public Reward (string itemName, int quantityMin, int quantityMax, int numRewardsMin, int numRewardsMax, float weight)
	{
		ItemName = itemName;
		QuantityMin = quantityMin;
		QuantityMax = quantityMax;
		NumRewardsMin = numRewardsMin;
		NumRewardsMax = numRewardsMax;
		Weight = weight;
	}

	public void SetQuantity(int qty)
	{
		QuantityMax = QuantityMin = qty;
	}

	public void SetNumRewards(int numRewards)
	{
		NumRewardsMin = NumRewardsMax = numRewards;
	}

	public int GetQuantity()
	{
		// The int overload excludes its upper bound, so adding 1 makes QuantityMax reachable: a
		// minimum of 5 and maximum of 10 yields 5 to 10.
		return UnityEngine.Random.Range (QuantityMin, QuantityMax + 1);
	}

	public int GetNumRewards()
	{
		return UnityEngine.Random.Range (NumRewardsMin, NumRewardsMax + 1);
	}

	public Reward Clone()
	{
		// Copies every field into a new, independent instance.
		return new Reward(ItemName)
		{
			QuantityMin = this.QuantityMin, 
			QuantityMax = this.QuantityMax, 
			NumRewardsMin = this.NumRewardsMin, 
			NumRewardsMax = this.NumRewardsMax, 
			Weight = this.Weight,
			IsScalable = this.IsScalable
		};
	}
}

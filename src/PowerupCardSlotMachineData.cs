/*
 * Cost and reel tables for a powerup slot machine. Cost levels are looked up by type, and each one
 * holds a price formula and weighted reels that pick a powerup name.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerupCardSlotMachineData
{
	public string name;
	
	public List<PowerupCardSlotCostData> costLevels = new List<PowerupCardSlotCostData>();

	/// <summary>
	/// The first level whose costType matches is returned; null means no level matches.
	/// </summary>
	public PowerupCardSlotCostData GetCostLevel(string costLevel)
	{
		foreach (PowerupCardSlotCostData cost in costLevels) 
		{
			if (cost.costType == costLevel)
			{
				return cost;
			}
		}
		return null;
	}
}

public class PowerupCardSlotCostData
{
	public string costType;
	public float baseCost;
	public float cardMultiplier;
	public int minCost;
	
	public Dictionary<int, PowerupCardSlotReelData> reels = new Dictionary<int, PowerupCardSlotReelData>();
	
	public int PowerupCost(int numCards, int betPerCard)
	{
		// baseCost is applied once, not per card. With bet 10, baseCost 2, 4 cards and multiplier
		// 0.5, the result is 20 + 20 = 40, raised to minCost if that is higher.
		float baseCostPerCard = betPerCard * baseCost;
		float baseCostForCards = baseCostPerCard + (betPerCard * numCards * cardMultiplier);
		return Mathf.Max(minCost, Mathf.RoundToInt(baseCostForCards));
	}
}

public class PowerupCardSlotReelData
{
	public int reelIndex;
	public Dictionary<string, int> cards = new Dictionary<string, int>();
	
	public int totalWeight
	{
		get {
			int retVal = 0;
			foreach (int weight in cards.Values) {
				retVal += weight;
			}
			return retVal;
		}
	}

	public string SelectWeightedRandomPowerup()
	{
		// The int overload returns 0 to totalWeight-1. Weights are subtracted in key order until
		// the roll goes negative, so with A=2 and B=3, rolls 0-1 pick A and rolls 2-4 pick B.
		// Empty reels or all-zero weights give null.
		float itemWeight = Random.Range(0, totalWeight);
		
		foreach (string generateableData in cards.Keys) {
			itemWeight -= cards[generateableData];
			if (itemWeight < 0) {
				return generateableData;
			}
		}
		
		return null;
	}
}

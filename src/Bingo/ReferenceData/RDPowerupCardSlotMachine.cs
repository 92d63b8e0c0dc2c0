/*
 * Reference data for a powerup card slot machine. Cost levels are looked up by costType. Each
 * level has a cost formula and reels whose cards are picked by a weighted random draw.
 */
using System;
using System.Collections.Generic;

using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	public class PowerupCardSlotCostData
	{
		public string costType;
		public float baseCost;
		public float cardMultiplier;
		public int minCost;

		public Dictionary<int, PowerupCardSlotReelData> reels = new Dictionary<int, PowerupCardSlotReelData>();
		
		public PowerupCardSlotCostData()
		{}
		
		/// <summary>
		/// Cost is betPerCard*baseCost plus betPerCard*numCards*cardMultiplier. It is rounded with
		/// Math.Round, which sends ties to even, then raised to at least minCost. Example: bet 100,
		/// baseCost 0.5, 4 cards and multiplier 0.25 give 50 + 100 = 150.
		/// </summary>
		public int PowerupCost(int numCards, int betPerCard)
		{
			float betCost = betPerCard * baseCost;
			float res = betCost + (betPerCard * numCards) * cardMultiplier;
			return Math.Max(minCost, (int) Math.Round(res));
		}
	}
	
	public class PowerupCardSlotReelData
	{
		public int reelIndex;
		public Dictionary<string, int> cards = new Dictionary<string, int>();

		public PowerupCardSlotReelData()
		{}
		
		public int GetTotalWeight()
		{
			int sum = 0;
			
			foreach (int weight in cards.Values)
			{
				sum += weight;
			}
			
			return sum;
		}

		/// <summary>
		/// Draws an integer below the total weight, then subtracts card weights until the remainder
		/// goes negative. With a:3 and b:1, draws 0–2 pick a and 3 picks b. With no cards, null is
		/// returned.
		/// </summary>
		public string SelectWeightedRandomPowerup()
		{
			var weightedRandom = UnityEngine.Random.Range(0, GetTotalWeight());
			
			foreach (string key in cards.Keys)
			{
				weightedRandom -= cards[key];
				
				if (weightedRandom < 0)
				{
					return key;
				}
			}

			return null;
		}
	}
	
	[Group("Stage")]
	public class RDPowerupCardSlotMachine: BaseEntityDocument
	{
		public List<PowerupCardSlotCostData> costLevels = new List<PowerupCardSlotCostData>();

		public RDPowerupCardSlotMachine(string _refValue)
		{
			reference = _refValue;
		}
		
		/// <summary>
		/// Returns the first cost level whose costType exactly equals the argument, or null.
		/// </summary>
		public PowerupCardSlotCostData GetCostLevel(string costLevel)
		{
			foreach (PowerupCardSlotCostData costData in costLevels)
			{
				if (costData.costType == costLevel)
				{
					return costData;
				}
			}
			
			return null;
		}
	}
}

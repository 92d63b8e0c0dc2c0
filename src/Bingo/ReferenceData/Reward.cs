using System;
using UnityEngine;
using System.Linq;

namespace Bingo.ReferenceData
{
	public class Reward
	{
		public string ItemName = string.Empty;

		public int QuantityMin = 0;
		public int QuantityMax = 0;

		public int NumRewardsMin = 0;
		public int NumRewardsMax = 0;

		public float Weight = 0f;

		public bool IsScalable = false;

		public Reward() {}

		public Reward( string itemName )
		{
			this.ItemName = itemName;
		}

		public Reward(string itemName, int quantityMin, int quantityMax, int numRewardsMin, int numRewardsMax, float weight)
		{
			this.ItemName = itemName;
			this.QuantityMin = quantityMin;
			this.QuantityMax = quantityMax;
			this.NumRewardsMin = numRewardsMin;
			this.NumRewardsMax = numRewardsMax;
			this.Weight = weight;
		}

		//updates both max and min reward amounts
		public void SetQuantity(int qty)
		{
			this.QuantityMax = this.QuantityMin = qty;
		}

		//updates both max and min number of rewards amounts
		public void SetNumRewards(int numRewards)
		{
			this.NumRewardsMin = this.NumRewardsMax = numRewards;
		}

		//returns a random quantity for this reward.  min try never exceede max
		public int GetQuantity()
		{
			// Unity's integer Range excludes the maximum, so +1 makes QuantityMax reachable. For
			// example, 5 to 7 gives 5, 6 or 7. If Min is greater than Max, the result is not in
			// the intended range.
			return UnityEngine.Random.Range(QuantityMin, QuantityMax + 1 );
		}

		//return random number of rewards from this reward.  min never exceeds max
		public int GetNumRewards()
		{
			// The upper bound is inclusive for the same reason as in GetQuantity.
			return UnityEngine.Random.Range(NumRewardsMin, NumRewardsMax + 1);
		}

		/// <summary>
		/// Copies every field, so changes made to the copy do not affect this reward.
		/// </summary>
		public Reward Clone()
		{
			return new Reward(ItemName)
			{
				QuantityMin = QuantityMin,
				QuantityMax = QuantityMax,
				NumRewardsMin = NumRewardsMin,
				NumRewardsMax = NumRewardsMax,
				Weight = Weight,
				IsScalable = IsScalable
			};
		}
	}
}

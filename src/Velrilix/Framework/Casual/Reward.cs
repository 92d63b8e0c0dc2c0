using Velrilix.Library.ReferenceData;
using UnityEngine;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// A single item reward, with a quantity range, a range for the number of rewards and a weighting.
	/// </summary>
	public class Reward
	{
		public int QuantityMin;
		public int QuantityMax;
		public int NumRewardsMin;
		public int NumRewardsMax;
		public float Weight;
		public bool IsScalable;
		[Required(true)]
		public string ItemName = string.Empty;

		public Reward()
		{
		}

		public Reward(string itemName)
		{
			ItemName = itemName;
		}

		public Reward(string itemName, int quantityMin, int quantityMax, int numRewardsMin, int numRewardsMax, float weight)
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
			// No clamp here, unlike the float overload: 0 or a negative value is stored as given.
			QuantityMax = QuantityMin = qty;
		}

		/// <summary>
		/// Sets a fixed quantity, rounded down and never less than 1.
		/// </summary>
		public void SetQuantity(float qty)
		{
			// For example, 2.9 gives 2 and 0.4 gives 1.
			QuantityMax = QuantityMin = Mathf.Max(Mathf.FloorToInt(qty), 1);
		}

		public void SetNumRewards(int numRewards)
		{
			NumRewardsMin = NumRewardsMax = numRewards;
		}

		/// <summary>
		/// Rolls a quantity between QuantityMin and QuantityMax, both inclusive.
		/// </summary>
		public int GetQuantity()
		{
			// The int overload of Random.Range excludes its max, hence the +1. Min 2 and Max 5 can
			// return 2, 3, 4 or 5.
			return Random.Range(QuantityMin, QuantityMax + 1);
		}

		/// <summary>
		/// Rolls a number of rewards between NumRewardsMin and NumRewardsMax, both inclusive.
		/// </summary>
		public int GetNumRewards()
		{
			return Random.Range(NumRewardsMin, NumRewardsMax + 1);
		}

		/// <summary>
		/// Every field must be copied here. A field added to Reward but not to Clone is lost when
		/// groups are built or scaled.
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

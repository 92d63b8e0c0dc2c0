/*
 * Runs a gacha pull over a box's reference data, making numRolls rolls per pull. Each tier's
 * guaranteed rolls are filled first, in list order, and the remaining rolls pick a tier by weight.
 * Each roll draws from the tier's reward group. It switches to the tier's alternate group when
 * that group exists and a drawn item is already owned or repeats an earlier roll in the same pull.
 * The results then go through ListHelper.Shuffle, so guaranteed rolls are not grouped at the
 * front.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.VelrilixTime;
using Velrilix.Library.Inventory;
using UnityEngine;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual.GachaBox
{
	public class GachaBox
	{
		private RDGachaBox m_gachaBox;

		private EventSchedule m_schedule;

		public GachaBox(RDGachaBox _gachaBox, EventSchedule schedule)
		{
			m_gachaBox = _gachaBox;
			m_schedule = schedule;
		}

		public string reference { get { return m_gachaBox.reference; } }
		public string name { get { return m_gachaBox.name; } }
		public string description { get { return m_gachaBox.description; } }
		public string imageURL { get { return m_gachaBox.imageURL; } }
		public bool allTime { get { return m_gachaBox.allTime; } }
        public string ticketItem { get { return m_gachaBox.ticketItem; } }
		public int ticketCost { get { return m_gachaBox.ticketCost; } }
		public int numRolls { get { return m_gachaBox.numRolls; } }
		protected List<RDGachaBox.GachaPrizeTier> prizeTiers { get { return m_gachaBox.prizeTiers; } }

		public virtual bool CanPurchase(InventoryController inventoryCntrl)
		{
			// Passes when the tickets owned cover the cost, e.g. 5 held against a cost of 5.
			return inventoryCntrl.QuantityOfItem(ticketItem) >= ticketCost;
		}

		public DateTime StartTime()
		{
			return m_schedule.StartTime();
		}

		public DateTime EndTime()
		{
			return m_schedule.EndTime();
		}

		//Make gacha pull that encompasses several ROLLs
		public virtual List<GachaRollResult> MakeGachaPull(InventoryController inventoryCntrl, RewardGroups rewardsCntrl)
		{
			List<GachaRollResult> results = new List<GachaRollResult>();

			if(prizeTiers == null || prizeTiers.Count == 0)
			{
				return results;
			}

			// Gets tiers rolls guaranteed from the available tiers at its discretion
			int rollsLeft = numRolls;

			// Guarantees are spent in tier order and capped by numRolls. With numRolls 5 and
			// guarantees 2 and 1, three rolls are guaranteed and two go to the weighted draw. With
			// numRolls 2 and a first-tier guarantee of 3, the first tier takes both. A roll whose
			// reward group is missing still uses up a roll, so the list can be shorter than
			// numRolls.
			for (int i = 0; i < prizeTiers.Count; i++)
			{
				for (int j = 0; rollsLeft > 0 && j < prizeTiers[i].guarantee; j++, rollsLeft--)
				{
					GachaRollResult result = MakeSingleRoll(prizeTiers[i], inventoryCntrl, rewardsCntrl, results);
					if (result != null)
					{
						results.Add(result);
					}
				}

				if (rollsLeft <= 0)
					break;
			}

			// Make the rest of the ROLLS from weighted probability
			if (rollsLeft > 0)
			{
				//Sum total probability (weight) of all tiers
				float totalWeight = 0;

				if (prizeTiers != null)
				{
					for (int i = 0; i < prizeTiers.Count; i++)
					{
						totalWeight += prizeTiers[i].weight;
					}
				}

				for (; rollsLeft > 0; rollsLeft--)
				{
					// Picks a point along the stacked tier weights and walks down them. With
					// weights 1 and 3 (total 4), rand 2.5 skips the first tier (2.5 > 1), drops to
					// 1.5 and lands in the second. prizeTiers[0] is the fallback if the walk
					// passes the end.
					float rand = UnityEngine.Random.Range(0.0f, totalWeight);

					RDGachaBox.GachaPrizeTier prizeTier = prizeTiers[0];

					for (int i = 0; i < prizeTiers.Count; i++)
					{
						if (rand <= prizeTiers[i].weight)
						{
							prizeTier = prizeTiers[i];
							break;
						}

						rand -= prizeTiers[i].weight;
					}

					// Passing the results so far lets the duplicate check see items granted
					// earlier in this same pull.
					GachaRollResult gachaResult = MakeSingleRoll(prizeTier, inventoryCntrl, rewardsCntrl, results);
					if (gachaResult != null)
					{
						results.Add(gachaResult);
					}
				}
			}

			//Shuffle results in the end so that guaranteed entries are shuffled altogether 
			ListHelper.Shuffle<GachaRollResult>(results);

			return results;
		}

		public virtual bool CanAwardItem(string itemName, InventoryController inventory, List<GachaRollResult> previousRolls)
		{
			if(inventory.QuantityOfItem(itemName) > 0)
			{
				return false;
			}

			foreach(var roll in previousRolls)
			{
				// Only the first reward of each earlier roll is compared.
				if(roll.rewards != null && roll.rewards.Count > 0 && itemName == roll.rewards[0].ItemName)
				{
					return false;
				}
			}

			return true;
		}

		//Make a gacha roll given its prize tier
		protected virtual GachaRollResult MakeSingleRoll(RDGachaBox.GachaPrizeTier prizeTier, InventoryController inventory, RewardGroups rewardsCntrl, List<GachaRollResult> previousRolls)
		{
			RewardGroup rewards = rewardsCntrl.GetRewardGroup(prizeTier.rewardGroup);
			RewardGroup altRewards = rewardsCntrl.GetRewardGroup(prizeTier.alternateReward);

			if (rewards != null)
			{
				GachaRollResult result = new GachaRollResult();
				result.original = rewards.GetRewards(inventory);

				bool duplicate = false;
				
				//Determine whether it is a duplicate or not
				if (altRewards != null && result.original != null && result.original.Count > 0)
				{
					for (int i = 0; i < result.original.Count; i++)
					{
						if (!CanAwardItem(result.original[i].ItemName, inventory, previousRolls))
						{
							duplicate = true;
						}

						if (duplicate)
							break;
					}
				}

				if (duplicate)
				{
					result.rewards = altRewards.GetRewards(inventory);
				}
				else
				{
					result.rewards = result.original;
				}

				result.isDuplicate = duplicate;
				return result;
			}
			else
			{
				Debug.LogWarning("GachaBoxes: GachaPrizeTier with null or invalid RewardGroup reference");
			}

			return null;
		}

		//Get all possible rewards with their probabilities of success
		public List<GachaMember> GetPossibleRewards(RewardGroups rewardsCntrl)
		{
			List<GachaMember> possibleRewards = new List<GachaMember>();
			if (rewardsCntrl == null)
			{
				return possibleRewards;
			}
			for (int i = 0; i < prizeTiers.Count; i++)
			{
				RewardGroup rewards = rewardsCntrl.GetRewardGroup(prizeTiers[i].rewardGroup);
				if (rewards != null)
				{
					for (int j = 0; j < rewards.Rewards.Count; j++)
					{
						Reward reward = rewards.Rewards[j];
						// A reward's chance is its weight in the group times its tier's weight,
						// e.g. 2 × 0.5 = 1. Guarantees are not counted. The list is then sorted by
						// this product, lowest first, through GachaMember.CompareTo.
						possibleRewards.Add(new GachaMember(reward, reward.Weight * prizeTiers[i].weight));
					}
				}
			}

			possibleRewards.Sort();

			return possibleRewards;
		}
	}
}

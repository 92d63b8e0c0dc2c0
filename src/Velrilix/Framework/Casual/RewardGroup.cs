using System;
using System.Collections.Generic;
using Velrilix.Library.Inventory;
using UnityEngine;

namespace Velrilix.Framework.Casual
{
	public class RewardGroup
	{
		protected const string ScaledGroupSuffix = "_scaled";
		
		public string GroupName;
		public RDRewardGroup.GrantMethod grantMethod;
		public List<Reward> Rewards;
		
		public RewardGroup()
		{
			GroupName = "none";
			grantMethod = RDRewardGroup.GrantMethod.All;
			Rewards = new List<Reward>();
		}
		
		public void AddReward(Reward reward)
		{
			// A copy is stored, so later changes to the caller's reward do not reach this group.
			Rewards.Add(reward.Clone());
		}
		
		public RewardGroup Clone()
		{
			RewardGroup rewardGroupClone = new RewardGroup 
			{
				GroupName = GroupName,
				grantMethod = grantMethod,
				Rewards = new List<Reward>()
			};
			
			foreach(Reward reward in Rewards)
			{
				rewardGroupClone.Rewards.Add(reward.Clone());
			}
			
			return rewardGroupClone;
		}
		
		/// <summary>
		/// Only IsScalable rewards change, and only their quantities; NumRewards and Weight are
		/// kept. Math.Round rounds halves to even. With scalar 1.5, a range 3-7 becomes 4-10 (4.5
		/// becomes 4, 10.5 becomes 10). A small scalar can round a quantity down to 0.
		/// </summary>
		public RewardGroup CreateScaledClone(float scalar)
		{
			RewardGroup scaledRewardGroup = new RewardGroup();
			scaledRewardGroup.GroupName = GroupName + ScaledGroupSuffix;
			scaledRewardGroup.grantMethod = grantMethod;
			for(int i = 0; i < Rewards.Count; i++)
			{
				Reward nonScaledReward = Rewards[i];
				Reward scaledReward = nonScaledReward.Clone();
				scaledReward.IsScalable = nonScaledReward.IsScalable;
				if(scaledReward.IsScalable)
				{
					scaledReward.QuantityMin = (int)Math.Round((float)scaledReward.QuantityMin * scalar);
					scaledReward.QuantityMax = (int)Math.Round((float)scaledReward.QuantityMax * scalar);
				}
				
				scaledRewardGroup.Rewards.Add(scaledReward);
			}
			
			return scaledRewardGroup;
		}
		
		/// <summary>
		/// Calculates which rewards to grant based on the rewards contained by this group, and their own weightings.
		/// An individual item can be guaranteed to be granted if its weight is set sufficiently high over others.
		/// </summary>
		public List<Reward> GetRewards(InventoryController inventoryController)
		{
			// Random and Sequential return a one-item list, or null when nothing could be picked,
			// as with an empty Rewards list.
			if (grantMethod == RDRewardGroup.GrantMethod.Random)
			{
				Reward rewardToGrant = GetRandomReward(Rewards);
				if (rewardToGrant != null)
				{
					return new List<Reward>() { rewardToGrant };
				}
			}
			else if (grantMethod == RDRewardGroup.GrantMethod.Sequential)
			{
				Reward rewardToGrant = GetSequentialReward(/*repeatLastReward*/true, inventoryController);
				if (rewardToGrant != null)
				{
					return new List<Reward>() { rewardToGrant };
				}
			}
			else
			{
				// This is the group's own list, not a copy, so a caller that changes it changes
				// this group.
				return Rewards;
			}

			return null;
		}

		public static Reward GetRandomReward(List<Reward> rewardsList)
		{
			//Each reward is effectively given a range of N in a number line,
			//where N is the weight of the reward.
			List<KeyValuePair<float, Reward>> rewardRangeBounds = new List<KeyValuePair<float, Reward>>();
			
			// Bounds are running totals. Weights 1 and 3 give bounds 1 and 4, and the roll falls
			// between 0.001 and 3.999.
			float totalWeight = 0;
			foreach(Reward reward in rewardsList)
			{
				totalWeight += reward.Weight;
				rewardRangeBounds.Add(new KeyValuePair<float, Reward>(totalWeight, reward));
			}

			//The following code essentially roles a random number from (0, totalWeight],
			//then seeing which rewards' range it falls into.
			//Note that this favors the reward that has a higher range with a tie, as it's "lower count"
			//Such a case happens when there's a 0 weight, for example, but that wouldn't happen 
			//in this part of the code anyway
			float rand = UnityEngine.Random.Range(0.001f, totalWeight - 0.001f);
			
			for(int i = 0; i < rewardRangeBounds.Count; i++)
			{
				// The first bound at or above the roll wins, so a tie goes to the earlier entry. A
				// zero-weight reward shares the previous bound and loses to it. With an empty list
				// there is nothing to match, and null is returned.
				if(rewardRangeBounds[i].Key >= rand)
				{
					return rewardRangeBounds[i].Value;
				}
			}
			
			//I think this shouldn't ever happen.
			return null;
		}
		
		/// <summary>
		/// Gets the reward that should be granted given a set of rewards already granted this level session.
		/// If all possible rewards have already been granted, returns the last possible reward.
		/// </summary>
		private Reward GetSequentialReward(bool repeatLastReward, InventoryController inventoryController)
		{
			Reward firstReward = null; //the first in order reward on the lobby (lowest weight value)
			Reward lastReward = null; //the last in order reward on the lobby (highest value weight)
			Reward nextReward = null; //the first in order reward quantity were NOT granted during this session, if any
			
			foreach(Reward reward in Rewards)
			{
				//find the first and last rewards and update together
				if(firstReward == null || reward.Weight < firstReward.Weight)
				{
					firstReward = reward;
				}
				
				if(lastReward == null || reward.Weight > lastReward.Weight)
				{
					lastReward = reward;
				}
				
				//if the reward we're looking at is next in order,
				//see if it's already granted for the session and take it if not
				if(nextReward == null || reward.Weight < nextReward.Weight)
				{
					// The inventory is queried only for a reward that would come before the
					// current candidate.
					int itemQuantity = inventoryController.QuantityOfItem(reward.ItemName);
					if(itemQuantity == 0)
					{
						nextReward = reward;
					}
				}
			}
			
			//take the next reward that wasn't granted yet, if any.
			if(nextReward != null)
			{
				return nextReward;
			}
			
			//if we've run through all the rewards, repeat the last one.
			if(repeatLastReward && lastReward != null)
			{
				return lastReward;
			}
			
			return null;
		}

	}
}

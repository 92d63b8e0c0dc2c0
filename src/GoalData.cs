/*
 * Tracks one goal against an inventory metadata item: progress is the item's quantity minus a
 * stored starting amount, and the redeemed flag, expiry and starting amount live as traits on that
 * item, named after the goal length. Initialize must be called before use, since most members read
 * the inventory directly. InitializeItemTraits moves the goal into a new period when a later
 * expiry arrives, Rollover restarts the count without granting rewards, and Redeem grants the
 * scaled rewards once per period.
 */
using System.Collections.Generic;
using System;
using Velrilix.Library.Analytics;
using UnityEngine;
using Velrilix.Library.VelrilixTime;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;
using Velrilix.Library.PopInventory;

public class GoalData
{
	public string goalName;
	public string readableName;
	private string _goalDescription;
	public string rewardGroupName;

	public string iconPath;
	public string metadataItem;
	public GoalLength goalLength;
	public int    amountRequired;
	public int	  unlockLevel;

	public Dictionary<string, float> rewardsScales;

	private InventoryController m_inventory;

	public GoalData() {}

	public string goalDescription {
		get{
			string desc = _goalDescription;

			// For the play_highest_stage goal every '%' becomes the name of the highest stage
			// playable at the player's level.
			if (metadataItem == "play_highest_stage") {
				Stage stage = BingoPop.Get().stages.GetHighestPlayableStage(m_inventory.Level);
				desc = desc.Replace("%", stage.name);
			}

			return desc;
		}
		set{ _goalDescription = value; }
	}

	public double expiryTimestamp
	{
		get
		{
			// 0 means no expiry: no inventory, no trait, or an empty trait.
			if (m_inventory == null)
				return 0;
			
			MetadataItem item = m_inventory.FindOrCreateItem(metadataItem) as MetadataItem;
			if (item != null && item.CustomTrait(expiryTrait) != null)
			{
				string expiryString = item.CustomTrait(expiryTrait) as string;
				if (string.IsNullOrEmpty(expiryString))
					return 0;
				return Convert.ToDouble(expiryString);
			}
			
			return 0;
		}
	}

	public int currentProgress
	{
		get
		{
			if (m_inventory == null)
				return 0;
			
			MetadataItem item = m_inventory.FindOrCreateItem(metadataItem) as MetadataItem;
			// Example: quantity 120 with starting amount 100 gives 20.
			if (item != null)
				return item.Quantity - startingAmount;
			
			return 0;
		}
	}

	public int startingAmount
	{
		get
		{
			MetadataItem item = m_inventory.FindOrCreateItem(metadataItem) as MetadataItem;
			if (item != null && item.CustomTrait(startingAmountTrait) != null)
			{
				return Convert.ToInt32(item.CustomTrait(startingAmountTrait));
			}
			
			return 0;
		}
	}

	/// <summary>
	/// Trait names follow the goal length, e.g. Weekly gives weekly_goal_redeemed,
	/// weekly_goal_expiry and weekly_goal_start_amount.
	/// </summary>
	string redeemedTrait { get { return goalLength.ToString().ToLower() + "_goal_redeemed"; } }
	string expiryTrait { get { return goalLength.ToString().ToLower() + "_goal_expiry"; } }
	string startingAmountTrait { get { return goalLength.ToString().ToLower() + "_goal_start_amount"; } }

	public void Initialize(InventoryController inventory)
	{
		m_inventory = inventory;
	}

	public bool AreRequirementsMet()
	{
		return currentProgress >= amountRequired;
	}

	public bool IsRedeemed()
	{
		MetadataItem item = m_inventory.FindOrCreateItem(metadataItem) as MetadataItem;
		if (item != null && item.CustomTrait(redeemedTrait) != null)
		{
			return Convert.ToBoolean(item.CustomTrait(redeemedTrait));
		}
		
		return false;
	}

	public float GetRewardMultiplierForItem(string itemRef)
	{
		float multiplier = 1;
		
		if (rewardsScales != null && rewardsScales.ContainsKey(itemRef))
			multiplier = rewardsScales[itemRef];

		return multiplier;
	}

	public bool InitializeItemTraits(string newGoalExpiryTimeStamp)
	{
		if (m_inventory == null)
			return false;
		
		double now = BingoPop.Get().m_time.UnixSecondsSinceEpoch();
		
		double oldGoalExpiryTimeStamp = expiryTimestamp;
		double newExpiryTime = Convert.ToDouble(newGoalExpiryTimeStamp);

		// A new period starts when the goal isn't AllTime, the incoming expiry is later than the
		// stored one and the stored one has passed, e.g. stored 1000, now 1500, new 2000. With no
		// stored expiry (0), any positive new expiry counts too.
		bool expired = goalLength != GoalLength.AllTime && newExpiryTime > oldGoalExpiryTimeStamp && now > oldGoalExpiryTimeStamp;

		// Rewards met but not collected in the ending period are granted, without animation,
		// before the redeemed flag is reset below; Redeem does nothing if requirements aren't met.
		if (expired)
			Redeem(Vector3.zero, false);

		MetadataItem item = m_inventory.FindOrCreateItem(metadataItem) as MetadataItem;
		if(item == null)
			return false;
			
		if(item.CustomTrait(redeemedTrait) == null || expired)
		   m_inventory.SetItemTrait(item, redeemedTrait, "false");

		// An item without the trait starts counting from 0 even when expired is true; otherwise an
		// expired goal restarts from the current quantity.
		if (item.CustomTrait(startingAmountTrait) == null)
		{
			m_inventory.SetItemTrait(item, startingAmountTrait, "0");
		}
		else if (expired)
		{
			int quantity = m_inventory.QuantityOfItem(metadataItem);
			m_inventory.SetItemTrait(item, startingAmountTrait, quantity.ToString());
		}

		// The expiry string is stored as given; only its numeric value is used in comparisons.
		m_inventory.SetItemTrait(item, expiryTrait, newGoalExpiryTimeStamp);

		return true;
	}

	public void SetExpiry(string timeStampString)
	{
		m_inventory.SetItemTrait(metadataItem, expiryTrait, timeStampString);
	}

	public void Rollover()
	{
		MetadataItem item = m_inventory.FindOrCreateItem(metadataItem) as MetadataItem;
		if (item == null)
			return;

		// Progress is read before the starting amount is overwritten, so the analytics event, of a
		// type such as daily_goals, gets the amount collected in the ending period.
		int stopValue = m_inventory.QuantityOfItem(metadataItem);
		int amountCollected = currentProgress;

		m_inventory.SetItemTrait(item, redeemedTrait, "false");
		m_inventory.SetItemTrait(item, startingAmountTrait, stopValue.ToString());

		string eventType = goalLength.ToString().ToLower() + "_goals";
		AnalyticsEventLog analyticsEvent = BPAnalyticsLogger.Get().Create(eventType, goalName);        
		analyticsEvent.EventData("amount_collected", amountCollected);
		analyticsEvent.EventData("goal", amountRequired);
		analyticsEvent.Send();
	}

	public void Redeem(Vector3 particleSpawnPos, bool bShouldAnimate = true)
	{
		if(!AreRequirementsMet() || IsRedeemed()) {
			Debug.LogWarning("GoalsController::CompleteGoal - Goal requirements not met or goal already redeemed");
			return;
		}

		Dictionary<string, int> rewardItems = new Dictionary<string, int>();
		RewardGroup rewards = BingoPop.Get().m_rewardGroups.GetRewardGroup(rewardGroupName);
		foreach(var reward in rewards.Rewards) {
			// Each reward is scaled by its rewardsScales entry (1 if absent) and rounded, e.g. 100
			// × 0.75 = 75; an item name listed twice in the group makes Dictionary.Add throw.
			float rewardAmount = reward.GetQuantity() * GetRewardMultiplierForItem(reward.ItemName);
			int roundedRewardAmount = Mathf.RoundToInt(rewardAmount);

			rewardItems.Add(reward.ItemName, roundedRewardAmount);
			
			// Only cash and tokens animate into the reward wallet; other items are granted without
			// animation.
			if(bShouldAnimate) {
				if(reward.ItemName == "cash") {
					BingoPop.Get().rewardWalletController.AnimateToRewardWallet("cash", roundedRewardAmount, particleSpawnPos, false);
				}
				else if(reward.ItemName == "tokens") {
					BingoPop.Get().rewardWalletController.AnimateToRewardWallet("tokens", roundedRewardAmount, particleSpawnPos, false);
				}
			}
		}

		m_inventory.SetItemTrait(metadataItem, redeemedTrait, "true");

		m_inventory.Transaction(rewardItems, goalName, "goal");

		NDGoals goals = BingoPop.Get().networkDataController.goals;
		switch(goalLength) {
		    case GoalLength.Daily:
		        goals.GetActiveStore().TrackEventDelta("daily_goals", 1);
				break;

		    case GoalLength.Weekly:
			    goals.GetActiveStore().TrackEventDelta("weekly_goals", 1);
				break;

		    case GoalLength.AllTime:
			    goals.GetActiveStore().TrackEventDelta("all_time_goals", 1);
				break;
		}
	}
}

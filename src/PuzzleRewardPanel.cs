/*
 * Rebuilds the row of puzzle-level prize displays for a stage. Old displays are destroyed, then
 * one is instantiated from the template for each puzzle level. Each is marked earned if its level
 * is below the completed count, and filled with its reward's sprite, quantity and label. A reward
 * whose item name contains "puzzle_reward" is shown as a daily bonus, and its quantity sums the
 * linked reward group.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrilix.Library.Inventory;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;

public class PuzzleRewardPanel : MonoBehaviour
{
	private const string PrizePrefab = "Prefabs/LobbyView/HighStakes/PuzzleView/PuzzleLevelPrize";

	public PrizeDisplay m_PrizeDisplayTemplate; // saved assets
	public GameObject m_prizeParent; // anchor in scene controls the expected scaling of these items

	private List<PrizeDisplay> m_puzzlePrizes = new List<PrizeDisplay>();

	public void UpdateRewards(InventoryController inventory, Stage stageData)
	{
		// Without stage data or puzzle rewards, the existing displays are left as they are.
		if (stageData == null || stageData.puzzleRewards == null)
		{
			return;
		}

		int totalPuzzleCount = stageData.GetTotalPuzzleCount();
		int totalPuzzlesCompleted = inventory.QuantityOfItem(stageData.CompletedPuzzleName());

		// Clean out old panels
		foreach (PrizeDisplay prize in m_puzzlePrizes)
		{
			Destroy(prize.gameObject);
		}
		m_puzzlePrizes.Clear();

		RectTransform rect = m_prizeParent.GetComponent<RectTransform>();
		// If the parent has no RectTransform, the method returns after clearing, leaving no
		// displays.
		if (null == rect)
		{
			Debug.Log("Invalid rect");
			return ;
		}

		for (int puzzleLevel = 0; puzzleLevel < totalPuzzleCount; ++puzzleLevel)
		{
			PrizeDisplay prize = (PrizeDisplay)Instantiate(m_PrizeDisplayTemplate);
			prize.gameObject.SetActive(true);		

			prize.transform.SetParent(m_prizeParent.transform, false);
			
			if (null == prize)
			{
				Debug.Log("Can't create display");
				continue;
			}

			// Displays are tracked before the reward lookup, so a level without reward data still
			// keeps an unfilled display that the next update destroys.
			m_puzzlePrizes.Add(prize);

			if (puzzleLevel < totalPuzzlesCompleted)
			{
				prize.SetPrizeEarned(true);
			}
			else
			{
				prize.SetPrizeEarned(false);
			}

			RDStage.PuzzleRewardData puzzleReward = stageData.GetCurrentPuzzleRewardForIndex(puzzleLevel);

			if (puzzleReward == null)
			{
				BPLog.LogError("PuzzleRewardPanel:UpdateValues - invalid completion tier [Value=" + puzzleLevel + "]");
				continue;
			}

			RewardGroup rewards = stageData.GetRewards(puzzleReward);
			int rewardQuantity = 0;
			bool isDailyBonus = false;
			string spritePath = string.Empty;
			string quantityText = string.Empty;

			// Quantities add up across all rewards in the group, but the sprite and label come
			// from the last reward processed. For a non-bonus item, the label uses the running
			// total at that point.
			foreach (Reward reward in rewards.Rewards)
			{
				if (reward.ItemName.Contains("puzzle_reward"))
				{
					isDailyBonus = true;
					RDDailyBonusItem bonusItem = null;
					if (BingoPop.Get() != null)
					{
						bonusItem = BingoPop.Get().Catalogs.GetDailyBonusItem(reward.ItemName);
					}
					
					if (bonusItem != null)
					{
						RewardGroup group = BingoPop.Get().m_rewardGroups.GetRewardGroup(bonusItem.rewardGroupName);
						
						foreach (Reward bonusReward in group.Rewards)
						{
							rewardQuantity += bonusReward.GetQuantity();
						}
					}
					spritePath = InventoryHelper.GetInventoryItemSpritePath("dailybonus");
					quantityText = "Daily Bonus";
				}
				else
				{
					rewardQuantity += reward.GetQuantity();
					spritePath = InventoryHelper.GetInventoryItemSpritePath(reward.ItemName);
					quantityText = InventoryHelper.GetInventoryItemName(reward.ItemName, rewardQuantity);
				}
			}

			string quantityString;
			if (isDailyBonus)
			{
				// Daily bonus amounts get a leading plus, for example "+500".
				quantityString = "+" + rewardQuantity;
			}
			else
			{
				quantityString = rewardQuantity.ToString();
			}

			prize.SetPrizeState(spritePath, quantityString, quantityText, "Level " + (puzzleLevel + 1));
		}
	}
}

/*
 * Stores goal set progress in the inventory as one item per save reference, with traits for scale
 * level, current goal index and latest start time. LinkGoalSetToSaveData decides whether existing
 * progress is reused or replaced by a fresh record at the current user level. The update methods
 * write redemptions and cycles back through that item.
 */
using System;
using Velrilix.Library.Inventory;

namespace Velrilix.Framework.Casual.Goals {
	public class GoalSetInventorySaveData {
		protected readonly InventoryController m_inventoryController;
		protected readonly Func<int> m_getUserLevel;

		public GoalSetInventorySaveData(InventoryController inventoryController, Func<int> getUserLevel) {
			m_inventoryController = inventoryController;
			m_getUserLevel = getUserLevel;
		}

		public GoalSetSaveData LinkGoalSetToSaveData(string saveDataReference, double latestStartTime) {
			// Progress starts over whenever the stored item is missing, has zero quantity, or
			// belongs to a cycle that started before latestStartTime.
			if (!IsValidSaveDataPresent(saveDataReference, latestStartTime)) {
				return CreateSaveDataForGoalSet(saveDataReference, latestStartTime);
			}
			return GetSaveDataForGoalSet(saveDataReference);
		}

		public void UpdateSaveDataForRedeemedGoalSet(string saveDataReference, int currentGoalIndex, bool isComplete, bool isTrackingInactiveGoals) {
			GoalSetItem goalSetItemData = m_inventoryController.GetItem<GoalSetItem>(saveDataReference);
			if (goalSetItemData != null) {
				goalSetItemData.SetCurrentGoalIndex(currentGoalIndex, m_inventoryController);
        // Mirrors GoalSet.RedeemCurrentGoal: the scale level moves to the current user level only
        // when the next goal is rescaled there.
        if (!isComplete && !isTrackingInactiveGoals) {
          goalSetItemData.SetScaleLevel(GetUserLevel(), m_inventoryController);
        }
			}
		}

		public void UpdateSaveDataForCycledGoalSet(string saveDataReference, int scaleLevel, double latestStartTime) {
			GoalSetItem goalSetItemData = m_inventoryController.GetItem<GoalSetItem>(saveDataReference);
			if (goalSetItemData != null) {
				// A cycle rewinds to the first goal and records the new start, so a later link
				// with that same start reuses this record.
				goalSetItemData.SetCurrentGoalIndex(0, m_inventoryController);
				goalSetItemData.SetLatestStartTime(latestStartTime, m_inventoryController);
				goalSetItemData.SetScaleLevel(scaleLevel, m_inventoryController);
			}
		}

		public bool IsGoalSetRedeemed(string saveDataReference, int totalGoalsInSet) {
			GoalSetSaveData goalSetSaveData = GetSaveDataForGoalSet(saveDataReference);
			// A missing record counts as not redeemed.
			return goalSetSaveData != null && goalSetSaveData.CurrentGoalIndex >= totalGoalsInSet;
		}

		public bool IsValidSaveDataReference(string saveDataReference) {
			bool referenceIsEmpty = String.IsNullOrEmpty(saveDataReference);
			// Null or empty references fail without an inventory lookup.
			if (referenceIsEmpty) {
				return false;
			}

			GoalSetItem checkItem = m_inventoryController.GetItem<GoalSetItem>(saveDataReference);
			return checkItem != null;
		}

		protected GoalSetSaveData CreateSaveDataForGoalSet(string saveDataReference, double latestStartTime) {
			GoalSetSaveData newSaveData = new GoalSetSaveData(GetUserLevel(), 0, latestStartTime);
			// Grants the item so the traits below have somewhere to live; the returned snapshot is
			// the same whether or not the item is found afterwards.
			m_inventoryController.Transaction(saveDataReference, 1, saveDataReference, "goal");
			GoalSetItem newItemData = m_inventoryController.GetItem<GoalSetItem>(saveDataReference);
			if (newItemData != null) {
				newItemData.SetScaleLevel(newSaveData.ScaleLevel, m_inventoryController);
				newItemData.SetLatestStartTime(newSaveData.LatestStartTime, m_inventoryController);
				newItemData.SetCurrentGoalIndex(newSaveData.CurrentGoalIndex, m_inventoryController);
			}
			return newSaveData;
		}

		protected GoalSetSaveData GetSaveDataForGoalSet(string saveDataReference) {
			GoalSetItem itemData = m_inventoryController.GetItem<GoalSetItem>(saveDataReference);
			return itemData != null ? new GoalSetSaveData(itemData.ScaleLevel, itemData.CurrentGoalIndex, itemData.LatestStartTime) : null;
		}

		protected bool IsValidSaveDataPresent(string saveDataReference, double latestStartTime) {
			GoalSetItem itemData = m_inventoryController.GetItem<GoalSetItem>(saveDataReference);
			return 
				itemData != null && 
				m_inventoryController.QuantityOfItem(saveDataReference) > 0 && 
				itemData.LatestStartTime >= latestStartTime;
		}

		protected int GetUserLevel() {
			return m_getUserLevel.Invoke();
		}

	}
}

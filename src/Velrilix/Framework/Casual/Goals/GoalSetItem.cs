/*
 * Inventory item that keeps goal set progress in string traits. Getters read the view-model value,
 * fall back to 0 when it is absent and convert with Convert; setters write ToString values through
 * the inventory controller under this item's own reference.
 */
using System;
using Velrilix.Library.Inventory;

namespace Velrilix.Framework.Casual.Goals {
	public class GoalSetItem : Item {
		public const string InventoryItemType = "GoalSetItem";
		private const string ScaleLevelTraitKey = "scale_level";
		private const string LatestStartTimeTraitKey = "latest_start_time";
		private const string CurrentGoalIndexTraitKey = "current_goal_index";

		public GoalSetItem () {}

		public int ScaleLevel {
			get {
				object scaleLevelValue = GetViewModelValue(ScaleLevelTraitKey);
				return scaleLevelValue == null ? 0 : Convert.ToInt32(scaleLevelValue);
			}
		}

		public int CurrentGoalIndex { 
			get {
				object currentGoalValue = GetViewModelValue(CurrentGoalIndexTraitKey);
				return currentGoalValue == null ? 0 : Convert.ToInt32(currentGoalValue);
			}
		}

		public double LatestStartTime {
			get {
				object latestStartTime = GetViewModelValue(LatestStartTimeTraitKey);
				// An absent start time reads as 0, so such a record fails the start-time check in
				// GoalSetInventorySaveData for any positive start.
				return latestStartTime == null ? 0.0f : Convert.ToDouble(latestStartTime);
			}
		}
		
		public void SetScaleLevel(int level, InventoryController inventory) {
			inventory.SetItemTrait(m_reference, ScaleLevelTraitKey, level.ToString());
		}

		public void SetLatestStartTime(double startTime, InventoryController inventory) {
			inventory.SetItemTrait(m_reference, LatestStartTimeTraitKey, startTime.ToString());
		}

		public void SetCurrentGoalIndex(int index, InventoryController inventory) {
			inventory.SetItemTrait(m_reference, CurrentGoalIndexTraitKey, index.ToString());
		}
	}
}

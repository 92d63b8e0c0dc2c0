/*
 * Queues rewards to be shown one after another and tracks whether a run is under way. Each queued
 * entry holds the reward, its scale and one hidden tier entry built from the event name and the
 * trophy item name. ShowNext takes one entry off the queue and passes it to ShowRewardWindow,
 * whose default goes straight to OnRewardShown and back to ShowNext. The queue therefore drains
 * until it is empty and then runs the completion callback. An override of ShowRewardWindow must
 * reach OnRewardShown for the queue to keep moving.
 */
using System;
using System.Collections.Generic;

namespace Velrilix.Framework.Casual.View {
	public class RewardQueueData {
		public Reward rewardData;
		public float scale;
		public List<TierRewardData> hiddenRewards = new List<TierRewardData>();
		public string event_name;
		public string source_sink;
		
		public RewardQueueData(Reward aRewardData, float aScale, string aEventName, string aSourceSink) {
			rewardData = aRewardData;
			scale = aScale;
			event_name = aEventName;
			source_sink = aSourceSink;
		}
	}

	public class RewardWindowQueue {
		private Queue<RewardQueueData> rewardQueue = new Queue<RewardQueueData>();
		private CasualViewController m_parentController;
		protected Library.Inventory.InventoryController m_inventoryController;

		public RewardWindowQueue(CasualViewController parentController, Library.Inventory.InventoryController inventoryController) {
			m_parentController = parentController;
			m_inventoryController = inventoryController;
		}

		public bool IsRunning { get; private set; }

		public void AddReward(Reward reward, string event_name_with_iteration, string trophyItemName, float scale = 1f) {
			// The trophy item name is stored both as the source tag and as the hidden tier's name.
			var data = new RewardQueueData(reward, scale, event_name_with_iteration, trophyItemName);
			TierRewardData tierData = new TierRewardData();
			tierData.collectionName = event_name_with_iteration;
			tierData.tierName = trophyItemName;
			data.hiddenRewards.Add(tierData); //this is necessary to award the tier up.
			rewardQueue.Enqueue(data);
		}

		public void AddTierReward(string tierName, string collectionName){

		}

		public void ShowNext(Action onAllRewardComplete = null) {
			if (rewardQueue.Count == 0) {
				// An empty queue ends the run: IsRunning becomes false and the callback fires,
				// even when ShowNext is called on a queue that was never filled.
				IsRunning = false;
				if (onAllRewardComplete != null) {
					onAllRewardComplete();
				}
				return;
			}

			IsRunning = true;
			var rewardData = rewardQueue.Dequeue();
			if (rewardData != null) {
				ShowRewardWindow(rewardData, m_parentController, onAllRewardComplete);

			}
		}

		//Overwrite this method if you want to custom display the rewards.
		protected virtual void ShowRewardWindow(RewardQueueData rewardQueueData, CasualViewController parentController, Action onAllRewardComplete) {
			OnRewardShown(onAllRewardComplete);
		}

		protected virtual void OnRewardShown(Action onAllRewardComplete) {
			ShowNext(onAllRewardComplete);
		}

		protected virtual void GrantRewards(RewardQueueData rewards) {
			// Each hidden tier is granted once under its tier name in one transaction tagged with
			// the event name and source; two entries with the same tier name would make
			// Dictionary.Add throw.
			Dictionary<string, int> toBeGranted = new Dictionary<string, int>();
			foreach (var hiddenReward in rewards.hiddenRewards) {
				toBeGranted.Add(hiddenReward.tierName, 1);
			}
			m_inventoryController.Transaction(toBeGranted, rewards.event_name, rewards.source_sink); 
		}
        
        public int GetRewardQueueCount() {
            return rewardQueue.Count;
        }
	}
}

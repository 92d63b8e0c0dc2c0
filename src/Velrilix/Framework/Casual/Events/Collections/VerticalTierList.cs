/*
 * Lays out a column of reward tabs for the tiers of the current mountain and shows how far
 * progress has reached into each tab. Setup stores the services and the event, hides the prefab
 * and builds the tabs. SetupTierData can be called again to rebuild the column; it reuses tabs
 * made earlier and creates new ones only when the tier set grows. ReportCompletionProgress then
 * passes each tab its share of the overall fill.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velrilix.Framework.Casual.Events.Collections {
    public class VerticalTierList : MonoBehaviour {
        public RewardTab rewardTabPrefab;

        /// <summary>
        /// Tabs persist across rebuilds; any tab past the current tier set's count is left as it
        /// was.
        /// </summary>
        private List<RewardTab> rewardTabs = new List<RewardTab>();
		private RewardGroups m_rewardGroups;
		private Library.AssetBundles.VelrilixResourceManager m_resourceManager;
		private Library.Inventory.InventoryController m_inventoryController;
		private CasualGame m_game;
        private CollectionEvent m_collectionEvent;
		
		public void Setup(CollectionEvent collectionEvent, int currentPoints, RewardGroups rewardGroups, Library.AssetBundles.VelrilixResourceManager resourceManager, Library.Inventory.InventoryController inventoryController, CasualGame game) {
			m_game = game;
            m_collectionEvent = collectionEvent;
            m_inventoryController = inventoryController;
			m_resourceManager = resourceManager;
			m_rewardGroups = rewardGroups;
			rewardTabPrefab.gameObject.SetActive(false); // Ensure the prefab isn't visible in game
            SetupTierData(collectionEvent, currentPoints);
		}
		public void SetupTierData(CollectionEvent collectionEvent, int currentPoints){
            int tierCount = collectionEvent.tiersPerMountain;
			List<RDCollectionEventData.CollectionEventTier> tierSet = collectionEvent.GetCurrentTierSet(currentPoints);
			// Height is divided by tiersPerMountain, not by the tier set's size: with a 400-unit
			// rect and 4 tiers, each tab is 100 tall and the tabs sit at local y 100, 200, 300 and
			// 400.
			float tabHeight = gameObject.GetRectTransform().rect.height / (float)tierCount;
			float startingTabY = tabHeight;
            
            for (int i = 0; i < tierSet.Count; i++){
                RewardTab tab = null;
                if(i >= rewardTabs.Count){
					//create new one
					tab = GameObject.Instantiate(rewardTabPrefab);
					rewardTabs.Add(tab);
				}
				else{
					//reuse old one
					tab = rewardTabs[i];
				}
				
				// Passing false to SetParent keeps the tab's local layout instead of its world
				// position.
				tab.transform.SetParent(transform, false);
				tab.transform.localPosition = new Vector2(0, startingTabY);	
				RewardGroup rewardGroup = collectionEvent.GetRewardForTier(tierSet[i].TierNumber);
				// Only the first reward of each tier's group is shown. A scalable reward is
				// multiplied by rewardScaleFactor and rounded, so a quantity of 10 with a factor
				// of 1.5 shows 15.
				Reward reward = rewardGroup.GetRewards(m_inventoryController)[0];
                string rewardAmount;
                if(reward.IsScalable)
                    rewardAmount = Mathf.RoundToInt(reward.GetQuantity() * collectionEvent.rewardScaleFactor).ToString();                
                else
                    rewardAmount = reward.GetQuantity().ToString();                

				string rewardIcon = m_game.GetImageForItem(reward.ItemName);

                float scale = 1f;
                // The last tab in the set is drawn at double scale.
                if (i == tierSet.Count - 1)
                    scale = 2f;                
				tab.Setup(rewardIcon, rewardAmount, collectionEvent.rewardTabImage, scale, m_resourceManager);
				tab.gameObject.SetActive(true);
				startingTabY += tabHeight;
			}
		}
		
		public void ReportCompletionProgress(float percentage){
			//percentage is the amount of completion for the whole list
			//2 tabs will look like this
			//0.0 - 0.25: 0%-50%  of first tab
			//0.25 - 0.5 : 50-100% of fist tab
			//0.5 - 0.75 : 0%-50%  of second tab
			//0.75 - 1 : 50-100% of second tab
			//we calculate how much this tab represents, and the working percent of it
			
			for(int i = 0; i < rewardTabs.Count; i++){
				// Each tab covers a larger share the later it sits: with 4 tiers, tab 0 covers
				// 0.25 and tab 1 covers 0.5, so a fill of 0.25 gives them 1.0 and 0.5. A zero or
				// negative fill gives 0, and results are not clamped, so they can exceed 1.
				float tabTierListPercent = (i+1) / (float)m_collectionEvent.tiersPerMountain;
				float workingTabPercent = 0f;
				if(percentage > 0f){
					workingTabPercent = (percentage / tabTierListPercent);
				}
				rewardTabs[i].UpdateCompletionProgress(workingTabPercent);
			}
		}
    }
}

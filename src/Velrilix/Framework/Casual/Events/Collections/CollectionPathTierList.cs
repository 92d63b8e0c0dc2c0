/*
 * Lays out the reward tabs of the current tier set along a path between two marker objects and
 * scrolls them as completion progresses. Setup stores the dependencies and calls SetupTierData,
 * which picks the mountain sprite, reuses or creates one tab per tier, fills in each reward's
 * image and quantity, and places each tab at a fraction of the path. ReportCompletionProgress then
 * scrolls the path material, the mountain and the tabs together, and tells each tab how close the
 * player is to it. SetupTierData must run before any scroll call, since it sets totalTiers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Velrilix.Framework.Casual.Events.Collections;
using Velrilix.Library.AssetBundles;
using Velrilix.Library.Inventory;

namespace Velrilix.Framework.Casual.Events.Collections
{
    public class CollectionPathTierList : MonoBehaviour
    {
        /// <summary>
        /// Scales the completion fraction before it becomes the scroll amount in
        /// ReportCompletionProgress, so a full completion scrolls 74% of the path.
        /// </summary>
        public float MovementScaler = .74f;
        public CollectionEvent m_collectionEvent;
        public VelrilixResourceManager m_resourceManager;
        public InventoryController m_inventoryController;
        public CasualGame m_game;

        public List<RewardTab> rewardTabs = new List<RewardTab>();
        public RewardTab rewardTabPrefab;
        public Transform m_rewardTabContainer;

        public Image pathImage;
        public Image mountainImage;

        public GameObject StartPosition;
        public GameObject EndPosition;

        /// <summary>
        /// Tiers per mountain, set in SetupTierData and used as the divisor for every tab's place
        /// on the path; it is zero until that call.
        /// </summary>
        private int totalTiers;

        public void Setup(CollectionEvent collectionEvent, int currentPoints, VelrilixResourceManager resourceManager, InventoryController inventoryController, CasualGame game)
        {
            m_collectionEvent = collectionEvent;
            m_game = game;
            m_inventoryController = inventoryController;
            m_resourceManager = resourceManager;

            // The prefab is hidden so only its clones show; each clone is activated separately
            // once it has been placed.
            rewardTabPrefab.gameObject.SetActive(false);
            SetupTierData(collectionEvent, currentPoints);
        }

        public void SetupTierData(CollectionEvent collectionEvent, int currentPoints)
        {
            float progressToCurrent = m_collectionEvent.GetPercentageIntoMountain(currentPoints);
            int currentMountain = collectionEvent.GetCurrentMountain(currentPoints);
            if (m_collectionEvent.mountainImages != null && m_collectionEvent.mountainImages.Count > 0)
            {
                var count = m_collectionEvent.mountainImages.Count;
                // Past the last mountain image, the last image is reused.
                string spritePath = currentMountain < count ? m_collectionEvent.mountainImages[currentMountain] : m_collectionEvent.mountainImages[count - 1];
                m_resourceManager.LoadSprite(spritePath, (success, sprite) =>
                    {
                        if (success)
                        {
                            mountainImage.sprite = sprite;
                        }
                    });
            }
            totalTiers = collectionEvent.tiersPerMountain;
            var currentTierSet = collectionEvent.GetCurrentTierSet(currentPoints);
            for (int i = 0; i < currentTierSet.Count; i++)
            {
                RewardTab tab = null;
                // Tabs are pooled across calls: a new one is cloned only when the list is shorter
                // than the tier set, so OnMountainChanged reuses the existing tabs.
                if (i >= rewardTabs.Count)
                {
                    tab = Object.Instantiate(rewardTabPrefab);
                    rewardTabs.Add(tab);
                }
                else
                {
                    tab = rewardTabs[i];
                }

                tab.transform.SetParent(m_rewardTabContainer, false);
                // Each tab becomes the container's first child, so the last tab handled ends up
                // first and, in UI draw order, is drawn beneath the earlier ones.
                tab.transform.SetAsFirstSibling();
                var tier = collectionEvent.GetRewardForTier(currentTierSet[i].TierNumber);
                // Only the first reward of a tier is shown on its tab.
                var reward = tier.GetRewards(m_inventoryController)[0];
                string quantity;
                // Scalable rewards show the quantity multiplied by the event's scale factor, so a
                // quantity of 100 with a factor of 2 shows 200; other rewards show the raw
                // quantity.
                if (reward.IsScalable)
                {
                    quantity = (reward.GetQuantity() * collectionEvent.rewardScaleFactor).ToString();
                }
                else
                {
                    quantity = reward.GetQuantity().ToString();
                }
                var imagePath = m_game.GetImageForItem(reward.ItemName);
                float scale = 1.0f;

                // The last tab in the tier set is drawn at double size.
                if (i == currentTierSet.Count - 1)
                {
                    scale = 2.0f;
                }

                tab.Setup(imagePath, quantity, collectionEvent.rewardTabImage, scale, m_resourceManager);

                // Tab i sits at 1 - (i + 1) / totalTiers plus the current progress, so with 4
                // tiers and no progress the tabs land at 0.75, 0.5, 0.25 and 0. Tabs that would
                // reach 1.0 or beyond are neither placed nor activated here.
                float progressToReward = (1 - (i + 1) / (float)totalTiers);
                float newPosition = progressToReward + progressToCurrent;
                if (newPosition < 1.0f)
                {
                    PlaceObjectOnPath(tab.gameObject, progressToReward + progressToCurrent, true);
                    tab.gameObject.SetActive(true);
                }
            }
        }

        public void OnMountainChanged(CollectionEvent collectionEvent, int currentPoints)
        {
            SetupTierData(collectionEvent, currentPoints);
        }

        /// <summary>
        /// Outside -0.1 to 1.2 the object is hidden. Otherwise LerpUnclamped lets its position run
        /// past the markers, while Vector3.Lerp keeps its scale clamped between the two marker
        /// scales.
        /// </summary>
        public void PlaceObjectOnPath(GameObject obj, float percentage, bool scaleSize)
        {
            if (percentage < -0.1f || percentage > 1.2f)
            {
                obj.SetActive(false);
            }
            else
            {
                obj.transform.localPosition = Vector3.LerpUnclamped(StartPosition.transform.localPosition, EndPosition.transform.localPosition, percentage);
                if(scaleSize)
                {
                    obj.transform.localScale = Vector3.Lerp(StartPosition.transform.localScale, EndPosition.transform.localScale, percentage);
                }
            }
        }

        private void SetTierListScrollAmount(float percentage)
        {
            // The path image's material receives the fraction as a shader float, so the path
            // texture scrolls in step with the placed objects.
            pathImage.material.SetFloat("_VScroll", percentage);

            PlaceObjectOnPath(mountainImage.gameObject, percentage, true);

            for (int i = 0; i < rewardTabs.Count; i++)
            {
                // Same layout formula as SetupTierData, but offset by the scroll fraction instead
                // of the current mountain progress.
                float progressToReward = (1 - (i + 1) / (float)totalTiers);
                PlaceObjectOnPath(rewardTabs[i].gameObject, progressToReward + percentage, true);
            }
        }

        /// <summary>
        /// Tab i counts as complete once percentage reaches (i + 1) / totalTiers. With 4 tiers and
        /// 0.5, tab 0 gets 2.0 and tab 1 gets 1.0, so both are complete, while tab 2 gets 0.67.
        /// </summary>
        public void ReportCompletionProgress(float percentage)
        {
            SetTierListScrollAmount(percentage * MovementScaler);
            for (int i = 0; i < rewardTabs.Count; i++)
            {
                float progressToTab = (i + 1) / (float)totalTiers;
                float progress = 0.0f;
                // Zero progress stays zero, so no tab is reported complete at the start.
                if (percentage > 0.0f)
                {
                    progress = (percentage / progressToTab);
                }
                rewardTabs[i].UpdateCompletionProgress(progress, true);
            }
        }
    }
}

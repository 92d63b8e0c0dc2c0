/*
 * Shows the player's progress through a collection event and runs the animations when points are
 * added. Setup wires up the reward queue, particles and progress bar, and snaps the mountain fill
 * to the current progress. The view controller reports changes through OnPointsChanged,
 * OnMountainCompleted and OnRewardGranted. Update then steps a small state machine: the fill
 * animates to its target, a completed mountain holds a celebration at full fill, and queued reward
 * screens are shown before the state returns to Idle. AddItems is refused outside Idle, so new
 * points never arrive in the middle of an animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Velrilix.Framework.Casual.View;
using Velrilix.Library.AssetBundles;
using Velrilix.Library.Inventory;

namespace Velrilix.Framework.Casual.Events.Collections
{
	public class CollectionView : CasualView
	{
        public GameObject MountainCompleteText;
        public GameObject EventCompleteText;
        public GameObject EventCompleteLeaderboardText;

        public Text TotalCollectionPointText;

        public Text mountainCountText;
        public Text mountainPointText;

        public Text PointsAvailableText;
        public Text AddPointsText;
        public Image AddPointsIcon;
        public CollectionParticleEmitter particleEmitter;
        public CollectionProgressBar progressBar;

        protected InventoryController m_inventoryController;
        protected CollectionEvent m_collectionEvent;
        public CollectionViewController parentController { get; protected set; }

        /// <summary>
        /// Length in seconds of both a fill animation and a mountain celebration.
        /// </summary>
        protected const float mountainFillTime = 3.0f;
        protected enum AnimState
        {
            Idle,
            MountainFilling,
            MountainCelebration,
            RewardScreenVisible
        }
        /// <summary>
        /// Apart from Setup, only RewardScreenComplete returns the state to Idle, and in any other
        /// state AddItems does nothing.
        /// </summary>
        protected AnimState currentState;

        protected float targetMountainPercentage { get; private set; }
        protected float startingMountainPercentage { get; private set; }
        protected float animationTime { get; private set; }

        /// <summary>
        /// Fill fraction of the current mountain, from 0 to 1, written through
        /// SetMountainFillAmount; this class only stores it.
        /// </summary>
        public float currentMountainPercentage;

        private RewardWindowQueue rewardQueue;
        /// <summary>
        /// Seconds left in a mountain celebration, counted down by RunMountainCelebration.
        /// </summary>
        private float mountainCelebrationTime;

        public virtual void Setup(CollectionEvent collectionEvent, CollectionViewController controller, InventoryController inventoryController)
        {
            m_inventoryController = inventoryController;
            // The reward queue exists only when the controller has a popup controller; without
            // one no reward screens are shown.
            if (controller.popupController != null)
            {
                rewardQueue = controller.popupController.CreateRewardQueue(controller, inventoryController);
            }

            if(particleEmitter != null)
            {
                particleEmitter.Setup(collectionEvent.collectionItem);
            }
            m_collectionEvent = collectionEvent;
            parentController = controller;
            
            var currentPoints = controller.GetCollectionPoints();
            
            MountainCompleteText.SetActive(false);
            EventCompleteText.SetActive(false);

            float percentage = collectionEvent.GetTierCompletionPercentage(currentPoints);

            if(collectionEvent.IsComplete(currentPoints))
            {
                SetEventComplete();
            }
            currentState = AnimState.Idle;

            UpdateText(currentPoints, m_collectionEvent.GetCurrentMountain(currentPoints));
            AddPointsText.text = "Add " + m_collectionEvent.currencyDisplayName;

            progressBar.Setup(m_collectionEvent, currentPoints, true);
            // Passing the same value twice sets the bar target and the dot states without implying
            // any gain.
            progressBar.OnPointsChanged(currentPoints, currentPoints);
            float completionPercentage = collectionEvent.GetPercentageIntoMountain(currentPoints);
            // Forcing the fill clears animationTime, so no animation plays when the view opens.
            ForceMountainFillAmount(completionPercentage);
        }

        public virtual void AddItems()
        {
            if(currentState != AnimState.Idle)
            {
                Debug.Log("Can't add during collection anims!");
                return;
            }
            // The cap is how many points may be added now. It is unlimited on the last mountain;
            // otherwise it is the points still needed to reach the cost of the current final tier,
            // so a quantity of 350 against a cost of 500 allows 150.
            var currentQuantity = m_inventoryController.QuantityOfItem(m_collectionEvent.currency);
            int maximumItems;
            // Mountain indices are zero-based, so an index + 1 equal to the mountain count means
            // the last mountain.
            if (m_collectionEvent.GetNumberOfMountains() == m_collectionEvent.GetCurrentMountain(currentQuantity) + 1)
            {
                maximumItems = int.MaxValue;
            }
            else
            {
                int currentPoints = parentController.GetCollectionPoints();
                maximumItems = m_collectionEvent.GetTierCost( m_collectionEvent.GetCurrentFinalTier(currentPoints) )  - currentQuantity;
            }
            parentController.AddItems(maximumItems);
        }
            
        public virtual void OnItemsChanged(List<CollectionItem> items)
        {
        }

        public virtual void OnPointsChanged(int startingPoints, int endingPoints)
        {
            // The animation starts from the fill currently displayed, not from the fraction
            // implied by startingPoints.
            startingMountainPercentage = currentMountainPercentage;
            targetMountainPercentage = m_collectionEvent.GetPercentageIntoMountain(endingPoints);
            // If the fraction is unchanged even though the points changed, the change is treated
            // as a full mountain and the fill runs to 1.0.
            if(startingMountainPercentage == targetMountainPercentage && startingPoints != endingPoints)
            {
                targetMountainPercentage = 1.0f;
            }

            if(targetMountainPercentage != currentMountainPercentage)
            {
                animationTime = mountainFillTime;
                currentState = AnimState.MountainFilling;
            }
            // A target below the start resets the stored fill to zero. AnimateToTargetFill still
            // lerps from startingMountainPercentage, so this value holds only until the next
            // animated frame.
            if(targetMountainPercentage < startingMountainPercentage)
            {   
                SetMountainFillAmount(0.0f);
            }

            // The text reads the points from the controller at this moment rather than using
            // endingPoints.
            var current = parentController.GetCollectionPoints();
            UpdateText(current, m_collectionEvent.GetCurrentMountain(current));
            progressBar.OnPointsChanged(startingPoints, endingPoints);

            if(particleEmitter != null)
            {
                particleEmitter.EmitParticles(endingPoints - startingPoints);
            }
        }

        public virtual void UpdateText(int currentPoints, int currentMountain)
        {
            if(PointsAvailableText != null)
            {
                // Shows the quantity of the collection item reference with group separators, which
                // is a different item from the currency that drives mountain progress.
                PointsAvailableText.text = m_inventoryController.QuantityOfItem(m_collectionEvent.collectionItem.reference).ToString("N0") + " Points";
            }
            // The mountain index is zero-based, so mountain 0 of 4 shows as 1/4.
            mountainCountText.text = m_collectionEvent.mountainName + " " + (currentMountain + 1) + "/" + (m_collectionEvent.GetNumberOfMountains());

            var currentTier = m_collectionEvent.GetTier(currentPoints).TierNumber;

            var lowerBoundPoints = 0;
            if(currentMountain > 0)
            {
                lowerBoundPoints = m_collectionEvent.GetTierCost( m_collectionEvent.GetFinalTierInMountain(currentMountain - 1));
            }

            // Points are shown relative to the current mountain: if the previous mountain ends at
            // 200 and this one at 500, 350 points reads 150/300 Points.
            var upperBoundPoints = m_collectionEvent.GetTierCost( m_collectionEvent.GetFinalTierInMountain(currentMountain)) - lowerBoundPoints;

            mountainPointText.text = (currentPoints - lowerBoundPoints).ToString("N0") + "/" + upperBoundPoints.ToString("N0") + " Points";

            TotalCollectionPointText.text = currentPoints.ToString ("N0");
        }

        public void OnMountainCompleted(int startingMountain, int endingMountain)
        {
            // Only a change of mountain index starts the celebration; equal indices leave the
            // state untouched.
            if (startingMountain != endingMountain)
            {
                currentState = AnimState.MountainCelebration;
                mountainCelebrationTime = mountainFillTime;
            }
        }

        public virtual void SetEventComplete()
        {
            if(EventCompleteText != null)
            {
                EventCompleteText.SetActive(true);
            }
            if(EventCompleteLeaderboardText != null)
            {
                EventCompleteLeaderboardText.SetActive(m_collectionEvent.hasLeaderboard);
            }
        }

        /// <summary>
        /// RewardScreenVisible and Idle do no work per frame; leaving RewardScreenVisible depends
        /// on the queue's completion callback.
        /// </summary>
        public virtual void Update()
        {
            switch (currentState)
            {
                case AnimState.MountainCelebration:
                    RunMountainCelebration();
                    break;
                case AnimState.MountainFilling:
                    RunMountainFill();
                    break;

                case AnimState.RewardScreenVisible:
                break;
                case AnimState.Idle:
                break;
            }
        }
            
        /// <summary>
        /// With no reward queue the rewards are dropped here. Otherwise each reward is queued with
        /// the event name and a fixed source label, and is shown after the fill animation.
        /// </summary>
        public virtual void OnRewardGranted(List<Reward> rewards)
        {
            if(rewardQueue == null)
            {
                return;
            }
            foreach (var reward in rewards)
            {
                rewardQueue.AddReward(reward, m_collectionEvent.GetEventNameWithIteration(), "redeem_collection_rewards", 1.0f);
            }
        }

        /// <summary>
        /// The celebration hands back to MountainFilling. If the event is not finished, the fill
        /// snaps to empty for the next mountain; otherwise the completion texts appear. Either way,
        /// the fill state then ends by going through the reward screens.
        /// </summary>
        protected virtual void OnMountainCelebrationComplete()
        {
            currentState = AnimState.MountainFilling;

            if(!m_collectionEvent.IsComplete(parentController.GetCollectionPoints()))
            {
                ForceMountainFillAmount(0); 
                return;
            }
            SetEventComplete();
        }

        protected virtual void SetMountainFillAmount(float percent)
        {
            currentMountainPercentage = percent;
        }

        /// <summary>
        /// Setting animationTime to zero makes AnimateToTargetFill report done at once, which
        /// cancels any fill in progress.
        /// </summary>
        protected virtual void ForceMountainFillAmount(float percent)
        {
            SetMountainFillAmount(percent);
            animationTime = 0.0f;
        }

        protected virtual void RunMountainFill()
        {
            // If the stored fill has passed the target, it is forced to zero and, because that
            // also clears the timer, the fill counts as finished this frame.
            if(targetMountainPercentage < currentMountainPercentage)
            {
                ForceMountainFillAmount(0);
            }
            var fillComplete = AnimateToTargetFill();
            if(fillComplete)
            {
                OnMountainFillComplete();
            }
        }

        /// <summary>
        /// Moves the fill linearly from startingMountainPercentage to the target over
        /// mountainFillTime and returns true once the timer runs out. With 1.5 of 3 seconds left,
        /// the fill is midway between start and target. With no time left, it returns true at once
        /// without changing the fill.
        /// </summary>
        protected virtual bool AnimateToTargetFill()
        {
            if(animationTime > 0.0f)
            {
                animationTime -= Time.deltaTime;
                var fillingPercentage = 1.0f - (animationTime / mountainFillTime);

                var newPercent = Mathf.Lerp(startingMountainPercentage, targetMountainPercentage, fillingPercentage);
                SetMountainFillAmount(newPercent);
                return (animationTime <= 0.0f);
            }
            return true;
        }

        protected virtual void OnMountainFillComplete()
        {
            RunRewardScreens();
        }
            
        /// <summary>
        /// Keeps animating toward a full fill until the celebration timer runs out; Update ignores
        /// the return value.
        /// </summary>
        protected virtual bool RunMountainCelebration()
        {
            mountainCelebrationTime -= Time.deltaTime;
            if (mountainCelebrationTime <= 0.0f)
            {
                OnMountainCelebrationComplete();
                return true;
            }
            targetMountainPercentage = 1.0f;
            AnimateToTargetFill();
            return false;
        }

        /// <summary>
        /// With no queue, the state goes straight back to Idle. While the queue is still running,
        /// this method returns and runs again the next frame, because the state is still
        /// MountainFilling. Once the queue is free, the next reward screen is shown and its
        /// callback restores Idle.
        /// </summary>
        protected virtual void RunRewardScreens()
        {
            if(rewardQueue == null)
            {
                RewardScreenComplete();
                return;
            }
            if(rewardQueue.IsRunning)
            {
                return;
            }
            currentState = AnimState.RewardScreenVisible;
            rewardQueue.ShowNext(RewardScreenComplete);
        }

        protected virtual void RewardScreenComplete()
        {
            currentState = AnimState.Idle;
        }   
	}
}

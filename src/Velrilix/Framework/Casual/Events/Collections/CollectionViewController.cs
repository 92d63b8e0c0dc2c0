/*
 * Hosts a collection event screen. It gets the current event from the scene controller, sets up
 * the background, header, popups and particles, and loads the event's view prefab through the
 * resource manager. Every point change goes through AddItems, which has the event add currency
 * with the view's OnRewardGranted as the reward callback, then reports the new points, any
 * completed mountain and the changed items to the view. GetCollectionPoints, the quantity of the
 * event currency in the inventory, is the point count that both this class and the view use for
 * progress.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.View;

namespace Velrilix.Framework.Casual.Events.Collections
{
    public class CollectionViewController : CasualViewController
    {
        public Image m_backgroundImage;
        public Button m_leaderboardButton;
        public GameObject m_ViewContainer;
        public Text m_headerText;
        public CollectionParticleEmitter particleEmitter;
        public CollectionPopupController popupController;

        protected CollectionEvent m_collectionEvent;
        protected CollectionView m_collectionView;
        public Velrilix.Library.AssetBundles.VelrilixResourceManager m_resourceManager;
        public Velrilix.Library.Inventory.InventoryController m_InventoryController;
        public RewardGroups m_rewardGroups;

        public static string WindowPrefab = "Prefabs/CollectionEvent/CollectionViewController";

        public override void Initialize(CasualSceneController parentController)
        {
            base.Initialize(parentController);

            var game = parentController.m_ActiveGame;
            // Only a CollectionSceneController can supply the event; any other scene controller
            // leaves it null, which ends in OnEventError.
            var collectionSceneController = parentController as CollectionSceneController;
            CollectionEvent cEvent = null;
            if (collectionSceneController != null)
            {
                cEvent = collectionSceneController.GetCurrentCollectionEvent();
            }

             if (cEvent != null)
             {
                 // If the event is not active at the game's current time, the player goes back to
                 // the previous scene instead of the screen being built.
                 if (cEvent.IsActive(game.GetCurrentTime()))
                 {
                     Setup(cEvent, game.Resources, game.m_inventory, game.m_rewardGroups);
                 }
                 else
                 {
                     OnEventOver();
                 }
             }
             else
             {
                 OnEventError();
             }
        }

        public void Setup(CollectionEvent collectionEvent, Velrilix.Library.AssetBundles.VelrilixResourceManager resourceManager, Velrilix.Library.Inventory.InventoryController inventory, RewardGroups rewardGroups)
        {
            m_rewardGroups = rewardGroups;
            m_InventoryController = inventory;
            m_resourceManager = resourceManager;
            m_collectionEvent = collectionEvent;
            if (m_backgroundImage != null)
            {
                m_resourceManager.LoadSprite(m_collectionEvent.backgroundImage, (success, sprite) =>
                    {
                        if (success)
                        {
                            m_backgroundImage.sprite = sprite;
                        }
                    });
            }

            m_headerText.text = m_collectionEvent.displayName;

            LoadViewPrefab();

            // m_collectionView is assigned in the load callback, which also refreshes the points;
            // it may not be set yet if the load is asynchronous or fails.
            var currentPoints = GetCollectionPoints();
            if (m_collectionView != null)
            {
                m_collectionView.OnPointsChanged(currentPoints, currentPoints);
            }

            if(popupController != null)
            {
                popupController.Setup(m_collectionEvent);
                // The leaderboard button is only ever switched on here, never off, and only when a
                // popup controller exists.
                if(m_collectionEvent.AreLeaderboardsAvailable())
                {
                    m_leaderboardButton.gameObject.SetActive(true);
                }
            }

            if(particleEmitter != null)
            {
                particleEmitter.Setup(collectionEvent.collectionItem);
            }
        }

        /// <summary>
        /// maximumItems caps how much the event may add, as computed by CollectionView.AddItems.
        /// Points and mountain are read before and after the add so the view can animate the
        /// difference.
        /// </summary>
        public void AddItems(int maximumItems)
        {
            var oldPoints = GetCollectionPoints();
            var oldMountain = m_collectionEvent.GetCurrentMountain(oldPoints);
            // Requires the view to be loaded: its OnRewardGranted is passed as the reward
            // callback, and the view is used without a null check.
            m_collectionEvent.AddItems(maximumItems, m_collectionView.OnRewardGranted, m_InventoryController, true);
            var newPoints = GetCollectionPoints();
            var newMountain = m_collectionEvent.GetCurrentMountain(newPoints);
            m_collectionView.OnPointsChanged(oldPoints, newPoints);
            // Reaching event completion counts as finishing a mountain even when the mountain
            // index does not advance, so the index is bumped so that OnMountainCompleted sees a
            // change; old and new mountain 3 with the event now complete becomes 3 to 4.
            bool mountainCelebration = !m_collectionEvent.IsComplete(oldPoints) && m_collectionEvent.IsComplete(newPoints);

            if(mountainCelebration)
            {
                newMountain++;
            }

            if(newMountain > oldMountain || mountainCelebration)
            {
                m_collectionView.OnMountainCompleted(oldMountain, newMountain);
            }

            var items = new List<CollectionItem>();
            // The view receives a one-item list holding the inventory's collection item.
            items.Add(m_InventoryController.GetItem<CollectionItem>(m_collectionEvent.collectionItem.reference));
            m_collectionView.OnItemsChanged(items);
            if(particleEmitter != null)
            {
                particleEmitter.EmitParticles(newPoints - oldPoints);
            }
        }
            
        public int GetCollectionPoints()
        {
            return m_InventoryController.QuantityOfItem(m_collectionEvent.currency);
        }
   
        public void GoToLobby()
        {
            m_sceneController.GoToScene("LobbyView", null, null);
        }

        public void OpenLeaderboard()
        {
            if(popupController != null)
            {
                popupController.DisplayLeaderboard(this);
            }
        }

        public void OpenHelpScreen()
        {
            if(popupController != null)
            {
                popupController.DisplayHelpScreen(this);
            }
        }

        #region Setup Functions

        protected virtual void OnEventOver()
        {
            var collectionSceneController = m_sceneController as CollectionSceneController;
            if (collectionSceneController != null)
            {
                collectionSceneController.GoToPrevScene();
            }
        }

        protected virtual void OnEventError()
        {
            Debug.LogError("Trying to load event view without a valid event!");
        }

        /// <summary>
        /// On success the prefab is instantiated, its CollectionView initialized with this
        /// controller and parented under the container in local space, then set up, shown, made the
        /// active view and refreshed with the current points. Setup must come before
        /// OnPointsChanged, because it sets the event and controller that the view reads.
        /// </summary>
        private void LoadViewPrefab()
        {
            var windowPrefab = m_collectionEvent.viewPrefab;

            // Load prefab via AssetBundles
            m_resourceManager.LoadGameObject(windowPrefab, (success, go) => {
                if (success)
                {
                    m_collectionView = Instantiate(go).GetComponent<CollectionView>();
                    m_collectionView.Initialize(this, null, true);
                    m_collectionView.gameObject.transform.SetParent(m_ViewContainer.transform, false);
                    m_collectionView.Setup(m_collectionEvent, this, m_InventoryController);
                    m_collectionView.Show();
                    m_activeView = m_collectionView;
                    var currentPoints = GetCollectionPoints();
                    m_collectionView.OnPointsChanged(currentPoints, currentPoints);
                    m_collectionView.gameObject.SetActive(true);
                }
                else
                {
                    Debug.Log("Failed to load a collectionvisualizer prefab");
                }
            });
        }
        #endregion
    }
}

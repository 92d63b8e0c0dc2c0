/*
 * View controller for a goal event window. On Initialize it asks the parent goal-event scene for
 * the current event through a callback. If that event is active at the game's current time, it
 * stores the game's resources, inventory and reward groups and loads the event's own visual prefab
 * into the container. That prefab must carry a GoalEventView, which is initialized with this
 * controller and then given the event. An inactive event sends the scene back, a missing scene or
 * event only logs an error, and any prefab failure logs an error and returns to the lobby.
 */
using UnityEngine;
using Velrilix.Framework.Casual.View;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Goals;
using Velrilix.Framework.Casual.Events;
using Velrilix.Library.AssetBundles;
using Velrilix.Library.Inventory;

public class GoalEventViewController : CasualViewController
{
    public static string WindowPrefab = "Prefabs/GoalEvent/GoalEventViewController";
    public GameObject m_ViewContainer;

    protected GoalEvent m_goalEvent;
    protected GoalEventView m_goalView;

    public VelrilixResourceManager m_resourceManager;
    public InventoryController m_InventoryController;
    public RewardGroups m_rewardGroups;

    public override void Initialize(CasualSceneController parentController)
    {
        base.Initialize(parentController);

        CasualGame game = parentController.m_ActiveGame;

        // The parent must be a GoalEventSceneController; any other scene controller type stops
        // setup here with only the logged error.
        GoalEventSceneController goalScene = parentController as GoalEventSceneController;

        if (goalScene == null)
        {
            OnEventError();
            return;
        }

        // The event arrives through a callback, so Setup may run after Initialize has returned.
        goalScene.GetCurrentGoalEvent((goalEvent) =>
        {
            if (goalEvent == null)
            {
                OnEventError();
                return;
            }

            // Only an event whose resource window includes the game's current time gets a view;
            // otherwise OnEventOver leaves the scene.
            if (goalEvent.IsResourceActive(game.GetCurrentTime()))
            {
                Setup(goalEvent, game.Resources, game.m_inventory, game.m_rewardGroups);
            }
            else
            {
                OnEventOver();
            }
        });
    }

    /// <summary>
    /// Stores the dependencies before loading because the load callback reads m_goalEvent and
    /// passes m_InventoryController on. Callers that use Setup directly skip Initialize's scene and
    /// event checks.
    /// </summary>
    public void Setup(GoalEvent goalEvent, VelrilixResourceManager resourceManager, InventoryController inventory, RewardGroups rewardGroups)
    {
        m_rewardGroups = rewardGroups;
        m_InventoryController = inventory;
        m_resourceManager = resourceManager;
        m_goalEvent = goalEvent;

        LoadViewPrefab();
    }

    public void GoToLobby()
    {
        // When no view exists yet, for example after a failed load, the scene changes at once;
        // otherwise the change waits until the view's hide finishes.
        if (m_goalView == null)
        {
            m_sceneController.GoToScene("LobbyView");
            return;
        }

        m_goalView.Hide(() => {
            m_sceneController.GoToScene("LobbyView");
        });
    }

    protected virtual void OnEventOver()
    {
        // Does nothing when the scene controller is not a goal-event scene.
        GoalEventSceneController sceneController = m_sceneController as GoalEventSceneController;
        if(sceneController != null)
        {
            sceneController.GoToPrevScene();
        }
    }

    protected virtual void OnEventError()
    {
        Debug.LogError("Trying to load event view without a valid event!");
    }

    void LoadViewPrefab()
    {
        // The prefab path comes from the event, so each event supplies its own view.
        string prefabPath = m_goalEvent.GetVisualPrefabReference();

        m_resourceManager.LoadGameObject(prefabPath, (success, go) =>
            {
                // Starts as an error and is cleared only when instantiation, the component lookup
                // and both view calls succeed, so every failure branch falls through to the
                // logging and lobby return below.
                bool errorOccured = true;
                string error = string.Empty;
                if (success)
                {
                    GameObject spawnedGoalObj = Instantiate(go, m_ViewContainer.transform);
                    if (spawnedGoalObj != null)
                    {
                        m_goalView = spawnedGoalObj.GetComponent<GoalEventView>();
                        if (m_goalView != null)
                        {
                            // Initialize runs before Setup, so the view is tied to this controller
                            // before it receives the event and the inventory.
                            m_goalView.Initialize(this);
                            m_goalView.Setup(m_goalEvent, this, m_InventoryController);
                            errorOccured = false;
                        }
                        else
                        {
                            error = "GoalEventView Component is null";
                        }
                    }
                    else
                    {
                        error = "GameObject is null!";
                    }
                }
                else
                {
                    error = "Failed to load a goals visual prefab";
                }

                if (errorOccured)
                {
                    Debug.LogError(error);
                    
    				// When this controller has no view yet, GoToLobby switches scene without
    				// waiting for a hide animation.
    				GoToLobby();
                }
            });
    }
}

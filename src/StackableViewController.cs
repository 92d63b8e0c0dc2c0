/*
 * Base for views held by the view stack. It keeps the background sprite and offset that are handed
 * from one view to the next, and it runs minimal transitions that activate a view on the way in
 * and destroy it on the way out. After a view comes in, it can raise one update or logout popup.
 * Subclasses hook the background setters and override the transitions.
 */
using Velrilix.Framework.Casual;
using UnityEngine;

/// <summary>
/// StackableViewController - Any view that would be placed into the 
///  UK ViewStack would be appropriate for this type of controller.
/// </summary>
public class StackableViewController : CasualSceneController
{
    public const string DefaultBackgroundSpritePath = "Sprites/Lobby/";
    public const string DefaultBackgroundSpriteName = "standardLobbyBG";

    public enum Event
    {
        PrepareToTransitionIn,
        TransitionIn,
        TransitionInComplete,
        PrepareToTransitionOut,
        TransitionOut,
        TransitionOutComplete
    };

    public bool checkForUpdatesInTransitionIn;
    public UserController.GameSceneState gameSceneID;


    private string m_lastBackgroundSprite;
    private string m_currentBackgroundSprite;
    private Vector3 m_backgroundOffset;

    /// <summary>
    /// Suggested-update popups stay off unless a subclass turns them on, while forced-update and
    /// maintenance popups are on by default.
    /// </summary>
    protected bool showSuggestedUpdatePopupOnLoad = false;
    protected bool showForcedUpdatePopupOnLoad = true;

    public BingoPop Game
    {
        // This is null when the active game is not a BingoPop, so every member that uses Game
        // needs one running.
        get { return m_ActiveGame as BingoPop; }
    }

    public static string DefaultBackgroundSprite
    {
        get { return DefaultBackgroundSpritePath + DefaultBackgroundSpriteName; }
    }

    public virtual string LastBackgroundSprite
    {
        get
        {
            // A null or empty value reads as the default lobby background and is stored, so this
            // getter never returns empty.
            if (string.IsNullOrEmpty(m_lastBackgroundSprite))
            {
                m_lastBackgroundSprite = DefaultBackgroundSprite;
            }
            return m_lastBackgroundSprite;
        }
        set
        {
            m_lastBackgroundSprite = value;
            OnLastBackgroundSet();
        }
    }

    protected virtual void OnLastBackgroundSet()
    {
    }

    protected virtual void OnCurrentBackgroundSet()
    {
    }

    public virtual Vector3 BackgroundOffset
    {
        get { return m_backgroundOffset; }
        set { m_backgroundOffset = value; }
    }

    public virtual Vector3 DefaultBackgroundOffset
    {
        get { return Vector3.zero; }
    }

    public virtual string CurrentBackgroundSprite
    {
        get
        {
            return m_currentBackgroundSprite;
        }
        set
        {
            m_currentBackgroundSprite = value;
            OnCurrentBackgroundSet();
        }
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    public virtual void Configure(object savedState)
    {
    }

    public virtual void TransitionOut(System.Action completion, bool animated)
    {
        // The animated flag is not used here, and the view is removed at once.
        TransitionOutStart();
        TransitionOutComplete(completion);
    }

    protected void TransitionOutStart()
    {
    }

    protected virtual void TransitionOutComplete(System.Action completion)
    {
        gameObject.SetActive(false);
        // Unity destroys the object at the end of the frame, while completion runs straight after
        // and must not be null.
        Destroy(gameObject);
        completion();
    }

    public virtual void TransitionIn(System.Action completion, bool animated)
    {
        TransitionInStart();
        TransitionInComplete(completion);
    }

    protected void TransitionInStart()
    {
        gameObject.SetActive(true);
    }

    protected virtual void TransitionInComplete(System.Action completion)
    {
        // Completion runs before the update checks, so any popup opens after the caller's
        // follow-up work.
        if (completion != null)
        {
            completion();
        }

        // The checks run only when the view opts in and no game flow is active. The else-if chain
        // shows at most one popup, in this order of priority: mutex violation, forced update,
        // maintenance, suggested update, stale inventory.
        if (checkForUpdatesInTransitionIn && !Game.gameFlowController.CurrentGameFlowExists())
        {
            if (Game.deviceMutexController.HasViolatedToken())
            {
                Game.updatesController.ShowForcedLogout(LogNames.MutexViolation, UpdatesController.mutexViolationMessage);
            }
            else if (Game.updatesController.AreForceUpdatesAvailable() && showForcedUpdatePopupOnLoad)
            {
                Game.updatesController.ShowForcedUpdates();
            }
            else if (Game.updatesController.IsForcedMaintenanceMode() && showForcedUpdatePopupOnLoad)
            {
                Game.updatesController.ShowMaintenence();
            }
            else if (Game.updatesController.AreSuggestedUpdatesAvailable() && showSuggestedUpdatePopupOnLoad)
            {
                Game.updatesController.ShowSuggestedUpdates();
            }
            else if ((Game.Inventory.IsInventoryOutOfDate()) && Game.IsOnlineAndTimeValid())
            {
                // A stale inventory forces a logout only when the player is also online and has a
                // valid clock.
                Game.updatesController.ShowForcedLogout("IsInventoryOutOfDate", UpdatesController.contentUpdateMessage);
            }
        }
    }
}

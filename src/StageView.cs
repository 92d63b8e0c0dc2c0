/*
 * Drives one lobby stage bubble: its artwork, lock, download and unlocked looks, puzzle star
 * count, unmerged-piece notice and tutorial arrow, and opening the stage on click. Initialize must
 * supply the stage before Start runs, since Start reads m_stage without a null check. Update polls
 * about once a second, tracks level changes and runs UpdateStageState, which moves currentState
 * through Locked, PendingDownload, Downloading and Ready via SetState and animator triggers.
 * DoOpenStage is static and gates opening on lobby transition, tutorial lock, unlock status and
 * bundle download; all bubbles share one click debounce time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Velrilix.Library.AssetBundles;
using Velrilix.Library.Animation;
using Bingo.ReferenceData;

public class StageView : MonoBehaviour
{
    /// <summary>
    /// Set only by Initialize; most methods dereference it without a null check.
    /// </summary>
    public Stage m_stage { get; private set; }

    public int stageIndex { get; set; }

    public BPDynamicImage stageSprite;
    public BPDynamicImage stageButton;
    public ImageCycler stageBoosterIcon;

    public BPDynamicImage badgeImage;

    public JackpotStageViewController jackpotView;

    public GameObject stageLock;
    public BPText unlockLevel;
    public BPText levelLockedLabel;

    public UnityEngine.UI.Image stageDownloadProgress;

    public DeluxeStageViewVisuals deluxeVisuals;
    public GameObject stagePostcard;
    public GameObject postcardContainer;
    public PuzzleStarsNumericCounter PuzzleStarCount;
    public GameObject unmergedNotification;
    public Transform unmergedNotificationOther;
    GameObject notificationIcon; // for the unmerged notification

    /// <summary>
    /// Static, so the debounce in OnClick and DisallowTouchForTwoSeconds spans every stage bubble,
    /// not just this one.
    /// </summary>
    public static float lastStageClickTime = 0;

    public Animator stageAnimator;

    /// <summary>
    /// Tracks which postcard container FlipPostcardViews last brought in; Start resets it to false.
    /// </summary>
    public bool areDeluxePostcardsShowing { get; private set; }

    public string stageKey;

    protected StagesController m_stageController;

    enum StageState
    {
        /// <summary>
        /// Unknown is the reset value used by Awake and OnEnable; no SetState case handles it and
        /// it differs from every real state, so the next UpdateStageState reapplies the visuals.
        /// </summary>
        Unknown = 0,
        Ready,
        Downloading,
        PendingDownload,
        Locked
    };

    /// <summary>
    /// currentState is the last state applied by SetState; newState is only scratch space for
    /// UpdateStageState.
    /// </summary>
    StageState currentState;
    StageState newState;

    Vector3 lastPosition;

    /// <summary>
    /// Name of the last animator trigger set, or "none" before any, so SetStageAnimatorTrigger
    /// knows which pending trigger to clear.
    /// </summary>
    string activeAnimationState = "none";

    private bool useText = false;

    private bool observingPostcardChanges = false;

    private TutorialController m_tutorialController;
    GameObject tutorialArrow;

    protected void Awake()
    {
        currentState = StageState.Unknown;

        if( stageBoosterIcon != null ) { stageBoosterIcon.gameObject.SetActive(false); }

        badgeImage.gameObject.SetActive( false );
    }

    /// <summary>
    /// Cached unlock flag; Update compares it with the live value so the unlock animation plays
    /// once when the stage becomes unlocked.
    /// </summary>
    bool isUnlocked = false;

    AssetBundleController assetCntrl = null;

    public virtual void Start()
    {
        assetCntrl = BingoPop.Get().m_assetController;
        // Only a bundle the asset controller reports as cached is loaded at start; other missing
        // bundles are left for DoOpenStage to download.
        if (assetCntrl != null && m_stage != null && !String.IsNullOrEmpty(m_stage.assetBundle)
            && !assetCntrl.IsBundleDownloaded(m_stage.assetBundle))
        {
            AssetBundleData bundle = assetCntrl.GetBundle(m_stage.assetBundle);
            if (bundle.IsCached())
            {
                assetCntrl.DownloadAssetBundle(m_stage.assetBundle);
            }
        }

        isUnlocked = m_stage.IsStageUnlocked();
        if( isUnlocked )
            UpdateAnimationState( true );

        RDMode.GameMode gm = m_stage.ruleSet;
        areDeluxePostcardsShowing = false;
        if( gm == RDMode.GameMode.Classic
#pragma warning disable 0618
            || gm == RDMode.GameMode.CherryLimitPerLevel
#pragma warning restore 0618
            || gm == RDMode.GameMode.Pattern )
        {
            SetPostcardObserving( true );
            if ( deluxeVisuals != null )
            {
                deluxeVisuals.Setup( this );
                bool haveDeluxeToggle = m_stage.IsDeluxeToggleAvailable();
                // The deluxe toggle shows only when the stage offers it and is already unlocked.
                deluxeVisuals.gameObject.SetActive( haveDeluxeToggle && isUnlocked );
            }
        }
        else
        {
            postcardContainer.SetActive( false );
            unmergedNotification.transform.localPosition = unmergedNotificationOther.transform.localPosition;
        }

        lastPosition = Vector3.zero;
    }

    /// <summary>
    /// Empty hooks for subclasses; this class never calls them itself.
    /// </summary>
    public virtual void UpdateProgressMarkers()
    {

    }

    public virtual void AddFriendsProgress(GameObject friendProgress, int xp)
    {

    }

    public virtual void ClearFriendsProgress()
    {

    }

    void OnEnable()
    {
        // Resetting to Unknown lets UpdateStageState, which skips all work once Ready, re-evaluate
        // the stage after the view is re-enabled.
        currentState = StageState.Unknown;
        SetPostcardObserving( true );
    }
    public virtual void OnDisable()
    {
        if( BingoPop.Get() != null )
        {
            SetPostcardObserving( false );
        }
    }

    void OnDestroy()
    {
        if( BingoPop.Get() != null && BingoPop.Get().userController != null )
        {
            SetPostcardObserving( false );
        }

        RemoveArrow();
    }

    /// <summary>
    /// Only stages in Postcard collection mode take part, and a null m_stage makes the call do
    /// nothing. Starting observation hides the unmerged notice and sets the flag, stopping only
    /// clears the flag, and repeating the current value does nothing.
    /// </summary>
    void SetPostcardObserving( bool observe )
    {
        if( m_stage == null || m_stage.m_collectionMode != RDStage.CollectionMode.Postcard )
        {
            return;
        }

        if ( observe )
        {
            if ( !observingPostcardChanges )
            {
                if( BingoPop.Get() != null )
                {
                    unmergedNotification.SetActive( false );
                }
                observingPostcardChanges = true;
            }
        }
        else
        {
            if ( observingPostcardChanges )
            {
                observingPostcardChanges = false;
            }
        }
    }

    /// <summary>
    /// Acts only when both the arrow and the tutorial controller are known, then drops the
    /// reference so a second call does nothing.
    /// </summary>
    void RemoveArrow()
    {
        if ( tutorialArrow != null && m_tutorialController != null )
        {
            m_tutorialController.RemoveSpecificArrow( TutorialController.TutorialStep.JakesShakesTutorial, tutorialArrow );
            tutorialArrow = null;
        }
    }

    public void Initialize( Stage stageData, StagesController stagesController, TutorialController tutorialController )
    {
        if ( jackpotView != null )
        {
            jackpotView.Initialize( stageData );
        }

        m_stage = stageData;
        m_stageController = stagesController;
        m_tutorialController = tutorialController;

        stageKey = m_stage.stageRef;

		string stageKeyForGraphics = stageKey;
        // Stage "stage17" in the high-roller lobby uses its own artwork key, so both sprites load
        // from ".../stage17HighRollerBubble.png" instead of ".../stage17Bubble.png".
        if( stageKey == "stage17" &&
           m_stage.lobbyKey == RDStage.LobbyKey.HighRollerLobby )
        {
            stageKeyForGraphics = "stage17HighRoller";
        }

		stageSprite.SetBaseSprite("Assets/Bundles/Auto/Sprites/Lobby/StageBubbles/" + stageKeyForGraphics + "Bubble.png");
		stageButton.SetBaseSprite("Assets/Bundles/Auto/Sprites/Lobby/StageBubbles/" + stageKeyForGraphics + "Bubble.png");

        // The arrow appears only on the tutorial stage while its tutorial step is incomplete; any
        // earlier arrow is removed first so re-initialising does not leave two.
        if( stageKey == m_tutorialController.tutorialStageKey
            && !m_tutorialController.IsTutorialStepComplete( TutorialController.TutorialStep.JakesShakesTutorial ) )
        {
            if ( tutorialArrow != null )
            {
                RemoveArrow();
            }

            tutorialArrow = m_tutorialController.InstantiateArrow( TutorialController.TutorialStep.JakesShakesTutorial, 0f, 0f, 90f );
            tutorialArrow.transform.SetParent( this.transform, false );
            // Shifts the arrow right by three quarters of this bubble's width, for example 150
            // units for a 200-wide bubble, keeping its y.
            tutorialArrow.GetRectTransform().anchoredPosition = new Vector2( tutorialArrow.GetRectTransform().anchoredPosition.x + this.GetRectTransform().rect.width * .75f, tutorialArrow.GetRectTransform().anchoredPosition.y );
        }

        if( stageKey != null )
        {
            UpdateStyle();
        }

        // && binds tighter than ||, so the badge shows for every rule set other than Classic and
        // CherryLimitPerLevel, and for any Blackout pattern even in those two modes.
        if( m_stage.ruleSet != RDMode.GameMode.Classic
#pragma warning disable 0618
            && m_stage.ruleSet != RDMode.GameMode.CherryLimitPerLevel
#pragma warning restore 0618
            || m_stage.patternType == RDMode.PatternType.Blackout )
        {
            badgeImage.gameObject.SetActive(true);
            badgeImage.SetBaseSprite("Assets/Resources/Sprites/MultiBingo/specLobby.png");
        }

        // Clamped to the total, so an inventory holding 12 completions against 10 puzzles still
        // shows 10/10.
        int uniqueStars = BingoPop.Get().Inventory.QuantityOfItem( m_stage.CompletedPuzzleName() );
        if( uniqueStars >= m_stage.GetTotalPuzzleCount() )
        {
            uniqueStars = m_stage.GetTotalPuzzleCount();
        }
        PuzzleStarCount.SetStarCount( uniqueStars, m_stage.GetTotalPuzzleCount() );

        unmergedNotification.SetActive( false );
        int unmergedPieces = BingoPop.Get().Inventory.QuantityOfItem( m_stage.UnmergedPuzzleName() );
        // The notice shows only while unmerged pieces exist and the puzzle set is still
        // incomplete.
        if ( unmergedPieces > 0 && uniqueStars < m_stage.GetTotalPuzzleCount() )
        {
            unmergedNotification.SetActive( true );
        }
    }

    /// <summary>
    /// Adds the stage's notification icon under the unmerged notice unless the stage has no icon
    /// prefab or uses Event collection mode; position, scale and sizeDelta are reset so it sits at
    /// the notice's origin at unit scale.
    /// </summary>
    void UpdateStyle()
    {
        if( string.IsNullOrEmpty( m_stage.notificationIconPrefabPath ) ||
            m_stage.NotificationIconPrefab() == null ||
            m_stage.m_collectionMode == RDStage.CollectionMode.Event )
        {
            return;
        }

        notificationIcon = GameObject.Instantiate<GameObject>( m_stage.NotificationIconPrefab() );
        notificationIcon.transform.SetParent( unmergedNotification.transform, false );
        notificationIcon.transform.localPosition = Vector3.zero;
        notificationIcon.transform.localScale = Vector3.one;
        notificationIcon.GetRectTransform().sizeDelta = Vector2.zero;
    }

    /// <summary>
    /// Starts the bundle download only when the asset controller knows the stage's bundle; an
    /// unknown one is just logged by IsStageBundleValid.
    /// </summary>
    public static void StartDownload( Stage stage )
    {
        if ( !IsStageBundleValid( stage ) )
        {
            return;
        }
            
        BingoPop.Get().m_assetController.DownloadAssetBundle( stage.assetBundle );
    }

    /// <summary>
    /// True for stages unlocked at level 1 that are not the tutorial stage.
    /// </summary>
    bool isUnlockedAtLevel1AndNotTutorialStage()
    {
        return m_stage.unlockType == RDStage.UnlockType.Level && m_stage.m_unlockValue == 1 && stageKey != m_tutorialController.tutorialStageKey;
    }

    /// <summary>
    /// Ready stays until something resets currentState. Otherwise a locked stage goes straight to
    /// Locked with text; an unlocked stage with a known bundle becomes Ready when it has no bundle
    /// name or the bundle is downloaded, PendingDownload when its status is Unknown or Error, and
    /// Downloading for any other status. An unknown bundle leaves the state unchanged.
    /// </summary>
    void UpdateStageState()
    {
        if( currentState == StageState.Ready )
        {
            return;
        }
        newState = StageState.Unknown;

        // if the stage is locked, set it to lock
        if( !m_stage.IsStageUnlocked() )
        {
            newState = StageState.Locked;
        }

        // if it is locked, we don't bother with the download stuff.
        if( newState == StageState.Locked )
        {
            SetState( true, StageState.Locked );
            return;
        }

        // only worry about downloading state if the bundle is valid
        if( IsStageBundleValid( m_stage ) )
        {
            AssetBundleData.Status cachedStatus = GetStageBundleStatus();
            if ( assetCntrl != null )
            {
                if (String.IsNullOrEmpty(m_stage.assetBundle) || assetCntrl.IsBundleDownloaded(m_stage.assetBundle))
                {
                    SetState(false, StageState.Ready);
                    return;
                }
            }

            // If not set to ready check download state and set it accordingly
            if( cachedStatus == AssetBundleData.Status.Unknown || cachedStatus == AssetBundleData.Status.Error )
            {
                SetState( false, StageState.PendingDownload );
            }
            else // need to update, start up downloader
            {
                SetState( false, StageState.Downloading );
            }
        }
    }


    void SetState( bool useText, StageState state )
    {
        // Repeating the current state does nothing, so polling every second does not retrigger
        // animations.
        if( currentState == state )
            return;

        switch( state )
        {
        case StageState.PendingDownload:
            {
                SetPendingDownload( true );
                break;
            }
        case StageState.Locked:
            {
                SetLocked( useText );
                break;
            }
        case StageState.Downloading:
            {
                SetDownloading( true );
                break;
            }
        case StageState.Ready:
            {
                SetUnlocked( true );
                break;
            }
        }

        // Recorded even for Unknown, which has no case and changes no visuals.
        currentState = state;
    }

    /// <summary>
    /// Starts at 0, so the first poll runs UpdateAnimationState unless the player's level is 0.
    /// </summary>
    int currentLevel;

    /// <summary>
    /// Begins at 0, so the first Update already polls; afterwards polling repeats roughly every
    /// second.
    /// </summary>
    float timeUntilUpdate = 0.0f;

    void Update()
    {
        timeUntilUpdate -= Time.deltaTime;

        if( timeUntilUpdate < 0 )
        {
            if( currentLevel != BingoPop.Get().Inventory.Level )
            {
                currentLevel = BingoPop.Get().Inventory.Level;
                UpdateAnimationState( true );
            }
            UpdateStageState();
            if( currentState == StageState.Downloading )
            {
                AssetBundleData abd = assetCntrl.GetBundle( m_stage.assetBundle );
                // The progress bar shows 0 while the bundle's data is missing.
                stageDownloadProgress.fillAmount = (abd == null ? 0 : abd.downloadProgress);
            }

            if( lastPosition != this.transform.position )
            {
                lastPosition = this.transform.position;
            }

            // jakes specific
            if( ! isUnlocked && m_stage.IsStageUnlocked() )
            {
                isUnlocked = true;
                UpdateAnimationState( true );
            }

            timeUntilUpdate = 1.0f;
        }
    }

    /// <summary>
    /// Picks the locked or download look with label text; an unlocked, downloaded stage gets
    /// nothing here, since the Ready visuals come from SetState. A missing asset controller counts
    /// as not downloaded, and only the DownloadingFromServer status gives the downloading look.
    /// </summary>
    void UpdateAnimationState( bool animated = true )
    {
        if( m_stage == null )
            return;

        bool locked = false;

        useText = true;

        // jakes
        if( !m_stage.IsStageUnlocked() )
        {
            locked = true;
        }

        if( locked )
        {
            SetLocked( useText, animated );
        }
        else if( assetCntrl == null || ( !String.IsNullOrEmpty(m_stage.assetBundle) && !assetCntrl.IsBundleDownloaded( m_stage.assetBundle ) ) )
        {
            AssetBundleData.Status stageStatus = GetStageBundleStatus();
            bool isCurrentlyDownloading = (stageStatus == AssetBundleData.Status.DownloadingFromServer);
            if( isCurrentlyDownloading )
                SetDownloading( animated );
            else
                SetPendingDownload( animated );
        }
    }

    /// <summary>
    /// Clears the previous trigger and this one before setting it, so a trigger set earlier but not
    /// yet consumed cannot fire after the state has moved on.
    /// </summary>
    void SetStageAnimatorTrigger( string state, bool animated = true )
    {
        stageAnimator.enabled = true;

        if( activeAnimationState != "none" )
        {
            stageAnimator.ResetTrigger( activeAnimationState );
        }

        activeAnimationState = state;
        stageAnimator.ResetTrigger( activeAnimationState );
        stageAnimator.SetTrigger( state );
    }

    protected virtual void SetLocked( bool useText = true, bool animated = true )
    {
        // Level unlocks show the label and required level only with text; star-count unlocks
        // always show the label and add the count only with text; other unlock types get just the
        // animator trigger.
        if( m_stage.unlockType == RDStage.UnlockType.Level )
        {
            if( useText )
            {
                levelLockedLabel.gameObject.SetActive( true );
                unlockLevel.SetText( m_stage.m_unlockValue.ToString() );
            }
            else
            {
                levelLockedLabel.gameObject.SetActive( false );
                unlockLevel.SetText( string.Empty );
            }
        }
        else if( m_stage.unlockType == RDStage.UnlockType.PostcardStarCount )
        {
            levelLockedLabel.gameObject.SetActive( true );
            if( useText )
            {
                unlockLevel.SetText( m_stage.m_unlockValue.ToString() );
            }
            else
            {
                unlockLevel.SetText( string.Empty );
            }
        }

        SetStageAnimatorTrigger( "StageLocked", animated );
    }

    void SetUnlocked( bool animated)
    {
        SetStageAnimatorTrigger( "StageUnlocked", animated );

        // Postcard stages show the postcard only when the current piece count is above zero.
        if ( m_stage.m_collectionMode == RDStage.CollectionMode.Postcard )
        {
            stagePostcard.SetActive ( m_stage.CurrentPostcardPieceCount () > 0 );
        }
    }

    void SetPendingDownload( bool animated )
    {
        SetStageAnimatorTrigger( "StagePendingDownload", animated );
    }

    void SetDownloading( bool animated = true)
    {
        SetStageAnimatorTrigger( "StageDownloading", animated );

        unlockLevel.SetText( m_stage.m_unlockValue.ToString() );
    }

    static public bool DoOpenStage( Stage stageData, bool fromLobby = true)
    {
        if( BingoPop.Get().lobbyController.lobbyIsTransitioning )
        {
            return false;
        }

        // While the tutorial locks the lobby, only the tutorial stage with its step still
        // incomplete may open; any other stage shows the finish-tutorial popup instead.
        if( BingoPop.Get().tutorialController.ShouldLockActionsOnLobbyScreen() )
        {
            if ( stageData.stageRef != BingoPop.Get().tutorialController.tutorialStageKey
                || BingoPop.Get().tutorialController.IsTutorialStepComplete( TutorialController.TutorialStep.JakesShakesTutorial ) )
            {
                    BingoPop.Get().tutorialController.ShowFinishTutorialPopup();
                    return false;
            }
        }

        if( !stageData.IsStageUnlocked() )
        {
            return false;
        }

        // Only play stage if bundle is loaded
        if( !String.IsNullOrEmpty( stageData.assetBundle ) && !BingoPop.Get().m_assetController.IsBundleDownloaded( stageData.assetBundle ) )
        {
            // Reached when the bundle is named but not downloaded: the download starts when online
            // or when the package is cached, otherwise an offline message shows, and the stage
            // stays closed either way.
            if ( BingoPop.Get().m_networkStatus.IsNetworkAvailable() || stageData.IsPackageCached() )
            {
                StartDownload( stageData );
            } 
            else
            {
                OfflineWarningHelper.ShowInternetRequiredMessage( "BP#You need an internet connection\nto access this feature!", true );
            }
            return false;
        }

        // From here the stage opens: an analytics log with its reference, then the lobby's current
        // stage and card selection.
        var stageDictionary = new Dictionary<string, object>();
        stageDictionary.Add("stage",stageData.stageRef);
        var logKey = "stage_open";
        BingoPop.Get().analytics.SendLegacyLog(GameLogType.Lobby, logKey, stageDictionary);

        BingoPop.Get().lobbyController.currentStage = stageData;
        BingoPop.Get().lobbyController.ShowCardSelect( fromLobby );

        return true;
    }

    // Temporarily disallow clicking any stage bubble for 2 seconds
    public void DisallowTouchForTwoSeconds()
    {
        // The block outlasts two seconds because OnClick also needs half a second past the stored
        // time: set to 12 at time 10, the next click gets through only from 12.5.
        lastStageClickTime = Time.time + 2f;
    }

    virtual public void OnClick()
    {
        // Half-second debounce across all bubbles: a click at 10.0 blocks any other until 10.5.
        if( lastStageClickTime > Time.time - 0.5f )
        {
            return;
        }

        lastStageClickTime = Time.time;
        DoOpenStage( m_stage );
    }

    public void FlipPostcardViews()
    {
        if( deluxeVisuals == null )
            return;

        // Each call flips which container shows: the deluxe icon pulses to 1.2 and back, the
        // outgoing container squashes to 0.001 height over 0.35 seconds, then the two swap active
        // flags and the incoming one grows back to full height.
        areDeluxePostcardsShowing = !areDeluxePostcardsShowing;
        GameObject deluxeIcon = deluxeVisuals.iconContainer;

        GameObject objOut = areDeluxePostcardsShowing ? postcardContainer : deluxeVisuals.deluxePostcardContainer;
        GameObject objIn = areDeluxePostcardsShowing ? deluxeVisuals.deluxePostcardContainer : postcardContainer;
        VelrilixAnim.Get().Scale( deluxeIcon, deluxeIcon.transform.localScale, new Vector3( 1.2f, 1.2f, 1f ), 0.15f, () => {
            VelrilixAnim.Get().Scale( deluxeIcon, deluxeIcon.transform.localScale, new Vector3( 1f, 1f, 1f ), 0.15f, null, 0f, VelrilixAnimEaseType.BounceOut, null );
        }, 0f, VelrilixAnimEaseType.BounceIn, null );

        VelrilixAnim.Get().Scale( objOut, objOut.transform.localScale, new Vector3( 1f, 0.001f, 1f ), 0.35f, () => {
            objOut.SetActive( false );
            objIn.SetActive( true );
            VelrilixAnim.Get().Scale( objIn, new Vector3( 1f, 0.001f, 1f ), new Vector3( 1f, 1f, 1f ), 0.35f, null, 0f, VelrilixAnimEaseType.BounceIn, null );
        }, 0f, VelrilixAnimEaseType.EaseInExp, null );
    }

    private static bool IsStageBundleValid( Stage stage )
    {
        // A bundle counts as valid when the asset controller returns data for its name; otherwise
        // the name and stage reference are logged.
        if ( BingoPop.Get().m_assetController.GetBundle( stage.assetBundle ) == null )
        {
            Debug.Log( "Invalid stage bundle: " + stage.assetBundle + " for stage " + stage.stageRef );
            return false;       
        }
        return true;
    }

    private AssetBundleData.Status GetStageBundleStatus()
    {
        // Unknown when the controller has no data for the bundle, Error when there is no
        // controller; UpdateStageState treats both as a pending download.
        if ( assetCntrl != null )
        {
            AssetBundleData abd = assetCntrl.GetBundle( m_stage.assetBundle );
            return (abd == null ? AssetBundleData.Status.Unknown : abd.status);
        }
        else
        {
            return AssetBundleData.Status.Error;
        }
    }

    
}

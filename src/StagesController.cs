using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Core;
using Velrilix.Library;
using Bingo.ReferenceData;
using BPWebServiceShared;

/// <summary>
/// Lobby strip of stage tiles for one lobby key, kept in sort order and rebuilt whenever the set or
/// order of stages changes.
/// </summary>
public class StagesController : MonoBehaviour
{
    public RDStage.LobbyKey lobbyKey;
    public BPScrollPanel touchScroll;
    public RectTransform stagePosition1, stagePosition2;
    public GameObject stageViewPrefab;
    public StagesTransitionView transitionView;

    public List<StageView> stageViews { get; set; }

    private float lastRefreshStagesTime = 0;
    /// <summary>
    /// Static, so changing it changes the refresh interval for every StagesController at once.
    /// </summary>
    public static float refreshStagesInterval = 3f;	// seconds - wait this length of time between check servers for inventory changes for stages

    /// <summary>
    /// World-space distance between the two anchor tiles; the layout uses it as the step from one
    /// stage to the next.
    /// </summary>
    public float stageSpacing
    {
        get
        {
            return stagePosition2.position.x
                - stagePosition1.position.x;
        }
    }

    void Start()
    {
        InitializeStageViews();

        UpdateBoosterIcons();

        ScheduleStageRefresh();

        // Runs after the views exist, so the lobby controller has tiles to snap to.
        BingoPop.Get().lobbyController.SnapToStage(string.Empty);
    }

    void Update()
    {
        // Time.time is in seconds, so with the default interval a change check runs about every 3
        // seconds.
        if (lastRefreshStagesTime + refreshStagesInterval < Time.time)
        {
            HandleLiveStageUpdates();
        }
    }

    private void ScheduleStageRefresh()
    {
        lastRefreshStagesTime = Time.time;
    }

    private void HandleLiveStageUpdates()
    {
        // Passing true skips the check while the transition view is in its out position, so a
        // hidden lobby is not rebuilt.
        DoCheckForStageChanges(true, ReinitializeStageViews);

        // The timer restarts even when the check returned early, so a check skipped during a
        // transition waits a full interval.
        ScheduleStageRefresh();
    }

    public virtual void TransitionIn(Action onComplete)
    {
        transitionView.TransitionIn(true, onComplete);

    }

    public virtual void QuickTransitionIn()
    {
        transitionView.TransitionIn(false, null);
        InitializeStageViews();
    }

    public void HandleOnTransitionIn()
    {
        // Unlike the live refresh, this rebuild has no transition-out step, because the lobby is
        // only just coming in.
        DoCheckForStageChanges(false, () => {
            foreach (var stageView in stageViews)
            {
                Destroy(stageView.gameObject);
            }
            stageViews = null;
            InitializeStageViews();
        });
    }

    /// <summary>
    /// Orders by m_sortOrder, then by m_cost when sort orders tie, so stages with equal sort order
    /// are shown cheapest first.
    /// </summary>
    protected void SortStages(ref List<Stage> allStages)
    {
        allStages.Sort(new Comparison<Stage>((x, y) =>
        {
            return x.m_sortOrder != y.m_sortOrder
            ? (x.m_sortOrder.CompareTo(y.m_sortOrder))
            : (x.m_cost.CompareTo(y.m_cost));
        }));
    }

    public void SnapToCurrentStage()
    {
        // Nothing to snap to before the first build or when no stage is current.
        if (BingoPop.Get().lobbyController.currentStage == null || stageViews == null)
            return;

        StageView snapStage = null;

        //if player is in a deluxe stage, try to snap to the standard stage
        var activeStage = BingoPop.Get().lobbyController.currentStage;
        // A deluxe stage shares a tile with its standard stage, so the snap uses the standard
        // stage when it can be found.
        if (activeStage.isDeluxe)
        {
           var deluxeRefName = activeStage.deluxeToggleStageRef;
            if (!string.IsNullOrEmpty(deluxeRefName))
            {
                var standardStage = BingoPop.Get().stages.GetStage(activeStage.deluxeToggleStageRef);
                if (standardStage != null)
                {
                    activeStage = standardStage;
                }
            }
        }

        for (int n = 0; n < stageViews.Count; n++)
        {
            var view = stageViews[n];
            if (view.m_stage.stageRef == activeStage.stageRef)
            {
                //First or last stage needs to be always to the start or end of the scroll-view
                snapStage = n == stageViews.Count - 1 ? stageViews[Math.Max(0, n - 1)] : view;
                break;
            }
		}

        // The current stage is not in this lobby, so the scroll position is left as it is.
        if (snapStage == null)
            return;

        float pos = 0.0f;
        // Index 0 keeps pos at 0, which leaves the content at its start.
        if (snapStage.stageIndex != 0)
        {
            // Aligns the content to the point where we could see the entire current stage box
            // By default the snap stage is the second to last, so we would actually see the next
            // stage as an empty box to the right of the current stage.
            var viewDistance =
                touchScroll.content.anchoredPosition.x
                - snapStage.GetRectTransform().anchoredPosition.x;

            // Moves from content-centre to viewport-centre coordinates: half the content width is
            // taken away and half the viewport width added back.
            pos = - touchScroll.content.anchoredPosition.x
                + viewDistance
                - (touchScroll.content.rect.width * 0.5f)
                + (touchScroll.scrollRect.GetRectTransform().rect.width * 0.5f);
        }

        touchScroll.SetAutoScrollTarget(pos, 0.0f, true);
    }

    // NOTE: if stage changes detected, we'll throw away existing StageViews and inventory data and prepare new ones
    private void DoCheckForStageChanges(bool onlyIn, Action completion = null)
    {
        // if we don't have any stage views yet, won't be checking
        if (this.stageViews == null || this.stageViews.Count == 0)
        {
            return;
        }

        // Rebuilding during an animation would destroy views that the animation still moves.
        if (transitionView.IsTransitionInProgress || (transitionView.isInOutPosition && onlyIn))
        {
            return;
        }

        List<Stage> allStages = BingoPop.Get().stages.AllStages(lobbyKey);

        //Check if we have new (nonlocked) stages
        if (stageViews.Count != allStages.Count)
        {
            if (completion != null)
            {
                completion.Invoke();
            }
        }
        else
        {
            SortStages(ref allStages);

            for (int n = 0; n < allStages.Count; n++)
            {
                // A rebuild also happens when the same stages come back in a different sort order.
                if (stageViews[n].m_stage.stageRef != allStages[n].stageRef
                    || stageViews[n].m_stage.m_sortOrder != allStages[n].m_sortOrder)
                {
                    if (completion != null)
                    {
                        completion.Invoke();
                    }
                    // Stops at the first difference so the completion runs at most once.
                    break;
                }
            }
        }
        // NOTE: don't need to check for changes in progress of each stage, as that will be detected by the GameFlowState_Lobby because it constantly polls the inventory item
    }

    // NOTE: should be in context when no animation playing, because will destroy StageViews and recreate new ones, and set status to most recent from inventory
    private void ReinitializeStageViews()
    {
        // The old views are destroyed only after the out transition ends, then the new ones fade
        // in quickly.
        transitionView.TransitionOut(() =>
            {
                foreach (var stageView in stageViews)
                {
                    Destroy(stageView.gameObject);
                }
                stageViews = null;
                InitializeStageViews();
                transitionView.DoQuickTransitionIn(true);
            });
    }
	
    public virtual void OnEnable()
    {
        ScheduleStageRefresh();
    }

    public virtual void OnDisable()
    {
        // do nothing at this time
    }

    public virtual void InitializeStageViews()
    {
        // Only builds when stageViews is null; callers set it to null first to force a rebuild.
        if (stageViews == null)
        {
            stageViews = new List<StageView>();

            List<Stage> allStages = BingoPop.Get().stages.AllStages(lobbyKey);

            SortStages(ref allStages);

            //Add all Stages
            int stageIndex = 0;
            // With no stages the list stays empty and the content size is left unchanged.
            if (allStages.Count > 0)
			{
                // The first view is created before the loop and used for index 0 inside it.
                StageView firstView = Instantiate(stageViewPrefab).GetComponent<StageView>();

                Vector2 contentSize = touchScroll.scrollRect.content.sizeDelta;

                // relPosition is the spacing in the anchors' local units and absPosition the same
                // spacing in world units. Their ratio converts the local offset to world space.
                var relPosition = stagePosition2.anchoredPosition.x - stagePosition1.anchoredPosition.x;
                var absPosition = stagePosition2.position.x - stagePosition1.position.x;

                // Margin left after 1.95 tile spacings fill the scroll width. Example: width 1000,
                // spacing 300 gives 1000 - 585 = 415.
                float firstStageOffset =  touchScroll.GetRectTransform().rect.width - relPosition * 1.95f;
                float stageOffsetSpacing = firstStageOffset / (relPosition / absPosition);

                // +1 here because we want to allow the player to scroll to the centre of the lastStage
                // which is one before the last stage position
                contentSize.x = - touchScroll.GetRectTransform().rect.width + ((allStages.Count - 1) * relPosition) + firstStageOffset;
                touchScroll.scrollRect.content.sizeDelta = contentSize;

                foreach (var stage in allStages)
				{
                    Vector3 stagePos;

                    //stagePosition1 is used as 0 on even indexes, and stagePosition2 is used as 0 on odd indexes.
                    if (stageIndex % 2 == 0)
                    {
                        stagePos = stagePosition1.position;
                    }
                    else
                    {
                        stagePos = stagePosition2.position;
                    }

                    // Overwrites the x chosen above, so the even/odd anchor only affects y and z.
                    stagePos.x = stagePosition1.position.x + absPosition * stageIndex + stageOffsetSpacing * 0.5f; ;
                    StageView newView = stageIndex == 0
                     ? firstView
                     : Instantiate(stageViewPrefab).GetComponent<StageView>();

                    // worldPositionStays is false so the view takes the parent's scale; the world
                    // position is set on the next line.
                    newView.transform.SetParent(stagePosition1.parent, false);
                    newView.transform.position = stagePos;
                    newView.stageIndex = stageIndex; // we should never use stage index ex for actual stage index due to moving of stages, but we can use it as an index internally for this purpose
                    newView.Initialize(stage, this, BingoPop.Get().tutorialController);

                    stageViews.Add(newView);
                    ++stageIndex;
                }
            }

            //Update progress markers from all Stages
            foreach (var view in stageViews)
            {
                view.UpdateProgressMarkers();
            }
        }
        // The two anchors only mark positions and are hidden even when no rebuild happened.
        stagePosition1.gameObject.SetActive(false);
        stagePosition2.gameObject.SetActive(false);
    }

    //Updates if the stage is unlocked
    public void UpdateStageProgress()
    {
        if (stageViews == null)
            return;

        foreach (var view in stageViews)
        {
            if (view != null)
            {
                view.UpdateProgressMarkers();
            }
        }
    }

    public void UpdateBoosterIcons()
    {
        if (stageViews == null)
            return;

        var activeCollectionEvents = BingoPop.Get().m_collectionEvents.GetAllActiveCollections(BingoPop.Get().GetCurrentTime());
        var activeFarmCollectionEvents = BingoPop.Get().farmCollectionEvents.GetActiveCollectionEvents(BingoPop.Get().GetCurrentTime());

        foreach (var view in stageViews)
        {
            // The icon is off by default. Any matching collection or farm event turns it back on,
            // and every match can add an image.
            view.stageBoosterIcon.gameObject.SetActive(false);
            foreach (var collectionEvent in activeCollectionEvents)
            {
                if (collectionEvent.IsActiveForMode(view.m_stage.modeKey, BingoPop.Get().GetCurrentTime()))
                {
                    view.stageBoosterIcon.gameObject.SetActive(true);
                    var iconAddress = collectionEvent.GetStageIcon();
                    if (!string.IsNullOrEmpty(iconAddress))
                    {
                        view.stageBoosterIcon.AddImage(iconAddress);
                    }
                }
            }
            foreach (var farmCollectionEvent in activeFarmCollectionEvents)
            {
                if (farmCollectionEvent.IsActiveForStage(view.stageKey, BingoPop.Get().GetCurrentTime()))
                {
                    view.stageBoosterIcon.gameObject.SetActive(true);
                    var iconAddress = farmCollectionEvent.GetStageIcon();
                    if(!string.IsNullOrEmpty(iconAddress))
                    {
                        view.stageBoosterIcon.AddImage(iconAddress);
                    }
                }
            }
        }
    }
}

/*
 * Runs the goals window: it fetches goal data from the goals controller, builds one GoalStatusView
 * row per visible goal, and shows only the rows matching the selected tab. Setup shows a spinner
 * and the tabs for goal lengths present, and the first fetch starts once the show animation
 * completes. RefreshGoals guards against overlapping fetches with refreshingGoals. On success,
 * GoalRefreshComplete destroys and rebuilds all rows while keeping the scroll position.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Velrilix.Framework.Casual.Goals;
using Bingo.Goals.ExtensionMethods;
using Bingo.Goals;
using Bingo.Analytics;

public class GoalsWindowView : WindowController
{
    public static string WindowPrefab = "Prefabs/Goals/GoalsWindowView";
    
	public GoalsTabView[] tabs;
    public BPText resetTimerText;
	public RectTransform goalParent;    
    public GameObject loadingSpinner;
    public GameObject offlineMessage;
    public ScrollRect goalsScrollView;

    string goalStatusPrefab = AssetConstants.PrefabDirectory + "Goals/GoalScrollItem";
    List<GoalStatusView> goalViews = new List<GoalStatusView>();
    /// <summary>
    /// Seconds between countdown text updates in Update.
    /// </summary>
    const float displayTimerUpdateInterval = 1f;

    GoalLength currentFilter;    
    /// <summary>
    /// End time, in Unix seconds, of the first visible goal under the current filter, or null when
    /// no goal is shown.
    /// </summary>
    double? goalTimer;
    System.TimeSpan timeLeft;
    double lastGoalProgressUpdateTime;

    float displayTimerUpdateTime;
    float nextDisplayUpdateTime;
    bool refreshingGoals = false;
    
    

    public override void Setup()
    {
        base.Setup();
        displayTimerUpdateTime = 0;
        loadingSpinner.SetActive(true);
        SetBackButtonAsCloseButton();
        ActivateTabs(BingoPop.Get().goalsController.GetActiveGoals());
    }

    public override void Start()
    {
        //Analytics event
        BingoPop.Get().analytics.SendLegacyLog(GameLogType.Lobby, "goals_open");
    }

    protected override void OnShowComplete()
    {
        RefreshGoals();
    }

    public void RefreshGoals(Action<bool> onComplete = null)
    {
        // A call made while a fetch is running reports success at once instead of starting a
        // second fetch.
        if (refreshingGoals)
        {
            if (null != onComplete)
                onComplete(true);
            return;
        }

        refreshingGoals = true;
        // Recorded before the fetch so Update can tell whether the controller reports newer
        // progress afterwards.
        lastGoalProgressUpdateTime = BingoPop.Get().goalsController.GetLastGoalProgressUpdateTime();
        BingoPop.Get().goalsController.RefreshGoalData(delegate (bool success, int unclaimedGoals)
        {
            GoalRefreshComplete(success);
            
            if (null != onComplete)
                onComplete(success);
        });
    }

    public void ShowHelp()
    {
        GoalsHelpView window = (GoalsHelpView)WindowController.InstantiateWindowController(GoalsHelpView.prefabPath);
        window.Setup();
        window.SetBackButtonAsCloseButton();
        window.Show();
    }

    protected override void Update()
    {
        base.Update();

        // All-time, event and invalid filters have no shared reset timer, and nothing is updated
        // while a fetch is in progress.
        if (currentFilter == GoalLength.AllTime || currentFilter == GoalLength.Event || currentFilter == GoalLength.Invalid || refreshingGoals)
            return;

        if (Time.time > nextDisplayUpdateTime)
        {
            // This returns before nextDisplayUpdateTime is advanced, so the message is rewritten
            // every frame while no goal is shown.
            if (goalTimer == null)
            {
                resetTimerText.SetText(currentFilter + ": No Goals Available");
                return;
            }

            double timeLeftInSecs = goalTimer.Value - BingoPop.Get().m_time.UnixSecondsSinceEpoch();
            
            bool refreshGoals = false;
            if (timeLeftInSecs > 0)
            {
                timeLeft = BingoPop.Get().m_time.SecondsToTimeSpan(timeLeftInSecs);
                string timerText = currentFilter + " Reset: ";
                if (timeLeft.Days > 0)
                    timerText += timeLeft.Days + "days ";
                if (timeLeft.Hours > 0)
                    timerText += timeLeft.Hours + "hrs ";

                // For example, 1 day, 3 hours and 20 minutes gives the filter name followed by "
                // Reset: 1days 3hrs 20mins." Under one minute, the text ends "0mins 42sec.".
                timerText += timeLeft.Minutes + "mins";
                if (timeLeft.Days == 0 && timeLeft.Hours == 0 && timeLeft.Minutes == 0)
                    timerText += " " + timeLeft.Seconds + "sec.";
                else
                    timerText += ".";
                resetTimerText.SetText(timerText);
            }
            else
            {
                refreshGoals = true;
            }

            double lastUpdateTime = BingoPop.Get().goalsController.GetLastGoalProgressUpdateTime();
            // Newer progress from the controller also forces a refetch, even if the reset time has
            // not passed.
            if(lastUpdateTime > lastGoalProgressUpdateTime)
            {
               lastGoalProgressUpdateTime = lastUpdateTime;
               refreshGoals = true;
            }
    
            if (refreshGoals == true)
            {
                RefreshGoals();
            }                

            nextDisplayUpdateTime = Time.time + displayTimerUpdateInterval;
        }
    }

    public void FilterGoals(GoalLength category)
    {
        currentFilter = category;

        for (int i = 0; i < tabs.Length; i++)
            tabs[i].SetTabState(category == tabs[i].filter);

        goalTimer = null;

        for (int i = 0; i < goalViews.Count; i++)
        {
            // The first goal shown in the chosen category sets the countdown target.
            bool displayGoal = category == goalViews[i].goalLength;
            goalViews[i].gameObject.SetActive(displayGoal);
            if (goalTimer == null && displayGoal)
                goalTimer = goalViews[i].endTime;
        }      

        resetTimerText.gameObject.SetActive(currentFilter != GoalLength.AllTime && currentFilter != GoalLength.Event);

        ResetScrollRectPosAndVel();
        // Setting the next update time to now makes Update redraw the timer on its next frame.
        nextDisplayUpdateTime = Time.time;           
    }

    protected void ResetScrollRectPosAndVel()
    {
        goalParent.anchoredPosition = new Vector2(goalParent.anchoredPosition.x, 0.0f);
        goalsScrollView.velocity = Vector2.zero;
    }

    void ActivateTabs(List<Goal> activeGoals)
    {
        List<GoalLength> goalLengthsPresent = new List<GoalLength>();

        foreach (Goal goal in activeGoals)
        {
            // Each goal length is recorded once, so a tab is shown only if at least one active
            // goal has its length.
            if (!goalLengthsPresent.Contains(goal.m_goalLength))
                goalLengthsPresent.Add(goal.m_goalLength);
        }

        foreach (GoalsTabView tab in tabs)
        {
            tab.gameObject.SetActive(goalLengthsPresent.Contains(tab.filter));
        }
    }

    void CreateGoalViews()
    {
        // all goal views get destroyed in GoalRefreshComplete()
        goalViews.Clear();

        List<Goal> activeGoals = BingoPop.Get().goalsController.GetActiveGoals();
        ActivateTabs(activeGoals);
        foreach (Goal goal in activeGoals)
        {
            if (ShouldHideGoal(goal) == true)
            {
                continue;
            }

            GameObject go = GameObject.Instantiate(Resources.Load<GameObject>(goalStatusPrefab));
            go.transform.SetParent(goalParent, false);            
            GoalStatusView view = go.GetComponent<GoalStatusView>();
            view.windowView = this;
            view.Setup(goal);
            goalViews.Add(view);
        }
        // Re-applies the current filter so the new rows, tab states and timer match the selected
        // tab.
        FilterGoals(currentFilter);   
    }

    protected void GoalRefreshComplete(bool success)
    {
        loadingSpinner.SetActive(false);
        if (success)
        {
            // The scroll position is saved before the rows are destroyed and restored after the
            // rebuild.
            float previousScrollValue = goalsScrollView.verticalNormalizedPosition;
            foreach (GoalStatusView view in goalViews)
                GameObject.Destroy(view.gameObject);
            goalViews.Clear();

            CreateGoalViews();
            goalsScrollView.verticalNormalizedPosition = previousScrollValue;
        }
        else
        {
            // On failure the old rows stay and the offline message is shown.
            offlineMessage.SetActive(true);
            Debug.Log("GoalsWindowView::ExpiredGoalCheckComplete - Error while fetching new goal data.");
        }

        // Cleared in both outcomes so later RefreshGoals calls can fetch again.
        refreshingGoals = false;
    }

    /// <summary>
    /// Skips goals flagged hidden, goals above the player's level, and redeemed goals that are not
    /// the last in their set.
    /// </summary>
    bool ShouldHideGoal(Goal goal)
    {
        if (goal.m_hidden == true)
        {
            return true;
        }

        if (goal.GetUserLevelRequirement() > BingoPop.Get().m_inventory.GetUserLevel())
        {
            return true;
        }

        if (goal.m_isRedeemed && goal.IsFinalGoalInParentSet() == false)
        {
            return true;
        }

        return false;
    }
}

/*
 * Keeps the player's goal list, records goal progress as inventory transactions, and drives a
 * chain of reward windows for goals that are complete but not yet redeemed. Initialize must run
 * first, because the tracking, expiry and redemption paths use the inventory and goal source it
 * stores. CheckExpiredGoals rolls over goals past their expiry and asks the goal source for fresh
 * data. TriggerUnredeemedGoals starts ShowNextRedeem, which re-runs through the window callback
 * until no completed goal remains.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.NetworkData;
using Velrilix.Library.PopInventory;

public class NDGoalsStore : NetworkDataStore
{
    InventoryController m_inventory;
    NDGoals goals;
    Action m_redemptionCallback;

    public NDGoalsStore()
    {
    }

    public List<GoalData> m_goals = new List<GoalData>();

    public void Initialize(InventoryController inventory, NDGoals ndGoals)
    {
        m_inventory = inventory;
        goals = ndGoals;
        m_redemptionCallback = null;
    }

    /// <summary>
    /// Progress counts only while the goals feature is on and the network status reports being
    /// online with valid time; otherwise the delta is dropped, not queued.
    /// </summary>
    public void TrackEventDelta(string metadataName, int delta)
    {
        if (!BingoPop.Get().features.GetValue("goals_system") || !BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid())
            return;

        m_inventory.Transaction(metadataName, delta, "goal_progress", "goal");
    }

    public void TrackEventTotal(string metadataName, int total)
    {
        if (!BingoPop.Get().features.GetValue("goals_system") || !BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid())
            return;

        var itemTotal = m_inventory.QuantityOfItem(metadataName);
        // Converts an absolute count into a delta. For example, current 3 and total 10 gives +7,
        // while a total below the current count gives a negative transaction.
        var deltaRequiredToReachTotal = total - itemTotal;

        m_inventory.Transaction(metadataName, deltaRequiredToReachTotal, "goal_progress", "goal");
    }

    public void CheckExpiredGoals(Action<bool, int> onComplete = null)
    {
        double currentTime = BingoPop.Get().m_time.UnixSecondsSinceEpoch();
        bool requestNewGoals = false;
        // An empty goal list counts as stale, so a check with no goals loaded always requests
        // them.
        if (m_goals.Count == 0)
        {
            requestNewGoals = true;
        }
        foreach (GoalData goalData in m_goals)
        {
            // All-time goals never expire, so only timed goals are compared with the clock.
            if (goalData.goalLength == GoalLength.AllTime)
                continue;
            if (currentTime > goalData.expiryTimestamp)
            {
                requestNewGoals = true;
                UnityEngine.Debug.Log("expired goal: " + goalData.goalName);
                // Every expired goal is rolled over before the single fetch below, rather than
                // triggering one fetch per goal.
                goalData.Rollover();
            }
        }

        if (requestNewGoals)
        {
            UnityEngine.Debug.Log("Goals need refresh, fetching data. . .");
            // The count passed to onComplete is computed when the query callback fires, not before
            // the request is made.
            goals.QueryForUpdatedGoals(m_inventory.Level, (data, success) =>
            {
                UnityEngine.Debug.Log("Goal data fetch complete. success: " + success);
                if (onComplete != null)
                    onComplete(success, GetCompletedUnredeemedGoals().Count);
            });
        }
        else
        {
            if (onComplete != null)
                onComplete(true, GetCompletedUnredeemedGoals().Count);
        }
    }

    public void OpenGoalsView()
    {
        var injectedWindow = WindowController.InstantiateWindowController(GoalsWindowView.WindowPrefab);
        var goalsWindow = (GoalsWindowView)injectedWindow;
        goalsWindow.Setup();
        goalsWindow.Show();

        var goalLog = BPAnalyticsLogger.Get().Create(GameLogType.Lobby, "goals_open");
        goalLog.Send();
    }

    public List<GoalData> GetGoalsByType( string eventType)
    {
        List<GoalData> eventGoals = new List<GoalData>();
        foreach (GoalData goal in m_goals)
        {
            if (goal.metadataItem == eventType)
            {
                eventGoals.Add(goal);
            }
        }

        return eventGoals;
    }

    public List<GoalData> GetGoalsByLength( GoalLength goalLength)
    {
        List<GoalData> eventGoals = new List<GoalData>();
        foreach (GoalData goal in m_goals)
        {
            if (goal.goalLength == goalLength)
            {
                eventGoals.Add(goal);
            }
        }

        return eventGoals;
    }

    public List<GoalData> GetCompletedUnredeemedGoals()
    {
        List<GoalData> completedGoals = new List<GoalData>();
        foreach (GoalData goal in m_goals)
        {
            // A goal counts as ready only when the player's level reaches its unlockLevel, its
            // requirements are met and it has not been redeemed.
            if (m_inventory.Level >= goal.unlockLevel && goal.AreRequirementsMet() && !goal.IsRedeemed())
            {
                completedGoals.Add(goal);
            }
        }

        return completedGoals;
    }

    public void RedeemTrackedRoundProgress(Dictionary<string, int> pendingRoundGoalProgress)
    {
        foreach (string key in pendingRoundGoalProgress.Keys)
        {
            // Each key goes through TrackEventDelta, so the same feature and network checks apply
            // to it; the dictionary itself is not cleared here.
            TrackEventDelta(key, pendingRoundGoalProgress[key]);
        }
    }

    public void TriggerUnredeemedGoals(Action onComplete = null)
    {
        if (m_redemptionCallback != null)
        {
            // already in the process of showing goal completes.
            return;
        }
        // A non-null stored callback marks a redemption chain as running, and later calls return
        // early while it is set.
        m_redemptionCallback = onComplete;
        ShowNextRedeem();
    }

    private void ShowNextRedeem()
    {
        var goals = GetCompletedUnredeemedGoals();

        // When nothing is left, the stored callback runs once and is cleared, so the next
        // TriggerUnredeemedGoals can start a new chain.
        if (goals.Count == 0)
        {
            if (m_redemptionCallback != null)
            {
                m_redemptionCallback();
                m_redemptionCallback = null;
            }
            return;
        }

        var injectedWindow = WindowController.InstantiateWindowController(GoalRedeemView.WindowPrefab);
        var redeem = (GoalRedeemView)injectedWindow;
        // Only the first ready goal is shown. OnGoalRedeemed re-queries the list, so the chain
        // ends only once redeemed goals drop out of GetCompletedUnredeemedGoals.
        redeem.Setup(goals[0], OnGoalRedeemed);
        redeem.Show();
    }

    private void OnGoalRedeemed()
    {
        this.ShowNextRedeem();
    }
}

/*
 * Builds one LeaderboardView per leaderboard under the main container and pairs each with a
 * leaderboard tab. One shared pair of Ranks and Rewards tabs serves whichever view is active.
 * Setup binds the data first and then wires the Ranks and Rewards tabs. Selecting a leaderboard
 * tab activates its view and keeps the same ranks-or-rewards mode; the Ranks and Rewards tabs
 * switch the mode of the active view. The active view is tracked as an index into
 * m_leaderboardViews, which is in creation order, and a map links each tab to its view.
 */
using Bingo.ReferenceData;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Framework.Casual.Leaderboards;

public class TabbedLeaderboardView : MonoBehaviour
{
    private const int DefaultViewIndex = 0;
    private const string RanksTabTitle = "Ranks";
    private const string RewardsTabTitle = "Rewards";

    public GameObject LeaderboardViewTemplate;
    public GameObject RewardViewTemplate;
    public GameObject EntityViewTemplate;

    public LeaderboardTabView m_ranksTab;
    public LeaderboardTabView m_rewardsTab;
    public List<LeaderboardTabView> m_leaderboardTabs;
    public RectTransform m_mainContainer;
    /// <summary>
    /// Defaults to 0, so the first view created starts active. It indexes m_leaderboardViews, not
    /// the tab list.
    /// </summary>
    protected int m_activeLeaderboardViewIndex;

    protected List<LeaderboardView> m_leaderboardViews = new List<LeaderboardView>();
    protected Dictionary<LeaderboardTabView, LeaderboardView> m_leaderboardTabToViewMap = new Dictionary<LeaderboardTabView, LeaderboardView>();

    public void Setup(List<Leaderboard> leaderboards)
    {
        BindLeaderboardDataToTabs(leaderboards);
        m_ranksTab.Setup(RanksTabTitle, OnRanksTabSelect);
        m_rewardsTab.Setup(RewardsTabTitle, OnRewardTabSelect);
    }

    public void OnLeaderboardSelect(LeaderboardTabView selectedLeaderboardTab)
    {
        // Tabs that were never bound to a leaderboard are not in the map, so selecting them is
        // ignored.
        if (!m_leaderboardTabToViewMap.ContainsKey(selectedLeaderboardTab))
        {
            return;
        }

        LeaderboardView selectedView = m_leaderboardTabToViewMap[selectedLeaderboardTab];
        for (int i = 0; i < m_leaderboardViews.Count; i++)
        {
            LeaderboardView leaderboardView = m_leaderboardViews[i];
            if (selectedView == leaderboardView)
            {
                SetActiveLeaderboardView(leaderboardView, i);
                // The shared Rewards tab is hidden when the selected leaderboard has no rewards.
                m_rewardsTab.gameObject.SetActive(leaderboardView.m_rewardsView.HasRewards);
            }
            else
            {
                leaderboardView.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < m_leaderboardTabs.Count; i++)
        {
            // Highlights only the clicked tab.
            m_leaderboardTabs[i].SetSelected(m_leaderboardTabs[i] == selectedLeaderboardTab);
        }
    }

    public void OnRanksTabSelect(LeaderboardTabView selectedLeaderboardTab)
    {
        LeaderboardView activeLeaderboard = GetActiveLeaderboardView();
        if (activeLeaderboard != null)
        {
            activeLeaderboard.ShowRanks();
            m_ranksTab.SetSelected(true);
            m_rewardsTab.SetSelected(false);
        }
    }

    public void OnRewardTabSelect(LeaderboardTabView selectedLeaderboardTab)
    {
        LeaderboardView activeLeaderboard = GetActiveLeaderboardView();
        if (activeLeaderboard != null)
        {
            activeLeaderboard.ShowRewards();
            m_ranksTab.SetSelected(false);
            m_rewardsTab.SetSelected(true);
        }
    }

    protected void BindLeaderboardDataToTabs(List<Leaderboard> leaderboards)
    {
        // Every tab starts hidden. Tabs past the end of the data, or with null data, stay hidden
        // and get no view.
        for (int i = 0; i < m_leaderboardTabs.Count; i++)
        {
            m_leaderboardTabs[i].gameObject.SetActive(false);
            if (i >= leaderboards.Count)
            {
                continue;
            }

            Leaderboard leaderboard = leaderboards[i];
            if (leaderboard == null)
            {
                continue;
            }

            // The tab at the active index, 0 by default, starts with its view enabled and the tab
            // selected.
            InitializeLeaderboardTab(leaderboard, m_leaderboardTabs[i], (i == m_activeLeaderboardViewIndex));
            // With a single leaderboard its tab stays hidden because there is nothing to switch
            // to. For example, one board hides its tab, while two boards show both tabs.
            m_leaderboardTabs[i].gameObject.SetActive(leaderboards.Count != 1);
        }
    }

    protected void InitializeLeaderboardTab(Leaderboard leaderboard, LeaderboardTabView tabView, bool enabled)
    {
        LeaderboardView leaderboardView = InstantiateLeaderboardView(leaderboard);
        leaderboardView.gameObject.SetActive(enabled);

        tabView.Setup(leaderboard.Title, OnLeaderboardSelect);
        tabView.SetSelected(enabled);

        // Dictionary.Add throws if the tab is already mapped, which a second Setup on the same
        // instance would cause.
        m_leaderboardTabToViewMap.Add(tabView, leaderboardView);
        m_leaderboardViews.Add(leaderboardView);
    }

    protected LeaderboardView InstantiateLeaderboardView(Leaderboard leaderboard)
    {
        GameObject leaderboardGO = Instantiate(LeaderboardViewTemplate, m_mainContainer) as GameObject;
        LeaderboardView leaderboardView = leaderboardGO.GetComponent<LeaderboardView>();
        // The entity template is passed as the rank-row prefab and the reward template as the
        // reward-row prefab.
        leaderboardView.Setup(leaderboard, EntityViewTemplate, RewardViewTemplate);

        return leaderboardView;
    }

    protected LeaderboardView GetActiveLeaderboardView()
    {
        // An out-of-range index resets to 0. If no views exist, the lookup at index 0 then throws
        // ArgumentOutOfRangeException.
        if (m_activeLeaderboardViewIndex < 0 || m_activeLeaderboardViewIndex >= m_leaderboardViews.Count)
        {
            m_activeLeaderboardViewIndex = DefaultViewIndex;
        }

        return m_leaderboardViews[m_activeLeaderboardViewIndex];
    }

    protected void SetActiveLeaderboardView(LeaderboardView leaderboardView, int viewIndex)
    {
        // Must run before the index changes, because GetActiveLeaderboardView still returns the
        // previous view, whose mode is copied.
        CopyLeaderboardViewState(GetActiveLeaderboardView(), leaderboardView);
        leaderboardView.gameObject.SetActive(true);
        m_activeLeaderboardViewIndex = viewIndex;
    }

    protected void CopyLeaderboardViewState(LeaderboardView previousView, LeaderboardView targetView)
    {
        // A null previous view counts as not showing ranks.
        bool shouldDisplayRanks = previousView != null && previousView.IsDisplayingRanks();
        // Ranks is chosen when the previous view showed ranks or the target has no rewards.
        // Rewards is chosen only when the previous view showed rewards and the target has some.
        // The shared tabs are updated to match.
        if (shouldDisplayRanks || !targetView.m_rewardsView.HasRewards)
        {
            targetView.ShowRanks();
            m_ranksTab.SetSelected(true);
            m_rewardsTab.SetSelected(false);
        }
        else
        {
            targetView.ShowRewards();
            m_rewardsTab.SetSelected(true);
            m_ranksTab.SetSelected(false);
        }
    }
}

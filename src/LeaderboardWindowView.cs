/*
 * Window that hosts the tabbed leaderboard view. CreateWindow loads the prefab from its path,
 * makes the back button close the window, passes the leaderboards to the tabbed view and shows the
 * window.
 */
using Bingo.ReferenceData;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Framework.Casual.Leaderboards;

public class LeaderboardWindowView : WindowController
{
    public static string LeaderboardWindowPrefab = "Prefabs/Leaderboards/LeaderboardWindowView";

    public TabbedLeaderboardView m_leaderboardView;

    public void Setup(List<Leaderboard> leaderboardData)
    {
        base.Setup();
        m_leaderboardView.Setup(leaderboardData);
    }

    public static LeaderboardWindowView CreateWindow(List<Leaderboard> leaderboards)
    {
        LeaderboardWindowView leaderboardWindow = InstantiateWindowController(LeaderboardWindowPrefab) as LeaderboardWindowView;
        // Null when instantiation fails or the prefab's controller is not a LeaderboardWindowView.
        if (leaderboardWindow == null)
        {
            return null;
        }

        // Returns null for a null or empty list, and in that case the instantiated window is
        // neither set up nor shown.
        if (leaderboards == null || leaderboards.Count <= 0)
        {
            return null;
        }

        leaderboardWindow.SetBackButtonAsCloseButton();
        leaderboardWindow.Setup(leaderboards);
        leaderboardWindow.Show();

        return leaderboardWindow;
    }
}

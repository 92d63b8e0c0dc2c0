using System.Collections.Generic;
using Velrilix.Library.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class BDOpenCollectionLeaderboard : ButtonDelegate
{
	public string leaderboardName;
	
	/// <summary>
	/// Blocks repeat taps while a request is pending.
	/// </summary>
	private bool opening = false;

	public override void OnClick()
	{
		if (opening)
		{
			return;
		}

		if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
		{
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!");
			return;
		}

		opening = true;

		// If the callback never runs, opening stays true and later taps are ignored.
		BingoPop.Get().networkDataController.leaderboards.GetLeaderboardData(leaderboardName, new List<string>() {LeaderboardsWindowState.Board.Collection_Event.ToString().ToLower()}, LeaderboardDataReady, true, true);
	}

	private void LeaderboardDataReady(LeaderboardData leaderboard)
	{
		var dialogController = (LeaderboardController)WindowController.InstantiateWindowController(LeaderboardController.LeaderboardWindowPrefab);
		dialogController.Setup();
		dialogController.Show();

		var state = ((LeaderboardsWindowState)dialogController.windowStateController.windowStates[0].windowState);
		state.isStageLeaderboard = false;
		state.leaderboard = leaderboard;
		state.SetBoard(LeaderboardsWindowState.Board.Collection);

		LogOpen(leaderboard);

		opening = false;
	}

	private void LogOpen(LeaderboardData leaderboardData)
	{
		AnalyticsEventLog eventLog = BPAnalyticsLogger.Get().Create("collection_event_leaderboard", "view_leaderboard");
		eventLog.EventData("event_name", leaderboardName);

		// Indexing throws if the response lacks the collection event board.
		LeaderboardData.Leader selfLeader = leaderboardData.leaderboardBoardData[LeaderboardsWindowState.Board.Collection_Event.ToString().ToLower()].selfLeader;
		if (selfLeader != null)
		{
			eventLog.EventData("points", selfLeader.score);
			// The rank is logged only for a ranked player, while points are logged whenever the
			// player has an entry.
			if (!selfLeader.unranked)
			{
				eventLog.EventData("position", selfLeader.rank);
			}
		}

		eventLog.Send();
	}
}

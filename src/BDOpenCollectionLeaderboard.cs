/*
 * Opens the collection event leaderboard named by leaderboardName. The opening flag blocks repeat
 * taps from the start of a request until its callback has opened the window and logged a
 * view_leaderboard event. That event carries the event name, the user's score, and their position
 * when they are ranked.
 */
using System.Collections.Generic;
using Velrilix.Library.Analytics;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Leaderboards;
using Velrilix.Library.Scoreboards;

public class BDOpenCollectionLeaderboard : ButtonDelegate
{
	public string leaderboardName;
	
	private bool opening = false;

	public override void OnClick()
	{
		if (opening)
		{
			return;
		}

		// The offline check comes before the flag is set, so a tap while offline does not block
		// later taps.
		if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
		{
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!");
			return;
		}

		opening = true;

		// With no config of that name in the reference data the callback never runs, so opening
		// stays true and later taps are ignored.
		LeaderboardConfig config = BingoPop.Get().m_leaderboardConfigs.Get(leaderboardName);
		if (config != null)
		{
			BingoPop.Get().m_leaderboards.GetLeaderboardData(config, BingoPop.Get().GetUserID(), true, LeaderboardDataReady);
		}
	}

	private void LeaderboardDataReady(Leaderboard leaderboard)
	{
		LeaderboardWindowView.CreateWindow(new List<Leaderboard>() { leaderboard });

		LogOpen(leaderboard);

		opening = false;
	}

	private void LogOpen(Leaderboard leaderboardData)
	{
		AnalyticsEventLog eventLog = BPAnalyticsLogger.Get().Create("collection_event_leaderboard", "view_leaderboard");
		eventLog.EventData("event_name", leaderboardName);

		LeaderboardEntity selfLeader = leaderboardData.self;
		if (selfLeader != null)
		{
			eventLog.EventData("points", selfLeader.score);
			// An unranked user is logged with points but no position.
			if (selfLeader.rank != ScoreboardEntity.Defaults.Unranked)
			{
				eventLog.EventData("position", selfLeader.rank);
			}
		}

		eventLog.Send();
	}
}

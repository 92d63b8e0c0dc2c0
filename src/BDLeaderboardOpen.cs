/*
 * Leaderboard button that logs an open_leaderboard analytics event on every click, even when
 * offline. Only with a network does it open the leaderboard window in the configured theme,
 * attaching the theme notifier when one is set.
 */
using UnityEngine;
using Velrilix.Library.IAP;
using Velrilix.Library.Analytics;

public class BDLeaderboardOpen : ButtonDelegate
{
	public ThemeNotifier themeNotifier;
	
	public WindowView.WindowTheme windowTheme = WindowView.WindowTheme.Unset;
	
	public override void OnClick()
	{
		AnalyticsEventLog eventLog = BPAnalyticsLogger.Get().Create("stage", "open_leaderboard");
		eventLog.Send();
		
		if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
		{
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!");
			return;
		}
		
		LeaderboardController c = (LeaderboardController)WindowController.InstantiateWindowController(LeaderboardController.LeaderboardWindowPrefab, -1, windowTheme);
		c.Setup();
		// Unity's bool conversion also treats a destroyed notifier as absent.
		if ((bool)themeNotifier)
		{
			c.SetThemeNotifier(themeNotifier);
		}
		c.Show();
	}
}

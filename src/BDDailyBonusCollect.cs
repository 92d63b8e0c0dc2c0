/// <summary>
/// Daily bonus button that checks three things in order: the network is available, the game is
/// online with a valid time, and the tutorial is not locking the lobby. It then either redeems
/// cherries directly or, when the increased-value feature is on, opens a bonus popup.
/// </summary>
public class BDDailyBonusCollect : ButtonDelegate
{
	public DailyBonusView dailyBonusView;

	public override void OnClick()
	{
		if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
		{
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!");
			return;
		}

		if (!BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid())
		{
			// The network is up but the time is not valid, so user data is reloaded instead of
			// collecting anything.
			BingoPop.Get().ReloadUserData();
			return;
		}

		if (BingoPop.Get().tutorialController.ShouldLockActionsOnLobbyScreen())
		{
			BingoPop.Get().tutorialController.ShowFinishTutorialPopup();
			return;
		}
		
		bool increasedValue = BingoPop.Get().features.GetValue("increased_precieved_daily_bonus_value");
		if (!increasedValue)
		{
			dailyBonusView.TryRedeemCherries();
		}
		else if (!dailyBonusView.PopUpActive())
		{
			DailyBonusPopUp view = (DailyBonusPopUp)WindowController.InstantiateWindowController(DailyBonusView.PopUpPrefab, -1, WindowView.WindowTheme.Default);
			view.Setup(dailyBonusView);
			view.SetTitle("Bonus Cherries", false);
			view.Show();
			dailyBonusView.SetActivePopUp(view);
		}
	}
}

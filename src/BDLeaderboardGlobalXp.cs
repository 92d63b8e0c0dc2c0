/*
 * Global XP leaderboard button. A click must pass the network check and the tutorial lock, then
 * logs the open. If Facebook is connected it requests the board at once; otherwise it first shows
 * a Facebook connect dialog. The request's callback opens a leaderboard window holding the single
 * returned board, or only logs a warning when no board came back.
 */
using System.Collections.Generic;
using Velrilix.Library.Analytics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Leaderboards;

public class BDLeaderboardGlobalXp : ButtonDelegate
{
	public override void OnClick()
	{
		if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
		{
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!");
			return;
		}

		if (BingoPop.Get().tutorialController.ShouldLockActionsOnLobbyScreen())
		{
			BingoPop.Get().tutorialController.ShowFinishTutorialPopup();
			return;
		}

		BingoPop.Get().analytics.SendLegacyLog(GameLogType.Lobby, "leaderboard_open");

		if (BingoPop.Get().authenticator.IsFacebookConnected())
		{
			RequestLeaderboard();
		}
		else
		{
			ShowFacebookLogin();
		}
	}

	/// <summary>
	/// Builds a generic dialog whose confirm button carries a FacebookLogin component, while the
	/// Cancel button closes the dialog through auto-close on reject.
	/// </summary>
	private void ShowFacebookLogin()
	{
		const string message = "Connect your Facebook account to access leaderboards.";
		var dialogController = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab);
		dialogController.Setup(message, "Sprites/Icons/iconFacebook", false, "Connect", null, "Cancel", null, false);

		dialogController.confirmButton.SetBackgroundColor(BPButtonColor.BPButtonColors.Blue);
		Text connectText = dialogController.confirmButton.text.GetTextComponent();
		connectText.transform.localScale = Vector3.one;

		dialogController.SetAutoCloseOnReject(true);

		var fbLogin = dialogController.AddConfirmButtonComponent<FacebookLogin>();
		fbLogin.dialogController = dialogController;
		fbLogin.content = dialogController.transform.parent.gameObject;
		// Login can end without a connection, so the connection is checked again before the board
		// is requested.
		fbLogin.completion = () =>
		{
			dialogController.Hide();
			if (BingoPop.Get().authenticator.IsFacebookConnected())
			{
				RequestLeaderboard();
			}
		};
		dialogController.Show();
	}

	/// <summary>
	/// Requests the global XP board from the leaderboard controller; with no "global:xp" config in
	/// the reference data nothing is requested.
	/// </summary>
	private void RequestLeaderboard()
	{
		LeaderboardConfig config = BingoPop.Get().m_leaderboardConfigs.Get("global:xp");
		if (config != null)
		{
			BingoPop.Get().m_leaderboards.GetLeaderboardData(config, BingoPop.Get().GetUserID(), true, LeaderboardDataReady);
		}
	}

	/// <summary>
	/// A null board counts as a load failure: only a warning is logged and no window opens.
	/// </summary>
	private void LeaderboardDataReady(Leaderboard leaderboard)
	{
		if (leaderboard == null)
		{
			Debug.LogWarning("There was an error trying to load the global XP Leaderboard data!");
			return;
		}

		LeaderboardWindowView.CreateWindow(new List<Leaderboard>() { leaderboard });
	}
}

/*
 * Opens the cherry converter window on click, unless there is no network or the tutorial still
 * locks lobby actions, in which case the matching message is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDOpenCherryConverter : ButtonDelegate
{
	public override void OnClick()
	{
		if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
		{
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!", true);
			return;
		} 
		else if (BingoPop.Get().tutorialController.ShouldLockActionsOnLobbyScreen()) {
			BingoPop.Get ().tutorialController.ShowFinishTutorialPopup();
			return;
		}

		// The analytics log is sent only after both checks pass, so blocked clicks are not logged.
		BingoPop.Get().analytics.SendLegacyLog (GameLogType.Lobby, "cherry_converter_open");
		CherryConverterView convertView = (CherryConverterView)WindowController.InstantiateWindowController(CherryConverterView.CherryConverterPrefab, -1, WindowView.WindowTheme.Unset);
		convertView.Setup();
		convertView.Show();
	}
}

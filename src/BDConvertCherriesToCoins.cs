/*
 * Button that asks the cherry converter view to convert cherries into coins.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDConvertCherriesToCoins : ButtonDelegate
{
	public CherryConverterView cherryConverterView;
	
	public override void OnClick()
	{
		// Both gates run in order, the network check first and then the tutorial lock, and either
		// one stops the conversion.
		if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
		{
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!", true);
			return;
		}

		if (BingoPop.Get().tutorialController.ShouldLockActionsOnLobbyScreen())
		{
			BingoPop.Get ().tutorialController.ShowFinishTutorialPopup();
			return;
		}

		cherryConverterView.ConvertCherriesToCoins();
	}
}

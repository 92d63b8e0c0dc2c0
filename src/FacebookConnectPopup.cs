/*
 * Popup that starts a Facebook connection after a network check and rewards a confirmed
 * connection.
 */
using UnityEngine;

public class FacebookConnectPopup : WindowController
{
	public static string prefabPath = "Prefabs/LobbyView/FacebookConnectPopup";
	
	public RectTransform buttonTransform;

	public void FacebookConnectClicked()
	{
		if (BingoPop.Get().m_networkStatus.IsNetworkAvailable() == false)
		{
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!");
			return;			
		}

		BingoPop.Get().authenticator.ConnectFacebook((bool success) => {

            // The callback's success flag and the authenticator must both agree. Then 20 tokens
            // are granted, the same 20 animate from the button to the wallet, and the popup hides;
            // on failure it stays open.
            if (success && BingoPop.Get().authenticator.IsFacebookConnected())
            {
				BingoPop.Get().Inventory.Transaction("tokens", 20, "facebook_connect", "facebook_connect_popup");

				BingoPop.Get().rewardWalletController.AnimateToRewardWallet("tokens", 20, buttonTransform.position);

				Hide();
            }
		});
	}
}

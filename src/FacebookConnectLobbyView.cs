/*
 * Lobby button for the Facebook connect popup. The object is deactivated when the feature flag is
 * off, and a click opens the popup only if the network is reachable.
 */
using UnityEngine;
using Velrilix.Core;

public class FacebookConnectLobbyView : MonoBehaviour
{
    public GameObject facebookConnectButton;

	public void Start()
	{
		if(!BingoPop.Get().features.GetValue("facebook_connect_popup"))
		{
			gameObject.SetActive(false);
		}
	}
	
	public void OnClick()
	{
		if (BingoPop.Get().m_networkStatus.IsNetworkAvailable() == false)
		{
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!");
			return;
		}

		// Instantiate popup and do initial population;
		FacebookConnectPopup popup = (FacebookConnectPopup)WindowController.InstantiateWindowController(FacebookConnectPopup.prefabPath);
		popup.Setup();
	
		// Show window
		popup.Show();
	}
	

	public void Update()
	{
        // Checked every frame: the button shows only while online and not yet connected to
        // Facebook.
        var connected = BingoPop.Get().m_networkStatus.IsNetworkAvailable() && !BingoPop.Get().authenticator.IsFacebookConnected();

        facebookConnectButton.SetActive(connected);
	}
}

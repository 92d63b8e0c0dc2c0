/*
 * Connects Facebook from the options window. Without a valid online connection it shows the
 * internet-required message and stops. If the user is not already Facebook-authenticated, it
 * starts the connect flow and hides the options window when the flow reports back, whether it
 * succeeded or not.
 */
using Bingo.ReferenceData;
using UnityEngine;

public class FacebookOptionsPanel : MonoBehaviour
{
    public OptionsWindowView optionsWindow;

    public void OnConnectClicked()
    {
        if (!BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid())
        {
            OfflineWarningHelper.ShowInternetRequiredMessage(
                "BP#You need an internet connection\nto access this feature!");
            return;
        }

        if (BingoPop.Get().authenticator.authenticationStatus !=
            Authenticator.AuthenticationStatus.FacebookAuthenticated)
        {
            BingoPop.Get().authenticator.ConnectFacebook((bool success) =>
            {
                optionsWindow.Hide();
            });
        }
    }
}

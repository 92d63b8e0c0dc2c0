/*
 * A login button that ignores repeat clicks within half a second and requires a network
 * connection. It then initializes the Facebook SDK and connects, connects directly if the player
 * is not yet authenticated, or passes the click on to the splash screen delegate once
 * authenticated.
 */
using UnityEngine;

public class BDFacebookConnect : ButtonDelegate
{
    public BDSplashScreen splashScreenButtonDelegate;
    private float lastClickedTime;

    public override void OnClick()
    {
        //this is a hack to fix the double call of the callback... somehow.

        if (this.lastClickedTime > (Time.time - .5f))
        {
            return;
        }

        this.lastClickedTime = Time.time;

        BingoPop gameManager = BingoPop.Get();

        if (!gameManager.m_networkStatus.IsNetworkAvailable())
        {
            OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!");
            return;
        }

        if (!Facebook.Unity.FB.IsInitialized)
        {
            gameManager.authenticator.InitializeFacebook(this.onInitComplete);
        }
        else if (gameManager.authenticator.authenticationStatus != Authenticator.AuthenticationStatus.FacebookAuthenticated)
        {
            this.onInitComplete(true);
        }
        else if (BingoPop.Get().authenticator.authenticationStatus == Authenticator.AuthenticationStatus.FacebookAuthenticated &&
                this.splashScreenButtonDelegate != null)
        {
            this.splashScreenButtonDelegate.OnClick();
        }
    }

    /// <summary>
    /// Serves both as the SDK init callback and as a direct call when the SDK is already
    /// initialized; it connects only on success.
    /// </summary>
    private void onInitComplete(bool bSuccess)
    {
        if (bSuccess)
        {
            Debug.Log("Connecting to facebook");
            BingoPop.Get().authenticator.ConnectFacebook(null);
        }
        else
        {
            Debug.LogError("Cannot connect to facebook because facebook init failed");
        }
    }
}

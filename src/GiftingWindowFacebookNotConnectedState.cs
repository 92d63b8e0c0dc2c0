/*
 * Handles the gifting window state shown while Facebook is not connected. Update polls the
 * connection every two seconds and, once it is connected, asks the controller to pick its state
 * again. The connect button is debounced and checks the network first. It then initializes the
 * Facebook SDK if needed before connecting. Each failure along the way shows the internet-required
 * message.
 */
using UnityEngine;

public class GiftingWindowFacebookNotConnectedState : GiftingWindowState {

    private float currentRefreshInterval;
    private const float refreshInterval = 2.0f;

    private float lastClickedTime;

    /* VIEW HIERARCHY MAINTENANCE */
    public GiftingWindowFacebookNotConnectedState() {
        this.stateType = GiftingWindowStateType.FacebookNotConnected;
    }

    /* START/END METHODS */
    public override void Initialize(GiftingWindowController parentController) {
        this.controller = parentController;
    }

    /* INSTANCE METHODS */
    public void Update() {
        this.currentRefreshInterval -= Time.deltaTime;
        // The interval starts at zero, so the first check happens on the first frame.
        if (this.currentRefreshInterval <= 0f) {
            this.currentRefreshInterval = refreshInterval;
            if (BingoPop.Get().authenticator.IsFacebookConnected()) {
                this.controller.UpdateGiftingWindowState();
            }
        }
    }

    public void OnClickFacebookConnect() {

        // debounce
        if (this.lastClickedTime > Time.time - 0.5f) {
            return;
        }
        this.lastClickedTime = Time.time;

        var instance = BingoPop.Get();
        if (!instance.m_networkStatus.IsNetworkAvailable()) {
            OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!", true);
            return;
        }

        // An uninitialized SDK is initialized first and connects from its callback. An initialized
        // SDK that is not yet authenticated goes straight to the same connect path. An already
        // authenticated session does nothing.
        if (!Facebook.Unity.FB.IsInitialized) {
            instance.authenticator.InitializeFacebook(this.onFBInitComplete);
        }
        else if (instance.authenticator.authenticationStatus != Authenticator.AuthenticationStatus.FacebookAuthenticated) {
            this.onFBInitComplete(true);
        }
        else if (BingoPop.Get().authenticator.authenticationStatus ==
            Authenticator.AuthenticationStatus.FacebookAuthenticated) {
            return;
        }
    }

    /// <summary>
    /// Only failures are handled here; a successful connection is picked up by the polling in
    /// Update, which then switches the window's state.
    /// </summary>
    private void onFBInitComplete(bool bSuccess) {
        if (bSuccess) {
            Debug.Log("Connecting to facebook");
            BingoPop.Get().authenticator.ConnectFacebook(delegate (bool success) {
                if (!success) {
                    OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!", true);
                }
            });
        }
        else {
            BPLog.LogError("Cannot connect to facebook because facebook init failed");
            OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!", true);
        }
    }
}

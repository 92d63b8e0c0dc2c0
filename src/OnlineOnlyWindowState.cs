/*
 * Window state that will not stay visible without connectivity. It refuses to transition in when
 * the network is unavailable, and it polls online status every half second, aborting when the
 * status turns false. Aborting hides the window or switches to abortToState, and can also show the
 * offline warning.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OnlineOnlyWindowState : WindowState {
	public string abortToState;
	public bool closeWindow;
	public WindowController windowController;
	public bool showOfflineWarning = false;
	/// <summary>
	/// Starts false, so a first check that finds the device online only records true, and an
	/// offline first check sees no change and does not abort.
	/// </summary>
	private bool lastOnlineStatus;
	private float timeSinceLastCheck;
	
	protected override void Start() {
		base.Start();
		RefreshOnlineStatus();
	}

	public override void TransitionViewsIn(bool animated = true, Action<WindowState> configureWindowStateBlock = null) {
		if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable()) {
			// Don't show states if we obviously can't reach server
			AbortState();
		} else {
			base.TransitionViewsIn(animated, configureWindowStateBlock);
		}
	}
	
	private void AbortState() {
		// Only the current state aborts, so a state that is hidden or has been replaced does
		// nothing here.
		if (windowStateController != null && windowStateController.currentState == this) {
			if (closeWindow && windowController != null) {
				// closeWindow takes priority; abortToState is used only when the window is not
				// closed.
				windowController.Hide(0);
			} else if (!string.IsNullOrEmpty(abortToState)) {
				windowStateController.GoToState(abortToState);
			}
			if (showOfflineWarning) {
				OfflineWarningHelper.ShowInternetRequiredMessage();
			}
		}
	}
	
	
	protected override void Update() {
		timeSinceLastCheck += Time.deltaTime;
		// Checks about every 0.5 seconds of accumulated frame time; the counter resets after each
		// check.
		if (timeSinceLastCheck > 0.5f) {
			RefreshOnlineStatus();
			timeSinceLastCheck = 0;
		}
		base.Update();
	}

	private void RefreshOnlineStatus() {
		bool status = BingoPop.Get() != null && BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid();
		if(status != lastOnlineStatus) {
			lastOnlineStatus = status;
			NetworkStatusChanged(status);
		}
	}

	public void NetworkStatusChanged(bool status) {
		if (!status) {
			AbortState();
		}
	}
}

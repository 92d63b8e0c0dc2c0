/*
 * Transition view that fades its image component and deactivates its own object once a transition
 * out completes.
 */
using UnityEngine;

public class PreventSendGiftsOverlay : TransitionView {

	public PreventSendGiftsOverlay() {
		fadeImageComponent = true;
	}

	private void OnAuthenticationStatusChange(object sender, object key, Authenticator.AuthenticationStatus value, Authenticator.AuthenticationStatus oldValue) {
		if (value == Authenticator.AuthenticationStatus.FacebookAuthenticated) {
			if (!isInOutPosition) {
				TransitionOut(null);
			}
		} else {
			TransitionIn(false, null);
		}
	}

	public override void TransitionOutComplete() {
		// The object stays inactive until something reactivates it.
		gameObject.SetActive(false);
	}
}

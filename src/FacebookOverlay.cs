/*
 * A coroutine waits half a second and, if the authenticator is still showing the Facebook login,
 * sends the player to the logout screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

public class FacebookOverlay : MonoBehaviour {

	public FacebookOverlay() {
	}

	void OnApplicationFocus(bool hasFocus) {
		if (hasFocus) {
		}
	}

	IEnumerator CheckForSoftLock() {
		yield return new WaitForSeconds (0.5f);
		if (BingoPop.Get ().authenticator.showingFBLogin) 
		{
			BingoPop.Get().GoToLogoutScreen();
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Splash scene controller: reports a crash left from the last session, then moves the player into
/// the lobby through Facebook auto-login, manual Facebook connect or the standard login.
/// </summary>
public class SplashSceneController : GenericSceneController
{
	public static string sceneName = "SplashScreenView";

	public float AutoLoginTime = 0.5f;
	/// <summary>
	/// Set once entry into the game has begun so repeated login callbacks do not start a second
	/// transition.
	/// </summary>
	private bool bEnteringGame = false;
	/// <summary>
	/// Guards ConnectToFacebook against re-entry while an init or connect is still pending; cleared
	/// on every completion path.
	/// </summary>
	private bool connectingToFacebook = false;
	/// <summary>
	/// Captured in Initialize so TryFBAutoLogin can tell whether a Facebook login switched the
	/// account during this scene.
	/// </summary>
	private string initialUserID = string.Empty;

	public Animator splashSignAnimator;

	public override void Initialize()
	{
		base.Initialize();
		gameSceneID = UserController.GameSceneState.SplashScreen;

		showSuggestedUpdatePopupOnLoad = true;

		bEnteringGame = false;

		const float dpiMin = 150f;
		const float dpiMax = 600f;

		const float dragThresholdMin = 5f;
		const float dragThresholdMax = 30f;
		GameObject EventSystem = GameObject.Find("EventSystem");
		// A dpi of 0 means the platform cannot report it, so the default threshold is kept.
		if (Screen.dpi > 0 && EventSystem != null)
		{
			UnityEngine.EventSystems.EventSystem inputModule = EventSystem.GetComponent<UnityEngine.EventSystems.EventSystem>();
			if (inputModule != null)
			{
				// Maps dpi linearly onto 5-30 px, clamped at both ends; e.g. 375 dpi gives lerp
				// 0.5 and a threshold of 17 (17.5 truncated).
				var dragThresholdLerp = Mathf.InverseLerp(dpiMin, dpiMax, Screen.dpi);
				float dragThreshold = dragThresholdMin + ((dragThresholdMax - dragThresholdMin) * dragThresholdLerp);
				inputModule.pixelDragThreshold = (int)dragThreshold;
			}
		}

		initialUserID = BingoPop.Get().userController.UserID;
	}

	public override void OnSceneLoaded()
	{
		base.OnSceneLoaded();

		splashSignAnimator.speed = 1.0f;

		// GracefulQuit is 0 while running and set to 1 on a normal background, so a stored 0 means
		// the last session ended without that.
		if (PlayerPrefs.HasKey("GracefulQuit"))
		{
			int gracefulQuit = PlayerPrefs.GetInt("GracefulQuit");
			if (gracefulQuit == 0)
			{
				// Crash has occurred since we must always set GracefulQuit to 1 before backgrounding, if app is force quit or crashes

				// duplicated from BingoPop.Update (where the droplets are sent) BECAUSE
				// BingoPop.Update isn't guaranteed to have been called before we crash, due to script execution order
				string stacktrace = "CrashRecovery Logged";
				Dictionary<string, object> bag = new Dictionary<string, object>();
				bag.Add("BuildVersion", VelrilixSettings.BuildVersion);
				if (PlayerPrefs.HasKey("CurrentScene"))
				{
					bag.Add("LastSceneViewed", PlayerPrefs.GetString("CurrentScene"));
				}

				foreach (string varname in bag.Keys)
				{
					stacktrace += " [" + varname + ":" + bag[varname].ToString() + "]";
				}

				try
				{
					// The user agent is optional extra detail; any failure reading it is ignored
					// so the crash report is still sent.
					stacktrace += " { " + Velrilix.Legacy.VelrilixDevice.UserAgentString + " }";
				}
				catch
				{ }

				// use a regular debug.log instead of a BPLog to avoid recursion problems
				Debug.Log(stacktrace);
				Dictionary<string, object> crashData = new Dictionary<string, object>();
				crashData.Add("stacktrace", stacktrace);
				BingoPop.Get().analytics.SendLegacyLog("crash", "signal_crash", crashData);
			}
		}

		// go back to set gracefulquit after checking it, in case game crashes before the player ever comes back
		PlayerPrefs.SetInt("GracefulQuit", 0);

		TryFBAutoLogin();
	}

	/// <summary>
	/// Called from the FLogin button (or other button) to manual login
	/// </summary>
	public void ConnectToFacebook()
	{
		if (connectingToFacebook)
		{
			return;
		}

		connectingToFacebook = true;
		if (!FB.IsInitialized)
		{
			// Facebook init is asynchronous; onFBInitComplete continues the connect once it
			// finishes.
			BingoPop.Get().authenticator.InitializeFacebook(onFBInitComplete);
		}
		// Init is already complete but we are not yet facebook authenticated?
		else if (BingoPop.Get().authenticator.authenticationStatus != Authenticator.AuthenticationStatus.FacebookAuthenticated)
		{
			// Init already done, so the connect step runs directly without a second init.
			onFBInitComplete(true);
		}
		else
		{
			TryFBAutoLogin();
		}
	}

	private void onFBInitComplete(bool bSuccess)
	{
		if (bSuccess)
		{
			Debug.Log("Connecting to facebook");
			BingoPop.Get().authenticator.ConnectFacebook(
				(bool success) =>
				{
					// The flag is cleared after TryFBAutoLogin so a tap during the login attempt
					// is still ignored.
					TryFBAutoLogin();
					connectingToFacebook = false;
				}
			);
		}
		else
		{
			BPLog.LogError("Cannot connect to facebook because facebook init failed");
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!", true);
			connectingToFacebook = false;
		}
	}

	public void TryFBAutoLogin()
	{
		// Login immediately if we're already FB authenticated
		if (!bEnteringGame && BingoPop.Get().authenticator.IsFacebookConnected())
		{
			if(BingoPop.Get().userController.facebookUserData.id == null)
			{
				BingoPop.Get().facebookGraph.DownloadFacebookData();
			}

			// Set this as true even if user's data is still downloading, to prevent player from waiting on the login button again
			bEnteringGame = true;

			// A different user ID after Facebook login means the account changed; a forced logout
			// is shown instead of entering the lobby with stale state.
			if (initialUserID != BingoPop.Get().userController.UserID)
			{
				BingoPop.Get().updatesController.ShowForcedLogout("SplashScreen", UpdatesController.userIdChangedMessage);
				connectingToFacebook = false;
			}
			else
			{
				OnLoginVerified();
				connectingToFacebook = false;
			}
		}
	}

	public void StandardLogin()
	{
		// No stored user ID, or a not or failed authenticated status, needs a fresh login; offline
		// or with invalid time the player still goes to the lobby.
		bool bRequiredLogin = string.IsNullOrEmpty(BingoPop.Get().userController.UserID);
		if (BingoPop.Get().authenticator.authenticationStatus == Authenticator.AuthenticationStatus.NotAuthenticated
			|| BingoPop.Get().authenticator.authenticationStatus == Authenticator.AuthenticationStatus.FailedAuthentication)
		{
			bRequiredLogin = true;
		}
		if (bRequiredLogin && BingoPop.Get().IsOnlineAndTimeValid())
		{
			BingoPop.Get().GoToLogoutScreen();
		}
		else
		{
			OnLoginVerified();
		}
	}

	void OnLoginVerified()
	{
		// The leave animation plays only on the first entry; TryFBAutoLogin sets bEnteringGame
		// before calling here, so that path skips it.
		if(!bEnteringGame)
		{
			splashSignAnimator.SetBool("Leave", true);
			bEnteringGame = true;
		}

		BingoPop.Get().splashScreenController.GoToLobby(true);
	}

	protected override void TransitionOutComplete(System.Action completion)
	{
		base.TransitionOutComplete(completion);
	}
}

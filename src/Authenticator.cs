using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using Velrilix.Library.Web;
using Velrilix.Legacy;
using Velrilix.Core;
using Velrilix.Framework;
using Velrilix.Framework.Casual;

/// <summary>
/// Holds the caller's callback until either the Facebook init callback or the timeout runs it.
/// </summary>
public class FacebookInitCallbackData
{
	public System.Action<bool> onCompleteCaller;
	public System.Action<System.Action<bool>> onFacebookInitComplete;
}

/// Authenticator
///
/// This is the main Authenticator

public class Authenticator : VelrilixController {
	/// Enum for easy access of KeyValue properties
	public enum KV
	{
		authenticationStatus
	};

	public enum AuthenticationStatus
	{
		Initializing,
		NotAuthenticated,
		AttemptingAuthentication,
		FailedAuthentication,
		GuestAuthenticated,
		FacebookAuthenticated
	};
	
	public VelrilixCredential	credential;
	private GameObject		Overlay;

	//authentication
	public AuthenticationStatus authenticationStatus;

	public bool showingFBLogin = false;
	public static string facebookId = null;
	private static string facebookAccessToken;
	private float querySentTime;
	/// <summary>
	/// Counts down from 5 seconds in Update; when it reaches zero before init finishes, login goes
	/// ahead without waiting for Facebook.
	/// </summary>
	private float facebookTimoutHack = 0;
	private FacebookInitCallbackData facebookInitData = null;

	public override void Initialize()
	{
		authenticationStatus = AuthenticationStatus.Initializing;
		base.Initialize();
	}

	public void Login(System.Action<bool> onComplete)
	{
		try {
			LoadCredentials ();

			// A credential with no user id means nothing was saved, which is counted as a fresh
			// install.
			if (string.IsNullOrEmpty (credential.UserId)) {
				BingoPop.Get().m_analogController.LogAppInstall();
			}
			CheckConnection(delegate(bool hasConnection){
				if (hasConnection) {
					InitializeFacebook(onComplete);
				} else {
					// Without a connection, onComplete(false) is still called so the game can go
					// on offline.
					authenticationStatus = AuthenticationStatus.NotAuthenticated;
					// Since we don't have a connection
					// do not show the success callbacks
					// lets user play game regardless
					if(onComplete != null){
						onComplete(false);
					}
				}
			});
		} catch (System.Exception e){
			BPLog.LogError("Authenticator::Login - " + e.ToString());
			authenticationStatus = AuthenticationStatus.NotAuthenticated;
			if(onComplete != null){
				onComplete(false);
			}
		}
	}
	
	public void CheckConnection(System.Action<bool> onComplete)
	{
		bool isReachable = BingoPop.Get().m_networkStatus.GetNetworkReachability ();
		
		if (!isReachable) {
			if (onComplete != null)
				onComplete(false);
		} else {
			BingoPop.Get().m_networkStatus.VerifyConnectionWithStatusPing(onComplete);
		}
		
	}

	public void LoadCredentials()
	{
		credential = VelrilixCredential.Load ();
		if (credential.UserId == null) {
			BingoPop.Get().isNewUser = true;
		}
		BingoPop.Get().userController.RefreshUserID ();
	}

	public override void Update(float deltaTime) {
		base.Update(deltaTime);

		// Update ticks with Time.deltaTime, not the passed deltaTime.
		if(facebookTimoutHack > 0){
			facebookTimoutHack -= Time.deltaTime;

			if(facebookTimoutHack <= 0 && facebookInitData != null){
				// The init callback and the timeout can both fire; clearing facebookInitData and
				// setting the timer to -1 in OnFacebookInitComplete lets login go ahead only once.
				facebookInitData.onFacebookInitComplete(facebookInitData.onCompleteCaller);
			}
		}
	}

	public void InitializeFacebook(System.Action<bool> onComplete = null)
	{
		Debug.Log ("Authenticatior::InitializeFacebook");
		facebookInitData = new FacebookInitCallbackData();
		facebookInitData.onCompleteCaller = onComplete;
		facebookInitData.onFacebookInitComplete = OnFacebookInitComplete;
		// The timeout is armed before FB.Init is called, so a hung init still reaches login.
		facebookTimoutHack = 5.0f;
		
		if (!FB.IsInitialized) {
			FB.Init (delegate() {facebookInitData.onFacebookInitComplete (facebookInitData.onCompleteCaller);});
		} else {
			facebookInitData.onFacebookInitComplete (facebookInitData.onCompleteCaller);
		}
	}
	
	/// OnFacebookInitComplete
	/// Called when Facebook initializes
	/// - onComplete: system action called when the facebook sdk is finished initializing.
	/// ---
	/// Authenticator.OnFacebookInitComplete()
	public void OnFacebookInitComplete(System.Action<bool> onComplete)
	{
		facebookInitData = null;
		facebookTimoutHack = -1;

		bool isFacebookConnected = IsFacebookConnected();
		if (isFacebookConnected) {
			facebookId = AccessToken.CurrentAccessToken.UserId;
			facebookAccessToken = AccessToken.CurrentAccessToken.TokenString;
		} else if (FB.IsLoggedIn) {
			// A Facebook session that belongs to another account is logged out so its id is not
			// sent with this credential.
			FB.LogOut();
		}
		
		LoginWithCredential(onComplete);
	}
	
	/// IsFacebookConnected
	public bool IsFacebookConnected()
	{
		// Facebook counts as connected only when the logged-in account matches the saved
		// credential's Identifier.
		return (credential != null && FB.IsLoggedIn && AccessToken.CurrentAccessToken.UserId == credential.Identifier);
	}
	
	/// ConnectFacebook
	/// Get data from facebook
	public void ConnectFacebook(System.Action<bool> completion)
	{
		System.Action<bool> completionCallback = delegate(bool success) {
			completion(success);
			
			if (success && !string.IsNullOrEmpty(facebookId))
			{
				BingoPop.Get().facebookGraph.DownloadFacebookData();
			}
		};
		
		Canvas uiCanvas = CasualSceneManager.GetCanvas();
		if (Overlay == null && uiCanvas != null)
		{
			Overlay = new GameObject("_overlay");
			Overlay.AddComponent<FacebookOverlay> ();
			
			var overlayImage = Overlay.AddComponent<UnityEngine.UI.Image> ();
			overlayImage.color = BPColor.GetColorByName(BPColor.BPColors.BlackTranslucent);
			// The size is set on a copy of the rect, so the overlay's RectTransform keeps its
			// default size.
			RectTransform overlayRect = overlayImage.GetRectTransform ();
			Rect originalRect = overlayRect.rect;
			originalRect.width = Screen.width * 1.5f;
			originalRect.height =  Screen.height * 1.5f;
			
			Overlay.transform.SetParent(uiCanvas.transform, true);
			Overlay.transform.SetAsLastSibling();
		}
		
		if (Overlay != null) {
			Overlay.SetActive (true);
		}
		
		
		if (FB.IsLoggedIn) {
			//login complete - just do the login again
			OnFBLoginComplete(true, completionCallback);
		} else {
			showingFBLogin = true;
			//login using facebook
			FB.LogInWithReadPermissions	(	new List<string> () {
				"public_profile",
				"email",
				"user_friends"
			}, result => {
				
				showingFBLogin = false;
				if (!string.IsNullOrEmpty (result.Error))
				{
					BPLog.LogError(result.Error);
				}
				
				// A cancel always fails; otherwise it succeeds if there is a token or no error.
				bool isSuccessful = (!result.Cancelled && (result.AccessToken != null || string.IsNullOrEmpty(result.Error)));
				OnFBLoginComplete (isSuccessful, completionCallback);
				
			});
		}
	}

	/// OnFBLoginComplete
	/// Called when the process of logging into facebook is complete...
	/// - success: if the operation was successful.
	/// ---
	/// Authenticator.OnFBLoginComplete(true)
	void OnFBLoginComplete(bool success, System.Action<bool> completion)
	{
		if (Overlay != null) {
			Overlay.SetActive (false);
		}
		
		// On failure the server login still runs with the earlier Facebook id, or as a guest.
		if (success)
		{
			facebookId = AccessToken.CurrentAccessToken.UserId;
			credential.Identifier = facebookId;
			facebookAccessToken = AccessToken.CurrentAccessToken.TokenString;
		}
		//continue with server login
		LoginWithCredential(completion);
	}
	
	/// LoginWithCredential
	/// Logs into the server with the credentials.
	/// - onComplete: callback with success of the operation.
	/// ---
	/// Authenticator.LoginWithCredential(x){...}
	void LoginWithCredential(System.Action<bool> completion = null)
	{
		System.Action<bool> completionTemp = completion;
		
		//need to delay this to combat a bug in the ios login backend
		BPTimerController.ScheduleTimer(0.01f, delegate(){
			DoLoginWithCredential(completionTemp);
		}, 0f, "_timer");
	}
	
	void DoLoginWithCredential(System.Action<bool> completion = null)
	{
		authenticationStatus = AuthenticationStatus.AttemptingAuthentication;
		
		// Setup our query
		Dictionary<string, object> authenticationQuery = new Dictionary<string, object>();
		authenticationQuery ["user_id"] = credential.UserId;
		authenticationQuery ["credential_token"] = credential.Token;
		authenticationQuery ["usys_device_info"] = new VelrilixDevice ().UsysDeviceInfoParam ();
		
		// If our facebook id is not empty it means we are connecting to facebook
		if (!string.IsNullOrEmpty(facebookId)) {
			authenticationQuery ["facebook_id"] = facebookId;
		}

		if (!string.IsNullOrEmpty(facebookAccessToken)) {
			authenticationQuery["facebook_access_token"] = facebookAccessToken;
		}
		
		// The send time is kept so server time can be adjusted for the round trip.
		querySentTime = Time.realtimeSinceStartup;
		VelrilixWebController.Get().Send("users/login_with_credential", VelrilixRequestType.POST, authenticationQuery, delegate(bool success, VelrilixRequest request) {
			if (!success || request.HasError() || request.json == null) {
				OnError(request);
				if(completion != null){
					completion(false);
				}
			} else {
				OnComplete(request);
				if(completion != null){
					completion(true);
				}
			}
		}, null, true);
	}
	
	/// OnComplete
	/// Called when the credentials login request is successful.
	/// - request: the VelrilixRequest object.
	void OnComplete(VelrilixRequest request)
	{
		if(!string.IsNullOrEmpty(facebookId))
		{
			credential.Identifier = facebookId;
			authenticationStatus = AuthenticationStatus.FacebookAuthenticated;
			BingoPop.LogFBEvent("fb_mobile_complete_registration");
		}
		else{
			authenticationStatus = AuthenticationStatus.GuestAuthenticated;
		}

		Debug.Log ("Credential ID: " + credential.Identifier);
		Debug.Log ("Credential UserID: " + credential.UserId);
		
		
		var json = (Dictionary<string, object>)request.json;
		string user_id = System.Convert.ToString(json["id"]);
		
		// Missing "id", "credential_token" or "time" keys in the response throw here.
		credential.Token = json["credential_token"].ToString();
		credential.UserId = user_id;
		
		// The credential is stored both ways before the user id is refreshed, which reads it.
		credential.Save();
		credential.SaveToPlayerPrefs ();
		
		BingoPop.Get().userController.RefreshUserID ();
		BingoPop.Get().userController.ParseUserJSON (json);
		
		string registerNotificationMethod = BingoPop.Get().gameSettings.GetString("RegisterNotificationMethod");
		// A missing setting counts as "always"; "new_user" registers only when the user id
		// changes.
		if(registerNotificationMethod == null || registerNotificationMethod == "always"){
			BPPushNotifications.Register();
		}else if (registerNotificationMethod == "new_user"){
			string last_user_id = PlayerPrefs.GetString("last_user_id");
			if (last_user_id != user_id){
				BPPushNotifications.Register();
				PlayerPrefs.SetString("last_user_id", user_id);
			}
		}

		BingoPop.Get().adController.InitializeWithUser(user_id);
		BingoPop.Get().m_time.Configure(querySentTime, Time.realtimeSinceStartup, int.Parse(json["time"].ToString()));
	}
	
	/// OnError
	/// Called if the request to fetch the credentials failed.
	/// - request: the VelrilixRequest.
	/// ---
	/// Authenticator.OnError(request);
	void OnError(VelrilixRequest request)
	{
		Debug.Log("Authenticator:OnError - " + request.Error);
		authenticationStatus = AuthenticationStatus.FailedAuthentication;
	}

	/// NetworkStatusChanged
	/// This callback gets called whenever the network changes.
	/// - status: the new network status value.
	/// ---
	/// Authenticator.NetworkStatusChanged(true);
	public void NetworkStatusChanged(bool status)
	{
		// Connection was restored
		if(status){
			// The authentications status is NotAuthenticated or Failed
			// This means we should retry our authentication in case
			// we haven't been able to authenticate before 
			if (authenticationStatus == AuthenticationStatus.NotAuthenticated ||
			    authenticationStatus == AuthenticationStatus.FailedAuthentication) 
			{
				// Retrying starts at Facebook init, which then goes on to the server login.
				InitializeFacebook();
			}
		}
	}
}

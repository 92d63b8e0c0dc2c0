/*
 * Tracks the splash screen through Loading, FinishedLoading and EnteringGame, and starts the menu
 * music once the app reports it is initialised. GoToLobby refuses to continue without a user ID,
 * showing a dialog whose dismissal leads to the logout screen; otherwise it requests remote data
 * and transitions to the loading view. Authentication changes are logged as two analytics events
 * each.
 */
using Velrilix.Core;

public class SplashScreenController : VelrilixController
{
	public enum KV
	{
		State
	}

	public enum State
	{
		Loading,
		FinishedLoading,
		EnteringGame
	}

	public const string menuMusic = "Audio/Music/MenuMusic";
	public State state;
	bool musicStarted;

	public override
	void Initialize()
	{
		base.Initialize();

		state = State.Loading;
	}
	public override void Update(float deltaTime)
	{
		// musicStarted makes sure the music is set only once, while the check repeats every frame
		// until initialisation.
		if(!musicStarted && BingoPop.Get().IsInitialized())
		{
			musicStarted = true;
			BingoPop.Get().audioManager.SetBackgroundMusic(menuMusic, true, 2f);
		}
		base.Update(deltaTime);
	}
	public override	bool LoadContent()
	{
		if(!base.LoadContent())
		{
			return	false;
		}

		// The state only becomes FinishedLoading when the base load succeeded.
		state = State.FinishedLoading;

		return	true;
	}

    public void GoToLobby(bool animated)
	{
        // Once the transition has begun, further calls such as a repeated tap do nothing.
        if(state == State.EnteringGame)
            return;

		if(string.IsNullOrEmpty(BingoPop.Get().GetUserID()))
		{
			GenericWindowView controller = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab);
			controller.Setup("Welcome to Bingo Pop! You need to be connected to the internet the first time you launch - please try again.", "Sprites/Dialogs/Modals/maintenanceIcon", false, "BP#Ok", null, null);
			controller.SetAutoCloseOnConfirm(true);
			controller.Show();
            // The state is left unchanged here, so GoToLobby can run again later.
            controller.onDialogHidden = BingoPop.Get().GoToLogoutScreen;
			return;
		}

        BingoPop.Get().UpdateRemoteData();

        state = State.EnteringGame;
		BingoPop.Get().viewStackController.TransitionTo("LoadingView", animated);
    }

    private void OnAuthChange(object sender, object key, Authenticator.AuthenticationStatus value, Authenticator.AuthenticationStatus oldValue)
    {
		LogLogin(value);
        UnityEngine.Debug.Log("SplashScreenController::OnAuthChange: authentication changed " + value);
    }

	private void LogLogin(Authenticator.AuthenticationStatus value)
    {
		// These defaults cover any status not listed below.
		string method = "user_login_success"; 
		string detail = "login_login_success";
		switch(value)
        {
            case Authenticator.AuthenticationStatus.FacebookAuthenticated:
				method = "user_login_success"; 
				detail = "login_login_success";
                break;
            case Authenticator.AuthenticationStatus.FailedAuthentication:
				method = "user_login_failure"; 
				detail = "login_facebook_failure";
                break;
            case Authenticator.AuthenticationStatus.GuestAuthenticated:
				method = "user_login_success"; 
				detail = "login_guest_success";
                break;
        }

        // Each call sends two "login" logs tagged "from" "splash", e.g. a guest login sends
        // "user_login_success" and then "login_guest_success".
        var extraParams = new System.Collections.Generic.Dictionary<string, object>();
		extraParams.Add("from", "splash");
		BingoPop.Get().analytics.SendLegacyLog("login", method, extraParams);	
		BingoPop.Get().analytics.SendLegacyLog("login", detail, extraParams);	
    }
}

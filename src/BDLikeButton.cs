/*
 * Facebook "Like" prompt. The button hides itself on Awake for users already authenticated through
 * Facebook. A click checks the network and the tutorial lock, then opens a share dialog;
 * ShowFacebookLike can also be called on its own and returns that dialog. The dialog's confirm
 * button either runs a Facebook login or just closes the dialog, and both paths then try to open
 * the page.
 */
using UnityEngine;
using Velrilix.Library.Analytics;

public class BDLikeButton : ButtonDelegate
{
	/// <summary>
	/// The check runs only once, when the object wakes.
	/// </summary>
	protected override void Awake()
	{
		if (BingoPop.Get().authenticator.authenticationStatus == Authenticator.AuthenticationStatus.FacebookAuthenticated)
		{
			gameObject.SetActive(false);
		}
	}

	public override void OnClick()
	{
		if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
		{
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!");
			return;
		}

		if (BingoPop.Get().tutorialController.ShouldLockActionsOnLobbyScreen())
		{
			BingoPop.Get().tutorialController.ShowFinishTutorialPopup();
			return;
		}

		ShowFacebookLike();
	}

	public static GenericWindowView ShowFacebookLike()
	{
		string facebookMessage = LM.Text("BP#Be first to hear about FREE CHERRY giveaways, exclusive promo codes, and more! Just \"Like\" the Bingo Pop page on Facebook to get updates.");
		var dialogController = (ShareWindowView)WindowController.InstantiateWindowController(ShareWindowView.windowPrefab, -1);
		dialogController.Setup(facebookMessage, "Sprites/Dialogs/Modals/facebookLike", true, "BP#Like us on Facebook", null, "BP#Later", null, true, 0.5f);
		// Registers the dialog with the offline warning helper as a window that needs a
		// connection.
		OfflineWarningHelper.RegisterOnlineOnlyWindow(dialogController);

		dialogController.confirmButton.SetBackgroundColor(BPButtonColor.BPButtonColors.Blue);
		dialogController.confirmButton.text.GetTextComponent().fontSize = 32;
		dialogController.messageLabel.GetTextComponent().fontSize = 32;
		dialogController.messageLabel.SetAlignment(TextAnchor.UpperCenter);
		dialogController.SetAutoCloseOnReject(true);

		// When Facebook is not connected, the confirm button pulses and logs in first; when it is
		// connected, a close behaviour simply hides the dialog. Either completion calls
		// doFacebookLike.
		if (!BingoPop.Get().authenticator.IsFacebookConnected())
		{
			var fbLogin = dialogController.confirmButton.gameObject.AddComponent<FacebookLogin>();
			fbLogin.dialogController = dialogController;
			fbLogin.content = dialogController.transform.parent.gameObject;
			dialogController.pulseConfirmButton();
			fbLogin.completion = () =>
			{
				dialogController.Hide();
				doFacebookLike();
			};
		}
		else
		{
			var closeBehavior = dialogController.confirmButton.gameObject.AddComponent<BDCloseButton>();
			closeBehavior.dialogController = dialogController;
			closeBehavior.completion = () =>
			{
				dialogController.Hide();
				doFacebookLike();
			};
		}
		dialogController.Show();

		return dialogController;
	}

	/// <summary>
	/// Does nothing unless a Facebook id is known. It opens the Facebook app's URL scheme when the
	/// Android app package is installed, and the web page otherwise.
	/// </summary>
	static void doFacebookLike()
	{
		if (Authenticator.facebookId != null && Authenticator.facebookId.Length > 0)
		{
			if (Velrilix.Platform.Android.isAppPackageInstalled("com.facebook.katana"))
			{
				Application.OpenURL("fb://page/000000000000000");
			}
			else
			{
				Application.OpenURL("https://www.facebook.com/examplegamepage");
			}
		}
	}
}

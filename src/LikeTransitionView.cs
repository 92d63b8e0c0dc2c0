/*
 * A transition panel that invites the player to like the game's Facebook page. After it
 * transitions in, a timer plays a wiggle animation while the network is available. Clicking the
 * like button opens a share dialog; its confirm button either runs Facebook login and then opens
 * the page, or opens the page directly when already connected. TransitionIn returns at once when
 * latestAuthStatus, updated by OnAuthStatusChange, is Facebook-authenticated. The wiggle timer is
 * cancelled on transition out and on destroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LikeTransitionView : TransitionView
{
	public Animation anim;

	private BPTimer wiggleTimer;

	private BPButton likeButton;

	private GenericWindowView m_likeWindowView;

	/// <summary>
	/// Starts as NotAuthenticated, so TransitionIn animates normally until OnAuthStatusChange
	/// reports another status.
	/// </summary>
	private Authenticator.AuthenticationStatus latestAuthStatus = Authenticator.AuthenticationStatus.NotAuthenticated;

	protected override void OnDestroy()
	{
		this.CancelWiggleTimer();
		base.OnDestroy();
	}

	/// <summary>
	/// When the new status becomes Facebook-authenticated, the panel transitions out before the
	/// status is recorded.
	/// </summary>
	private void OnAuthStatusChange(object sender, object key, Authenticator.AuthenticationStatus value, Authenticator.AuthenticationStatus oldValue)
	{
		if (value == Authenticator.AuthenticationStatus.FacebookAuthenticated)
		{
			this.TransitionOut(null);
		}
		this.latestAuthStatus = value;
	}

	public void CancelWiggleTimer()
	{
		if (this.wiggleTimer != null)
		{
			this.wiggleTimer.Cancel();
			this.wiggleTimer = null;
		}
	}

	public override float TransitionOut(Action completion = null)
	{
		this.CancelWiggleTimer();
		return base.TransitionOut(completion);
	}

	public override float TransitionIn(bool animated = true, Action onComplete = null)
	{
		// Hides the object when the authenticator already reports Facebook authentication, but
		// does not return; the check against latestAuthStatus below still decides whether the base
		// transition runs.
		if (BingoPop.Get().authenticator.authenticationStatus == Authenticator.AuthenticationStatus.FacebookAuthenticated)
		{
			base.gameObject.SetActive(false);
		}
		if (this.latestAuthStatus != Authenticator.AuthenticationStatus.FacebookAuthenticated)
		{
			return base.TransitionIn(animated, onComplete);
		}
		// The skipped transition still calls the completion synchronously and reports a duration
		// of 0.
		if (onComplete != null)
		{
			onComplete();
		}
		return 0f;
	}

	public override void TransitionInComplete()
	{
		// Cancelling first keeps repeated calls from stacking several wiggle timers.
		this.CancelWiggleTimer();
		// Both timing arguments are 3 seconds. The `this != null` check uses Unity's equality, so
		// a destroyed view no longer plays the animation.
		this.wiggleTimer = BPTimerController.ScheduleTimer(3f, delegate()
		{
			if (this != null && BingoPop.Get().m_networkStatus.IsNetworkAvailable())
			{
				this.anim.Play();
			}
		}, 3f, "LikeTransitionView Wiggle");
	}

	public void OnClickLikeButton()
	{
		if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
		{
			// Without a network connection the dialog is not opened and an online-required message
			// is shown instead.
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!", true);
		}
		else
		{
            // Keeps the dialog so OnFacebookLoginComplete can hide it afterwards.
            this.m_likeWindowView = this.ShowFacebookLike();
		}
	}

	private GenericWindowView ShowFacebookLike()
	{
		string label = LM.Text("BP#Be first to hear about FREE CHERRY giveaways, exclusive promo codes, and more! Just \"Like\" the Bingo Pop page on Facebook to get updates.");

		ShareWindowView shareWindowView = (ShareWindowView)WindowController.InstantiateWindowController(ShareWindowView.windowPrefab, -1, WindowView.WindowTheme.Unset);
		shareWindowView.Setup(label, "Sprites/Dialogs/Modals/facebookLike", true, "BP#Like us on Facebook", null, "BP#Later", null, true, 0.5f);
        OfflineWarningHelper.RegisterOnlineOnlyWindow(shareWindowView);

		shareWindowView.confirmButton.SetBackgroundColor(BPButtonColor.BPButtonColors.Blue);
		shareWindowView.confirmButton.text.GetTextComponent().fontSize = 32;

		shareWindowView.messageLabel.GetTextComponent().fontSize = 32;
		shareWindowView.messageLabel.SetAlignment(TextAnchor.UpperCenter);
		shareWindowView.SetAutoCloseOnReject(true);
		// When not connected, confirm starts login and the button pulses; when connected, confirm
		// goes straight to hiding the dialog and opening the page.
		if (!BingoPop.Get().authenticator.IsFacebookConnected())
		{
			shareWindowView.SetConfirmButtonCallback(new Action(this.OnClickFacebookLogin));
			shareWindowView.pulseConfirmButton();
		}
		else
		{
			shareWindowView.SetConfirmButtonCallback(new Action(this.OnFacebookLoginComplete));
		}
		shareWindowView.Show();
		return shareWindowView;
	}

	private void doFacebookLike()
	{
		// Opens a page only when a Facebook id is known; otherwise the click ends with the dialog
		// hidden and nothing opened.
		if (Authenticator.facebookId != null && Authenticator.facebookId.Length > 0)
		{
			// When the Facebook app package is installed, an app URL is opened; otherwise the web
			// page.
			if (global::Velrilix.Platform.Android.isAppPackageInstalled("com.facebook.katana"))
			{
				Application.OpenURL("fb://page/FACEBOOK_PAGE_ID");
			}
			else
			{
				Application.OpenURL("https://www.facebook.com/bingopopgame");
			}
		}
	}

	private void OnClickFacebookLogin()
	{
		// Requires both a connection and valid time, which is stricter than the check in
		// OnClickLikeButton.
		if (!BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid())
		{
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\nto access this feature!", true);
		}
		else if (BingoPop.Get().authenticator.authenticationStatus != Authenticator.AuthenticationStatus.FacebookAuthenticated)
		{
			// The completion ignores the success flag, so OnFacebookLoginComplete runs after a
			// failed login too, and doFacebookLike then depends on whether an id exists.
			BingoPop.Get().authenticator.ConnectFacebook(delegate(bool success)
			{
				this.OnFacebookLoginComplete();
			});
		}
	}

	private void OnFacebookLoginComplete()
	{
		if (this.m_likeWindowView != null)
		{
			this.m_likeWindowView.Hide(0f);
		}
		this.doFacebookLike();
	}
}

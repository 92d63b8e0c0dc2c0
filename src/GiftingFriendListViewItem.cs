/*
 * Turns the friend row into a selectable gifting entry whose data is a GiftingFriend. Start, and
 * then a one-second countdown in Update, repaint the row. Selection drives the colours, the
 * picture alpha and whether the corner icon shows. The friend's installed flag picks the corner
 * sprite, and the send state drives the timer text. Update also ends a send once its send-again
 * time has passed. Taps go through ChangeSelectedState, which toggles selection on the model and
 * repaints at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GiftingFriendListViewItem : FriendListViewItem {
	// USER-DEFINED. Optional unless the inspector details otherwise
	// ---START USER INPUT---
	public BPDynamicImage circleBackground;
	public BPDynamicImage cornerIcon;
	public Image textBackground;
	public BPText recentlySentText;

	public Color activeBackground;
	public Color disabledBackground;
	public Color activeText;
	public Color disabledText;

	public Sprite addFriendSprite;
	public string addFriendSpriteName;
	public Sprite checkmarkSprite;
	public string checkmarkSpriteName;

	public float disabledPictureAlpha = 0.4f;

	// ---END USER INPUT---

	//
	// INTERNAL (INLINE DEFINITIONS) (PRIVATE, READONLY)
	//

	private float currentRefreshInterval;
	private const float refreshInterval = 1.0f;

	public GiftingFriend Friend {
		get { return this.data as GiftingFriend; }
	}

	/// <summary>
	/// Overrides the base lookup so the id comes from the GiftingFriend model rather than from a
	/// string in data.
	/// </summary>
	protected override string FacebookId {
		get { return this.Friend.userData.id; }
	}

	// EVENTS
	public override void Start() {
		base.Start();
		this.UpdateVisuals();
	}

	/// <summary>
	/// Uses the user data the model already holds instead of the base class's graph request, so the
	/// title is set without waiting on a callback.
	/// </summary>
	public override void RetrieveFacebookUserData() {
		this.ApplyFacebookUserDataStyle(this.Friend.userData);
		this.picture.SetFacebookId(this.FacebookId, true);
	}
	// UPDATE

	protected override void Update() {
		base.Update();

		if (this.remainingTime != null) {
			TimeSpan timeLeft = (TimeSpan)this.remainingTime;
			// A negative TotalHours means disabledUntilTime is in the past. For example, a
			// deadline 36 seconds ago gives about -0.01 hours and ends the send.
			if (timeLeft.TotalHours < 0) {
				this.Friend.FinishedSendState();
			}
		}

		// The interval field starts at zero, so the first Update repaints at once; after that, the
		// row repaints about once a second.
		this.currentRefreshInterval -= Time.deltaTime;
		if (this.currentRefreshInterval < 0) {
			this.currentRefreshInterval = refreshInterval;
			this.UpdateVisuals();
		}
	}

	// PUBLIC METHODS

	public void ChangeSelectedState() {
		// Asks for false when the friend is currently Selected and true otherwise; TrySetSelected
		// ignores the request while a send is in progress or confirmed.
		this.Friend.TrySetSelected(!(this.Friend.state == GiftingFriend.State.Selected));
		this.UpdateVisuals();
	}

	// PRIVATE METHODS
	private void UpdateVisuals() {
		this.UpdateTimerText();

		if (this.Friend.state == GiftingFriend.State.Selected) {
			this.circleBackground.image.color = activeBackground;
			this.title.GetTextComponent().color = activeText;
			this.picture.profileColor = Color.white;
			this.cornerIcon.gameObject.SetActive(true);
		}
		else {
			this.circleBackground.image.color = disabledBackground;
			this.title.GetTextComponent().color = disabledText;
			this.picture.profileColor = new Color(1, 1, 1, this.disabledPictureAlpha);
			this.cornerIcon.gameObject.SetActive(false);
		}

		// installed is nullable, and null is treated the same as not installed.
		if (this.Friend.userData.installed != null && (bool)this.Friend.userData.installed) {
			this.cornerIcon.SetBaseSprite(this.checkmarkSpriteName);
		}
		else {
			this.cornerIcon.SetBaseSprite(this.addFriendSpriteName);
		}
	}

	private void UpdateTimerText() {
		// Unity equality reports a destroyed component as null, so a row destroyed while still
		// receiving calls skips the update.
		if (this == null) {
			return;
		}

        // send timer
	    if (this.Friend.state == GiftingFriend.State.SendAttempted ||
	        this.Friend.state == GiftingFriend.State.SendConfirmed) {
	        this.recentlySentText.gameObject.SetActive(true);

	    }
	    else {
	        this.recentlySentText.gameObject.SetActive(false);
	        return;
	    }

        // attempting text
	    if (this.Friend.state == GiftingFriend.State.SendAttempted) {
	        this.recentlySentText.SetText(LM.Text("BP#Sending..."), true, false);

        } 
	    else if (this.Friend.state == GiftingFriend.State.SendConfirmed) {
	        // A confirmed send with a deadline shows a live hours:minutes:seconds countdown;
	        // without a deadline, it shows the fixed sent text.
	        if (this.remainingTime != null) {
	            this.recentlySentText.SetText(BingoPop.Get().m_time.TimeSpanToHoursMinutesSecondsString((TimeSpan)this.remainingTime), true, false);
	        }
	        else {
	            this.recentlySentText.SetText(LM.Text("BP#Sent"), true, false);
            }
	    }

    }

	private TimeSpan? remainingTime {
		get {
			if (this.Friend.disabledUntilTime == null) {
				return null;
			}
			// The Unix-seconds deadline minus the current UTC time; this goes negative once the
			// deadline passes, which is what Update tests for.
			TimeSpan remainingTime =
				BingoPop.Get().m_time.UnixSecondsSinceEpochToDateTime(this.Friend.disabledUntilTime.Value) - BingoPop.Get().m_time.UtcNow();
			return remainingTime;
		}
	}
}

/*
 * Tracks one friend's selection and gift-sending state for the gifting list. The constructor reads
 * the shared gifting service to pick the starting state. A recent send gives SendConfirmed plus
 * its send-again time, and a pending send attempt overrides that state with SendAttempted. After
 * that, the list row and the send flow move the friend through selection and send outcomes.
 */
using System;
using UnityEngine;

public class GiftingFriend {
    public FacebookUserData userData;
    public GiftingFriend.State state;
    public float? disabledUntilTime;
    public GiftingFriend(FacebookUserData user) {
        this.userData = user;
        this.state = GiftingFriend.State.NotSelected;
        BPGifting.RecentlySentGiftData sentData = BingoPop.Get().gifting.GetRecentlySentGiftData(userData.id);
        if (sentData != null) {
            this.state = GiftingFriend.State.SendConfirmed;
            this.disabledUntilTime = sentData.sendAgainAt;
        }
        // Checked after the recent-send lookup so an in-flight attempt wins; any disabledUntilTime
        // set just above is kept.
        if (BingoPop.Get().gifting.attemptingToSendToFacebookIDs.Contains(userData.id)) {
            this.state = GiftingFriend.State.SendAttempted;
        }
    }
    public void TrySetSelected(bool selected) {
        // Only friends not in a send state can toggle selection; calls made while SendAttempted or
        // SendConfirmed are ignored.
        if (this.state == GiftingFriend.State.NotSelected || this.state == GiftingFriend.State.Selected) {
            this.state = (selected) ? GiftingFriend.State.Selected : GiftingFriend.State.NotSelected;
        }
    }

    public void AttemptSendState() {
        this.state = GiftingFriend.State.SendAttempted;
    }
    public void ConfirmSendState() {
        this.state = GiftingFriend.State.SendConfirmed;
    }
    public void FailSendState() {
        // A failure only rolls back an attempt; a friend already SendConfirmed keeps that state.
        if (this.state == GiftingFriend.State.SendAttempted) {
            this.state = GiftingFriend.State.NotSelected;
        }
    }
    public void FinishedSendState() {
        // Clearing disabledUntilTime also stops the list row's remainingTime check from calling
        // this again every frame.
        if (this.state == GiftingFriend.State.SendConfirmed || this.state == GiftingFriend.State.SendAttempted) {
            this.state = GiftingFriend.State.NotSelected;
            this.disabledUntilTime = null;
        }
    }

    public enum State {
        NotSelected,
        Selected,
        SendAttempted,
        SendConfirmed
    }
}

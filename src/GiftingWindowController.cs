/*
 * Runs the gifting window as a state machine over child GiftingWindowState components, keyed by
 * their stateType. Awake collects and hides the children, then picks the first state from the
 * received gifts and the Facebook connection. The child states call back here to open gifts, send
 * gifts back and finish their sequences. Each of these paths ends in SetState. isProcessingRequest
 * debounces the open and send-back requests: it is set before a request and cleared through the
 * SetState callback. Static helpers queue generic dialogs for errors and send results.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GiftingWindowController : WindowController {

	/// <summary>
	/// Starts as ShowingAllGifts in Awake, so the first SetState has a registered state to
	/// transition out of.
	/// </summary>
	public GiftingWindowStateType CurrentStateType { get; private set; }

    /* Assets paths */

    public const string FriendIconSent = "Sprites/Dialogs/Modals/sentGift";
    public const string FriendIconUnsent = "Sprites/Dialogs/Modals/uhOh";
    public const string WarningIconName = "Sprites/Dialogs/Modals/somethingWentWrong";

    /* Children */

    public Dictionary<GiftingWindowStateType, GiftingWindowState> ChildStates { get; private set; }

	/* Main implementation */

    public static string GiftingWindowPrefab = "Prefabs/StageSelectView/GiftingWindowView";

    /// <summary>
    /// True from the start of an open or send-back request until its outcome reaches SetState;
    /// while set, repeat clicks return at once.
    /// </summary>
    public bool isProcessingRequest;
	
	public void Setup() {
		base.Setup();
		OfflineWarningHelper.RegisterOnlineOnlyWindow(this);
	}

    public override void Awake()
    {
        base.Awake();

        // This overload finds only components on active objects. Each state found is registered
        // and then deactivated, and a duplicate stateType makes Add throw.
        GiftingWindowState[] children = base.GetComponentsInChildren<GiftingWindowState>();
        this.ChildStates = new Dictionary<GiftingWindowStateType, GiftingWindowState>();
        for (int i = 0; i < children.Length; i++)
        {
            this.ChildStates.Add(children[i].stateType, children[i]);
            children[i].gameObject.SetActive(false);
        }
        // Must be set before UpdateGiftingWindowState, because SetState looks up the current
        // state; a missing ShowingAllGifts child would make that lookup throw.
        CurrentStateType = GiftingWindowStateType.ShowingAllGifts;
        UpdateGiftingWindowState();
    }


    /// <summary>
    /// Priority order: any Velrilix gift, then any received gift, then a Facebook connection, and
    /// otherwise the not-connected state.
    /// </summary>
    public void UpdateGiftingWindowState() {
        bool hasSpecial = false;
        foreach (var aGift in BingoPop.Get().gifting.receivedGifts) {
            if (aGift.IsVelrilixGift) {
                hasSpecial = true;
                break;
            }
        }

        if (hasSpecial) {
            this.SetState(GiftingWindowStateType.OpeningSpecial, null, true);
        } else if (BingoPop.Get().gifting.receivedGifts.Count > 0) {
            this.SetState(GiftingWindowStateType.ShowingAllGifts, null, true);
        } else if (BingoPop.Get().authenticator.IsFacebookConnected()) {
            this.SetState(GiftingWindowStateType.Sending, null, true);
        } else {
            this.SetState(GiftingWindowStateType.FacebookNotConnected, null, true);
        }
    }

    /// <summary>
    /// Looks up both states, runs the callback, moves the old views out, initializes and shows the
    /// new state, and only then records the new type. A type not in ChildStates throws from the
    /// indexer; the null test catches entries whose component compares as null.
    /// </summary>
    private void SetState(GiftingWindowStateType newStateType, Action onTransitionComplete = null, bool skipTransitions = false) {
        GiftingWindowState currentState = this.ChildStates[this.CurrentStateType];
        GiftingWindowState newState = this.ChildStates[newStateType];

        if (currentState == null || newState == null) {
            Debug.Log("Could not find associated gifting state for " + CurrentStateType + " -> " + newStateType);
            return;
        }

        // The callback runs synchronously before any view changes, so isProcessingRequest is
        // already cleared while the new state initializes.
        if (onTransitionComplete != null) {
            onTransitionComplete();
        }

        currentState.TransitionViewsOut();
        newState.Initialize(this);
        newState.TransitionViewsIn();

        this.CurrentStateType = newStateType;
    }

    public void ForceDebugState(GiftingWindowStateType value) {
        this.SetState(value, null, false);
    }

    public GiftingWindowState GetState(GiftingWindowStateType stateValue) {
        return this.ChildStates[stateValue];
    }

    public int GetTotalGifts() {
        return BingoPop.Get().gifting.receivedGifts.Count;
    }

    /// <summary>
    /// Collects the Velrilix gifts from the shared received list. With none, it reports an empty
    /// list at once so the caller can still advance. Otherwise, it opens them and removes the
    /// accepted ones from the shared list only when the request succeeds. onComplete receives
    /// acceptedGifts either way.
    /// </summary>
    public void OpenSpecialGifts(Action<List<ReceivedGiftData>> onComplete) {
        var velrilixGifts = new List<ReceivedGiftData>();
        foreach (var aGift in BingoPop.Get().gifting.receivedGifts) {
            if (aGift.IsVelrilixGift) {
                velrilixGifts.Add(aGift);
            }
        }

        if (velrilixGifts.Count == 0) {
            if (onComplete != null) {
                onComplete(velrilixGifts);
            }
            return;
        }

        BingoPop.Get().gifting.OpenGifts(velrilixGifts, (bool success, List<ReceivedGiftData> acceptedGifts) => {
            if (success) {
                foreach (var aGift in acceptedGifts) {
                    BingoPop.Get().gifting.receivedGifts.Remove(aGift);
                }
            }
            if (onComplete != null) {
                onComplete(acceptedGifts);
            }
        });
    }

    /// <summary>
    /// Called when the special sequence ends: any ordinary gifts left lead to ShowingAllGifts, and
    /// otherwise the window moves to Sending.
    /// </summary>
    public void FinishOpeningSpecialGifts() {
        if (BingoPop.Get().gifting.receivedGifts.Count > 0) {
            this.SetState(GiftingWindowStateType.ShowingAllGifts);
        } else {
            this.SetState(GiftingWindowStateType.Sending);
        }
    }

    public void FinishReceivingAndOpenAllGifts() {
        // debounce
        if (this.isProcessingRequest) { return; }

        // With nothing to open, the window moves straight to Sending without touching the debounce
        // flag.
        if (BingoPop.Get().gifting.receivedGifts.Count == 0) {
            this.SetState(GiftingWindowStateType.Sending);
            return;
        }

        this.isProcessingRequest = true;

        // Copies the list so OpenGifts gets a snapshot, because the callback below removes the
        // accepted gifts from receivedGifts itself.
        var allGifts = new List<ReceivedGiftData>();
        foreach (var aGift in BingoPop.Get().gifting.receivedGifts) {
            allGifts.Add(aGift);
        }

        BingoPop.Get().gifting.OpenGifts(allGifts, (bool success, List<ReceivedGiftData> acceptedGifts) => {
            if (success) {
                foreach (var aGift in acceptedGifts) {
                    BingoPop.Get().gifting.receivedGifts.Remove(aGift);
                }
				
				// Unity reports a destroyed window as null; in that case the accepted gifts are
				// credited straight to the reward wallet, since no opening state will show them.
				if (this == null) {
					// very rare case, this window was destroyed after the request was made.
					foreach (var aGift in acceptedGifts) {
						BingoPop.Get().rewardWalletController.CreditToRewardWallet(aGift.InventoryKey(), aGift.amount, Vector3.zero,
							aGift.GetEventName(), aGift.GetSourceSink());
					}
					return;
				}
				
				
                // AddGiftData must run before SetState, because SetState calls the opening state's
                // Initialize, which schedules the reveal that reads this data.
                var openingState = this.GetState(GiftingWindowStateType.Opening) as GiftingWindowOpeningState;
                openingState.AddGiftData(acceptedGifts);
                this.SetState(GiftingWindowStateType.Opening, () => {
                    this.isProcessingRequest = false;
                });
            } else {
                // On failure no gifts are removed; the error dialog is queued and the window falls
                // back to Sending.
                GiftingWindowController.ShowGiftingError();
                this.SetState(GiftingWindowStateType.Sending, () => { this.isProcessingRequest = false; });
            }

        });
    }

    public static GenericWindowView ShowGiftingError() {
        var windowView = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab);
        windowView.Setup("BP#Sorry! An error occurred while opening\nyour gifts. Please try again later.", WarningIconName);
        windowView.SetAutoCloseOnConfirm(true);
        DialogController.ShowInQueue(windowView, "default");
        return windowView;
    }

    public void FinishOpeningGiftSequence() {}

    /// <summary>
    /// Returns the favour to the senders of receivedGifts. Senders who were recently sent a gift
    /// are skipped: for gifts from A and B where B was gifted recently, needsSend is just [A]. Both
    /// the success and failure callbacks show a result dialog and return to Sending.
    /// </summary>
    public void SendGiftsBack(List<ReceivedGiftData> receivedGifts) {
        // debounce
        if (this.isProcessingRequest) { return; }

        this.isProcessingRequest = true;

        Action<List<string>> success = (List<string> list) => {
            ShowGiftCompletionPrompt(true, list);
            this.SetState(GiftingWindowStateType.Sending, () => { this.isProcessingRequest = false; });
        };

        Action failure = () => {
            ShowGiftCompletionPrompt(false);
            this.SetState(GiftingWindowStateType.Sending, () => { this.isProcessingRequest = false; });
        };

        var needsSend = new List<string>();
        foreach (var aGift in receivedGifts) {
            if (!BingoPop.Get().gifting.RecentlySentGiftTo(aGift.senderFacebookId)) {
                needsSend.Add(aGift.senderFacebookId);
            }
        }

        bool facebookConnected = BingoPop.Get().authenticator.IsFacebookConnected();

        // make this window go away even if we fail
        if (needsSend.Count == 0 || !facebookConnected) {
            // No Facebook call is made here; the flag is cleared through the same SetState
            // callback as the other outcomes.
            this.SetState(GiftingWindowStateType.Sending, () => { this.isProcessingRequest = false; });
        } else {
            BingoPop.Get().gifting.SendGiftsWithFacebook(needsSend.ToArray(), success, failure);
        }
    }

    /// <summary>
    /// giftCount stays 0 on failure or when no ids were reported.
    /// </summary>
    public void ShowGiftCompletionPrompt(bool success, List<string> sentIds = null) {
        int giftCount = 0;
        if (success && sentIds != null) {
            giftCount = sentIds.Count;
        }
        ShowGiftCompletion(success, giftCount);
    }

    /// <summary>
    /// Failure uses the unsent icon and the generic message. A single gift uses a key that the
    /// dialog localizes itself. Other counts are formatted from the already localized template, for
    /// example 3 gives "You sent 3 gifts!", so the dialog is told not to localize again.
    /// </summary>
    public static GenericWindowView ShowGiftCompletion(bool success, int giftCount) {
        string message = "BP#Some friends were not sent a gift!";
        bool shouldLocalize = true;
        string icon = FriendIconUnsent;

        if (success) {
            icon = FriendIconSent;
            if (giftCount == 1) {
                message = "BP#You sent a gift!";
            } else {
                message = string.Format(LM.Text("BP#You sent {0} gifts!"), giftCount.ToString());
                shouldLocalize = false;
            }
        }

        var windowView = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab);
        windowView.Setup(message, icon, success);
        windowView.localizedMessage = shouldLocalize;
        windowView.SetAutoCloseOnConfirm(true);
        DialogController.ShowInQueue(windowView, "default");
        return windowView;
    }

    public static GenericWindowView ShowGiftNeedsSelection() {
        string message = "Select some friends to send a gift!";
        string icon = FriendIconUnsent;

        var windowView = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab);
        windowView.Setup(message, icon, false);
        windowView.localizedMessage = false;
        windowView.SetAutoCloseOnConfirm(true);
        DialogController.ShowInQueue(windowView, "default");
        return windowView;
    }

}

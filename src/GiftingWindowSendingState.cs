/*
 * Drives the send-gifts page of the gifting window. It mirrors the friends list into GiftingFriend
 * wrappers, shows at most 25 of them, and updates each wrapper's send state from collection events
 * raised by the gifting service. Initialize starts the friends query. Start subscribes to three
 * collections and fills the list at once if friends already exist, and every later change to the
 * friends collection rebuilds all the wrappers. SendGiftsToSelectedFriends gathers the selected
 * ids, and its callbacks log the outcome and re-sort the visible list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Specialized;

public class GiftingWindowSendingState : GiftingWindowState {
	
	private const int MaxFriendsInView = 25;
	/// <summary>
	/// Bound list the window shows: a sorted copy of at most MaxFriendsInView entries from
	/// allGiftingFriends, rebuilt whole by RebuildListView.
	/// </summary>
	public ObservableCollection<GiftingFriend> viewGiftingFriends = new ObservableCollection<GiftingFriend>();
	/// <summary>
	/// One wrapper per friend. The event handlers change state here, so friends outside the visible
	/// 25 still track their send state.
	/// </summary>
	public ObservableCollection<GiftingFriend> allGiftingFriends = new ObservableCollection<GiftingFriend>();
	/// <summary>
	/// Static, so it is shared by every instance and outlives the window. The recently-sent query
	/// runs once per process, and later windows query only friends.
	/// </summary>
	public static bool queriedRecentlySentGifts = false;

	public GameObject loadingText;

	public GiftingWindowSendingState() {
		stateType = GiftingWindowStateType.Sending;
	}

	public override void Initialize(GiftingWindowController parentController) {
		controller = parentController;
		// Without a Facebook connection, the controller is asked to pick another state and no
		// query is made.
		if (!BingoPop.Get().authenticator.IsFacebookConnected()) {
			parentController.UpdateGiftingWindowState();
		} else {
			QueryFriendsList();
		}
	}

	public void Start() {
		// Subscriptions are made before the Count check, so friends that arrive after this point
		// still reach OnFacebookGraphFriendsChanged.
		BingoPop.Get().gifting.recentlySentGifts.CollectionChanged += OnRecentlySentDataChanged;
		BingoPop.Get().gifting.attemptingToSendToFacebookIDs.CollectionChanged += OnSendingAttemptsChanged;
		
		BingoPop.Get().facebookGraph.friends.CollectionChanged += OnFacebookGraphFriendsChanged;
		if (BingoPop.Get().facebookGraph.friends.Count > 0) {
			loadingText.SetActive(false);
			PopulateFriendList(BingoPop.Get().facebookGraph.friends.ToList());
		} else {
			loadingText.SetActive(true);
		}
	}
	
	public void SendGiftsToSelectedFriends() {
		List<string> friendsToSend = new List<string>();
		// Selection is read from all friends, not only the visible ones.
		foreach (GiftingFriend friend in allGiftingFriends) {
			if (friend.state == GiftingFriend.State.Selected) {
				friendsToSend.Add(friend.userData.id);
			}
		}
		// With nothing selected, the prompt is shown and no send request is made.
		if (friendsToSend.Count == 0) {
			GiftingWindowController.ShowGiftNeedsSelection();
			return;
		}
		// Both callbacks log the number requested, not the number actually sent. They rebuild the
		// view so the sort reflects the states the event handlers have changed by then.
		Action<List<string>> result = (List<string> sent) => {
			LogGiftSend(friendsToSend.Count, "success");
			controller.ShowGiftCompletionPrompt(true, sent);
			RebuildListView();
		};
		Action failure = () => {
			LogGiftSend(friendsToSend.Count, "fail");
			controller.ShowGiftCompletionPrompt(false, null);
			RebuildListView();
		};
		BingoPop.Get().gifting.SendGiftsWithFacebook(friendsToSend.ToArray(), result, failure);
	}

	private void LogGiftSend(int recipientCount, string status) {
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("recipient_count", recipientCount);
		data.Add("status", status);
		BingoPop.Get().analytics.SendLegacyLog("gifting", "gifting_send", data);
	}
	
	private void QueryFriendsList() {
		// The flag is set as soon as the request is issued, not when it returns, so a window
		// opened before the request completes goes straight to the friends query. The friends
		// callbacks are empty because results arrive through the friends collection's
		// CollectionChanged event.
		if (!queriedRecentlySentGifts) {
			BingoPop.Get().gifting.QueryRecentlySentGifts(() => {
				BingoPop.Get().facebookGraph.QueryFriendsList((bool success, List<FacebookUserData> friends) => {});
			});
			queriedRecentlySentGifts = true;
		} else {
			BingoPop.Get().facebookGraph.QueryFriendsList((bool success, List<FacebookUserData> friends) => {
			});
		}
	}

	private void OnFacebookGraphFriendsChanged(object sender, NotifyCollectionChangedEventArgs e) {
		if(loadingText!=null)
			loadingText.SetActive(false);
		PopulateFriendList(BingoPop.Get().facebookGraph.friends.ToList());
	}
	
	public void PopulateFriendList(List<FacebookUserData> friends) {
		// Every wrapper is recreated, so any earlier selection or send state held by the old
		// wrappers is lost.
		allGiftingFriends.Clear();
		foreach (FacebookUserData friend in friends) {
			allGiftingFriends.Add(new GiftingFriend(friend));
		}
		RebuildListView();
		// Auto-select any friends
		foreach (GiftingFriend friend in viewGiftingFriends) {
			// Only friends in the view are offered selection, and the view was sorted before this,
			// so it is not re-sorted here. Whether selection takes effect is decided by
			// GiftingFriend.
			friend.TrySetSelected(true);
		}
	}

	private void OnRecentlySentDataChanged(object sender, NotifyCollectionChangedEventArgs e) {
		if (e.NewItems != null) {
			// Matching is by id across all wrappers, so every wrapper with that id is confirmed
			// and receives its send-again time.
			foreach (BPGifting.RecentlySentGiftData data in e.NewItems) {
				foreach (GiftingFriend friend in allGiftingFriends) {
					if (friend.userData.id == data.facebookId) {
						friend.ConfirmSendState();
						friend.disabledUntilTime = data.sendAgainAt;
					}
				}
			}
		}
		if (e.OldItems != null) {
			// Done sending gift
			foreach (BPGifting.RecentlySentGiftData data in e.OldItems) {
				foreach (GiftingFriend friend in allGiftingFriends) {
					if (friend.userData.id == data.facebookId) {
						friend.FinishedSendState();
					}
				}
			}
		}
	}

	private void OnSendingAttemptsChanged(object sender, NotifyCollectionChangedEventArgs e) {
		if (e.NewItems != null) {
			// Friends who are trying to send gifts
			foreach (string facebookId in e.NewItems) {
				foreach (GiftingFriend friend in allGiftingFriends) {
					if (friend.userData.id == facebookId) {
						friend.AttemptSendState();
					}
				}
			}
		}
		if (e.OldItems != null) {
			// Done trying to send gift
			foreach (string facebookId in e.OldItems) {
				foreach (GiftingFriend friend in allGiftingFriends) {
					// The SendAttempted check stops a friend that has already moved on, for
					// example one confirmed by OnRecentlySentDataChanged, from being marked failed
					// when its id leaves the attempt list.
					if (friend.state == GiftingFriend.State.SendAttempted && friend.userData.id == facebookId) {
						friend.FailSendState();
					}
				}
			}
		}
	}

	private void RebuildListView() {
		viewGiftingFriends.Clear();
		List<GiftingFriend> orderedFriends = OrderAllFriends();
		// GetRange keeps the first 25 of the sorted list. With 40 friends, the 15 lowest-ranked
		// stay only in allGiftingFriends.
		if (orderedFriends.Count > MaxFriendsInView) {
			orderedFriends = orderedFriends.GetRange(0, MaxFriendsInView);
		}
		foreach (GiftingFriend friend in orderedFriends) {
			viewGiftingFriends.Add(friend);
		}
	}
	
	private List<GiftingFriend> OrderAllFriends() {
		List<GiftingFriend> orderedFriends = new List<GiftingFriend>();
		foreach (GiftingFriend friend in allGiftingFriends) {
			orderedFriends.Add(friend);
		}
		// Selected friends sort first, SendConfirmed friends last, and everyone else in between.
		// For example, A confirmed, B in another state and C selected sort as C, B, A. List.Sort
		// is unstable, so the order inside a group is not preserved.
		orderedFriends.Sort((f1, f2) => {
			if (f1.state == GiftingFriend.State.Selected && f2.state != GiftingFriend.State.Selected) {
				return -1;
			} else if (f2.state == GiftingFriend.State.Selected && f1.state != GiftingFriend.State.Selected) {
				return 1;
			} else if (f1.state == GiftingFriend.State.SendConfirmed && f2.state != GiftingFriend.State.SendConfirmed) {
				return 1;
			} else if (f2.state == GiftingFriend.State.SendConfirmed && f1.state != GiftingFriend.State.SendConfirmed) {
				return -1;
			} else {
				return 0;
			}
		});
		return orderedFriends;
	}
}

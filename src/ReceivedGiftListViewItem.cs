/*
 * Friend list item for a received gift; the friend shown is the gift's sender.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReceivedGiftListViewItem : FriendListViewItem {
	
	private ReceivedGiftData Gift {
		get {
			return data as ReceivedGiftData;
		}
	}

	protected override string FacebookId {
		get {
			return Gift.senderFacebookId;
		}
	}
}

/*
 * Lists the senders of the opening state's received gifts, with one prefab item per sender id.
 */
using UnityEngine;
using System.Collections.Generic;

public class OpeningGiftFriendsListView : ListView {

	public GiftingWindowOpeningState openingState;

	public OpeningGiftFriendsListView() {
	}

	public override string PrefabPath() {
		return "Prefabs/StageSelectView/OpeningGiftFriend";
	}

	public override List<object> GetList() {
		int count = 0;
		var senderIds = new List<string>();
		// Stops after 6 gifts, so at most 6 ids are listed. A sender with several gifts appears
		// once per gift.
		foreach (ReceivedGiftData giftData in openingState.giftData) {
			senderIds.Add(giftData.senderFacebookId);
			count += 1;
			if (count == 6) {
				break;
			}
		}
		return ListHelper.CastToObjectList<string>(senderIds);
	}

	private void OnStateActiveChanged(object sender, object key, bool value, bool oldValue) {
		listRefreshScheduled = true;
	}
}

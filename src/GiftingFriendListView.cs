using System.Collections.ObjectModel;

/// <summary>
/// Shows the sending state's viewGiftingFriends; items follow changes to that collection.
/// </summary>
public class GiftingFriendListView : ObservableCollectionView<GiftingFriend> {
	// USER-DEFINED. Optional unless the inspector details otherwise
	// ---START USER INPUT---
	public GiftingWindowSendingState sendingController;

	// ---END USER INPUT---

	public override ObservableCollection<GiftingFriend> GetObservableCollection() {
		// sendingController must be assigned before the view asks for its collection.
		return sendingController.viewGiftingFriends;
	}

	public override string PrefabPath() {
		return "Prefabs/StageSelectView/GiftingFriendListViewItem";
	}
}

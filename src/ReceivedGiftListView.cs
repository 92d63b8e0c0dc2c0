/*
 * Binds the gifting service's received-gift collection to a list, with one
 * ReceivedGiftListViewItem prefab per gift.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReceivedGiftListView : ObservableCollectionView<ReceivedGiftData> {

	public ReceivedGiftListView() {
	}

	public override ObservableCollection<ReceivedGiftData> GetObservableCollection() {
		return BingoPop.Get().gifting.receivedGifts;
	}

	public override string PrefabPath() {
		return "Prefabs/StageSelectView/ReceivedGiftListViewItem";
	}
}

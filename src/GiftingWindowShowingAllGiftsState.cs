/*
 * Shows the total number of received gifts. The state only stores its controller, and on Start
 * writes the controller's total into the label when one is assigned.
 */
using UnityEngine;

public class GiftingWindowShowingAllGiftsState : GiftingWindowState {
	public TotalReceivedGiftsLabel totalGiftsLabel;
	
	public GiftingWindowShowingAllGiftsState() {
		stateType = GiftingWindowStateType.ShowingAllGifts;
	}

	public override void Initialize(GiftingWindowController parentController) {
		controller = parentController;
	}

	private void Start() {
		if (totalGiftsLabel != null) {
			totalGiftsLabel.UpdateText(controller.GetTotalGifts(), false);
		}
	}
}

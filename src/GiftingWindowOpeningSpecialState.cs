/*
 * Reveals special gifts one at a time. Initialize shows the loading text and asks the controller
 * to open the special gifts. Advance then takes the front gift and shows it in a reward view for
 * two seconds. It repeats through the view's pop-out callback until the list is empty, then the
 * controller moves on. If the controller is gone, the remaining gifts are credited straight to the
 * reward wallet instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class GiftingWindowOpeningSpecialState : GiftingWindowState {

	/* VIEW PREFABS (ASSIGNED) */
    public GameObject loadingText;

    /* CHILD REFERENCES */
    private const string RewardPrefabPath = "Prefabs/StageSelectView/OpenedSpecialGiftReward";
    private List<ReceivedGiftData> specialGifts;

    /* VIEW HIERARCHY MAINTENANCE */
    public GiftingWindowOpeningSpecialState() {
        this.stateType = GiftingWindowStateType.OpeningSpecial;
    }

	/* START/END METHODS */
    public override void Initialize(GiftingWindowController parentController) {
        this.loadingText.SetActive(true);
        this.controller = parentController;
        this.controller.OpenSpecialGifts((List<ReceivedGiftData> acceptedGifts) => {
            // if the main window got destroyed, just award the specials directly.
            if (this.controller == null) {
                this.specialGifts = acceptedGifts;
                AwardAllGifts();
                return;
            }

            this.loadingText.SetActive(false);
            this.specialGifts = acceptedGifts;
            this.Advance();
        });
    }
	
	private void AwardAllGifts() {
		foreach (var aGift in this.specialGifts) {
			BingoPop.Get().rewardWalletController.CreditToRewardWallet(aGift.InventoryKey(), aGift.amount, Vector3.zero,
				aGift.GetEventName(), aGift.GetSourceSink());
		}
		// Emptied after crediting so the same gifts cannot be credited again through this list.
		this.specialGifts.Clear();
	}

    private void Advance() {
        if (this.specialGifts.Count > 0) {
			
			// edge case, if the window disappears before we're done we still want
			// to award your gifts.
			if (this.controller == null) {
				AwardAllGifts();
				return;
			}
			
			
            ReceivedGiftData gift = this.specialGifts[0];
            // The front gift is removed before it is shown, so each pass of Advance handles the
            // next one.
            this.specialGifts.RemoveAt(0);

            GameObject rewardRoot = (GameObject)GameObject.Instantiate(Resources.Load(RewardPrefabPath));
            rewardRoot.transform.SetParent(this.transform, false);

            OpenedGiftRewardView view = rewardRoot.GetComponent<OpenedGiftRewardView>();
            view.Setup(gift);

            // After two seconds the view pops out, and its completion callback re-enters Advance
            // for the next gift.
            BPTimerController.ScheduleTimer(2, () => {
                view.PopOut(this.Advance);
            });
        } else {
            // Reached once the list is empty, including when no special gifts were accepted at
            // all.
            this.controller.FinishOpeningSpecialGifts();
        }
    }
}

/*
 * Displays one opened gift and, when popped out, credits the gift and removes itself. The
 * ReceivedGiftData overload stores the gift and passes its name, image, sender and Velrilix flag
 * to the string overload. That overload hides the name, the circle and the sender label when the
 * name is empty. PopOut credits the reward wallet only when gift data was stored, then destroys
 * the object after the Leave animation, or at once when there is no animator.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class OpenedGiftRewardView : MonoBehaviour {

	public BPText textMesh;
	public BPText senderName;
	public BPDynamicImage sprite;
	public Animator animator;
	public RectTransform circle;

	private ReceivedGiftData receivedGiftData;

	public OpenedGiftRewardView() {
	}

	public void Setup(ReceivedGiftData giftData) {
		receivedGiftData = giftData;
		Setup(giftData.GetGiftName(), giftData.ImagePath(), giftData.senderName, giftData.IsVelrilixGift);
	}

	public void Setup(string giftNameLocalized, string imagePath, string senderNameString = null, bool isVelrilixGift = false) {
		if (!string.IsNullOrEmpty(giftNameLocalized)) {
			textMesh.SetText(giftNameLocalized, true, false);
		} else {
			textMesh.SetText(giftNameLocalized, false, false);
		}
		
		textMesh.gameObject.SetActive(!string.IsNullOrEmpty(giftNameLocalized));
		if (circle != null) {
			Image circleImage = circle.GetComponent<Image>();
			circleImage.enabled = !string.IsNullOrEmpty(giftNameLocalized);
		}
		// A Velrilix gift with no sender name is credited to the localized team name. Other gifts
		// with no sender name show an empty name in the From text.
		if (isVelrilixGift && string.IsNullOrEmpty(senderNameString)) {
			senderNameString = LM.Text("BP#Bingo Pop Team");
		}
		if (senderName != null) {
			senderName.SetText(string.Format(LM.Text("BP#From {0}"), senderNameString), true, false);
			senderName.gameObject.SetActive(!string.IsNullOrEmpty(giftNameLocalized));
		}
		sprite.SetBaseSprite(imagePath);
	}

	public void PopOut(Action onFinish = null) {
		// Views set up with plain strings have no gift data, so nothing is credited.
		if (receivedGiftData != null) {
			Vector3 iconPos;
			// The credit starts from the gift image's position, or from world origin when there is
			// no sprite.
			if (sprite == null) {
				iconPos = Vector3.zero;
			} else {
				iconPos = sprite.GetRectTransform().position;
			}
			BingoPop.Get().rewardWalletController.CreditToRewardWallet(receivedGiftData.InventoryKey(), receivedGiftData.amount, iconPos, 
				receivedGiftData.GetEventName(), receivedGiftData.GetSourceSink(), null);
		}
		if (animator == null) {
			OnPopOutComplete(onFinish);
		} else {
			animator.SetTrigger("Leave");
			// Waits a fixed 2 seconds, not for the animation itself, before finishing.
			BPTimerController.ScheduleTimer(2f, () => {
				OnPopOutComplete(onFinish);
			});
		}
	}

	private void OnPopOutComplete(Action onFinish) {
		// Unity's overloaded bool checks skip Destroy if the view was already destroyed while the
		// timer ran; onFinish runs either way.
		if (this && gameObject) {
			Destroy(gameObject);
		}
		if (onFinish != null) {
			onFinish();
		}
	}
}

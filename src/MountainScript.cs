/*
 * Mountain-shaped collection visualizer: the mountain image fills vertically to show progress, a
 * burn-line particle effect rides the fill edge, and reward tiers are laid out up its height.
 * SetProgress only sets targetProgress, or jumps straight there when not animated. Update eases
 * currentProgress toward the target each frame and keeps the burn effect alive while the value
 * moves. The effect fades out shortly after the value settles.
 */
using Velrilix.Framework.Casual.Events.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual;

public class MountainScript : CollectionVisualizer {

	public Image mountainImage;
	public Image mountainBackground;
	public BPParticleSystem burnLine;
	public Image burnBarImage;
	public RectTransform tierParent;
	public GameObject tierPrefab;

	float hackDelayProgress;
	float burnLineTime;

	List<GameObject> rewardTiers = new List<GameObject>();

	float lineFillSpeed = 1f;
	float burnFadeTimeScale = 3f;

	/// <summary>
	/// Rebuilds every tier marker for the current tier set, destroying the previous ones first.
	/// Each marker shows only its tier's first reward. The text is "?" when rewards are hidden,
	/// "COMPLETED" once total points reach the tier cost, and otherwise the quantity. The quantity
	/// is scaled up when allowed (3 with factor 1.5 gives ceil(4.5) = 5) and is never below 1.
	/// </summary>
	public override void UpdateRewardTiers(CollectionEvent collectionData, int collectedPointsForCurrentMountain){
		TutorialController tutorialController = BingoPop.Get().tutorialController;

		var mountainRewards = collectionData.GetCurrentTierSet(BingoPop.Get().Inventory.QuantityOfItem(collectionData.currency));

		foreach (GameObject tier in rewardTiers) {
			Destroy(tier);
		}
		rewardTiers.Clear();

		for (int i = 0; i < mountainRewards.Count; i++) {

			var go = Instantiate(tierPrefab);
			go.transform.SetParent(tierParent,false);
			rewardTiers.Add(go);

			var lineView = go.GetComponent<TierLineView>();

			RewardGroup rewardGroup = collectionData.GetRewardForTier(mountainRewards[i].TierNumber);
			var rewards = rewardGroup.GetRewards(BingoPop.Get().Inventory);
			var reward = rewards[0];

			if(lineView.rewardTab != null){
				BingoPop.Get().Resources.LoadSprite(collection.rewardTabImage,
				                                    delegate(bool success, Sprite sprite) {
				                                    	if (success) {
				                                    		lineView.rewardTab.sprite = sprite;
				                                    	}
				                                    },false);
			}

			int totalPoints = BingoPop.Get().Inventory.QuantityOfItem(collection.currency);
			bool isComplete = totalPoints >= collection.GetTierCost(mountainRewards[i]);
			bool isFinalRewardInMountain = (i == mountainRewards.Count - 1);
			lineView.Initialize(collectionData, reward.ItemName, isComplete, collection.showRewards, isFinalRewardInMountain, tutorialController);

			// Non-dauber reward icons are drawn at half size.
			if (!reward.ItemName.Contains("dauber")) {
				lineView.rewardIconTransform.localScale = Vector3.one * 0.5f;
			}

			if(!collection.showRewards) {
				lineView.rewardText.SetText("?", true, false);
			} else if (isComplete) {
				lineView.rewardText.SetText($"COMPLETED", true, false);
			} else {
				var quantity = reward.GetQuantity();
				if (collection.useScale && reward.IsScalable) {
					quantity = Mathf.CeilToInt(quantity * collection.rewardScaleFactor);
				}
				lineView.rewardText.SetText(Mathf.Max(1, quantity).ToString(), true, false);
			}

			//spread out the rewards tiers in Y
			var position = go.GetRectTransform().localPosition;
			// Tier i of n is anchored on the left edge at height (i+1)/n. With 4 tiers that gives
			// 0.25, 0.5, 0.75 and 1, so the last tier sits at the top.
			go.GetRectTransform().anchorMax = new Vector2(0, 1f / mountainRewards.Count * (i + 1));
			go.GetRectTransform().anchorMin = go.GetRectTransform().anchorMax;

			// Restores the x position that the anchor change moved.
			var newPos = go.GetRectTransform().localPosition;
			newPos.x = position.x;
			go.GetRectTransform().localPosition = newPos;
			base.UpdateRewardTiers (collectionData, collectedPointsForCurrentMountain);
		}
	}

	public override void SetEventComplete() {
		tierParent.gameObject.SetActive(false);
		base.SetEventComplete();
	}

	public override void SetSprites(string imagePath) {
		BingoPop.Get().Resources.LoadSprite(imagePath,
		                                    OnMountainSpriteLoaded,false);
	}

	/// <summary>
	/// Unanimated calls jump straight to the value. An animated value lower than the current one
	/// means progress wrapped: the fill goes to full, then after 4 s DelayHackProgress restarts
	/// from 0 toward the saved value. For example, 0.8 to 0.2 animates up to 1, then from 0 to 0.2.
	/// </summary>
	public override void SetProgress(float percent, bool animated) {
		if(!animated) {
			currentProgress = percent;
			UpdateInternalProgress(currentProgress);
		}
		if(percent < currentProgress) {
			//hack progress
			targetProgress = 1f;
			hackDelayProgress = percent;
			Invoke("DelayHackProgress", 4f);
		} else {
			targetProgress = percent;
		}
	}

    /// <summary>
    /// Both the fill image and its background use the loaded sprite, and a failed load hides both.
    /// </summary>
    void OnMountainSpriteLoaded(bool success, UnityEngine.Object sprite)
    {
        if (success)
        {
            mountainImage.sprite = sprite as Sprite;
			mountainBackground.sprite = sprite as Sprite;
			mountainImage.gameObject.SetActive(true);
			mountainBackground.gameObject.SetActive(true);
        }
        else
        {
			mountainImage.gameObject.SetActive(false);
			mountainBackground.gameObject.SetActive(false);
            Debug.LogWarning("MountainScript - Failed to load mountain images.");
        }
    }

	void DelayHackProgress() { // For when we animate the event reseting
		currentProgress = 0f;
		targetProgress = hackDelayProgress;
	}

	/// <summary>
	/// Burn line y runs from -height/2 at progress 0 to +height/2 at progress 1. A height of 400
	/// and progress 0.25 give -100.
	/// </summary>
	void UpdateInternalProgress(float amount) {
		currentProgress = amount;
		mountainImage.fillAmount = currentProgress;
		var pos = (Vector2)burnLine.transform.localPosition;
		pos.y = mountainImage.rectTransform.rect.height * (-0.5f + currentProgress);
		burnLine.transform.localPosition = pos;
		burnLine.lineLength = 400f;
	}

	/// <summary>
	/// Update sets burnLineTime to 0.1 while progress is moving. Once that time runs out, emission
	/// stops and the burn bar fades at 3 alpha per second, which takes about a third of a second
	/// from opaque. It fades back in at the same rate while progress moves.
	/// </summary>
	void AnimateBurnLine() {
		// fade out
		if(burnLineTime < 0f) {
			if(burnLine.Emitting) burnLine.StopEmitting();
			//fade out burn bar
			if(burnBarImage.color.a > 0f) {
				var col = burnBarImage.color;
				col.a -= Time.deltaTime * burnFadeTimeScale;
				if(col.a < 0f) {
					col.a = 0f;
				}
				burnBarImage.color = col;
			}
			return;
		}
		//fade in burn bar
		if(burnBarImage.color.a < 1f) {
			var col = burnBarImage.color;
			col.a += Time.deltaTime * burnFadeTimeScale;
			if(col.a > 1f) {
				col.a = 1f;
			}
			burnBarImage.color = col;
		}

		if(!burnLine.Emitting) burnLine.StartEmitting(true);
		burnLineTime -= Time.deltaTime;
	}
	
	/// <summary>
	/// The 0.01 tolerance stops the easing once the value is within a hundredth of the target.
	/// </summary>
	bool AlmostEqual(float a, float b) {
		if(Mathf.Abs(a - b) < 0.01f) return true;
		return false;
	}
	
	void Update() {
		if(!AlmostEqual(targetProgress, currentProgress)) {
			// Each frame closes deltaTime × lineFillSpeed of the remaining gap, so the fill slows
			// as it nears the target.
			UpdateInternalProgress(Mathf.Lerp(currentProgress, targetProgress, Time.deltaTime * lineFillSpeed));
			burnLineTime = 0.1f;
		}
		AnimateBurnLine();
	}
}

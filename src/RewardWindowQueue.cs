/*
 * Shows queued rewards one at a time in a claim window and grants each one when its confirm button
 * is clicked. ShowNext dequeues a reward into shared fields holding the reward, its possibly
 * scaled quantity, the message and the window, and ButtonClicked reads those same fields, so only
 * one window can be in flight. After a grant, the reward wallet's hide event triggers animDone,
 * which calls ShowNext with the stored callback until the queue is empty and that callback runs.
 */
using System;
using System.Collections.Generic;
using Bingo.ReferenceData;
using UnityEngine;

public class RewardWindowQueue
{
	private int rewardScale;
	private Queue<RewardQueueData> rewardQueue = new Queue<RewardQueueData>();
	/// <summary>
	/// Tier markers are used up one per confirm click, regardless of which reward is on screen.
	/// </summary>
	private Queue<KeyValuePair<string, string>> tierQueue = new Queue<KeyValuePair<string, string>>();
	private ShareWindowView shareRewardView;
	private RewardQueueData rewardQueueData;
	private Reward reward;
	private int quantity;
	private string message;
	private Action OnComplete;

	public RewardWindowQueue()
	{
	}

	public void AddReward(Reward reward, string event_name, string source_sink, float scale = 1f)
	{
		rewardQueue.Enqueue(new RewardQueueData(reward, scale, event_name, source_sink));
	}

	public void AddTierReward(string tierName, string collectionName)
	{
		tierQueue.Enqueue(new KeyValuePair<string, string>(tierName, collectionName));
	}

	public void ShowNext(Action onComplete = null)
	{
		// With nothing queued, the callback runs at once and no window opens.
		if (rewardQueue.Count == 0)
		{
			if (onComplete != null)
			{
				onComplete();
			}
		}
		else
		{
			OnComplete = onComplete;
			rewardQueueData = rewardQueue.Dequeue();
			reward = rewardQueueData.rewardData;
			quantity = reward.GetQuantity();
			if (reward.IsScalable)
			{
				// Scaled quantities round up: 3 with scale 1.5 gives 4.5, which is shown and
				// granted as 5.
				quantity = Mathf.CeilToInt((float)quantity * rewardQueueData.scale);
			}
			string itemLabel = reward.ItemName;
			string imagePath = InventoryHelper.GetInventoryItemSpritePath(reward.ItemName);
			RDDauberItem dauberItem = BingoPop.Get().Catalogs.GetDauberItem(reward.ItemName);
			if (dauberItem != null)
			{
				message = GetMessageForDauber(dauberItem.reference);
				imagePath = GetImageForDauber(dauberItem.reference, imagePath);
			}
			else
			{
				// The singular label is used for one or fewer; item names other than these three
				// are shown unchanged.
				if (itemLabel == "tokens")
				{
					itemLabel = LM.Text((quantity <= 1) ? "BP#Cherry" : "BP#Cherries");
				}
				if (itemLabel == "cash")
				{
					itemLabel = LM.Text((quantity <= 1) ? "BP#Coin" : "BP#Coins");
				}
				if (itemLabel == "bingo_scratcher")
				{
					itemLabel = LM.Text((quantity <= 1) ? "BP#Scratcher" : "BP#Scratchers");
				}
				message = "You have earned " + quantity + " " + itemLabel + ".";
			}
			shareRewardView = (ShareWindowView)WindowController.InstantiateWindowController(ShareWindowView.windowPrefab);
			shareRewardView.Setup(message, imagePath, true, "BP#Claim!");
			shareRewardView.localizedMessage = false;
			shareRewardView.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
			shareRewardView.showCloseButton = DialogController.ConditionalBool.False;
			shareRewardView.confirmButton.onClick.AddListener(ButtonClicked);
			shareRewardView.pulseConfirmButton();
			shareRewardView.Show();
		}
	}

	private string GetImageForDauber(string itemRef, string defaultImagePath)
	{
		DauberItem dauberItem = BingoPop.Get().networkDataController.Inventory.GetItem(itemRef) as DauberItem;
		if (dauberItem != null && dauberItem.HasFragmentProgressTrait())
		{
			return "Sprites/Fragments/icon_dauberShard-slice";
		}
		return defaultImagePath;
	}

	/// <summary>
	/// The message ignores the quantity: fragment daubers read as a piece, and others as one unit
	/// named from the store product or "Dauber".
	/// </summary>
	private string GetMessageForDauber(string itemRef)
	{
		StoreItem storeProductByRefName = BingoPop.Get().stores.GetStoreProductByRefName(itemRef);
		string dauberName = "Dauber";
		if (storeProductByRefName != null)
		{
			dauberName = storeProductByRefName.GetName(true);
		}
		DauberItem dauberItem = BingoPop.Get().networkDataController.Inventory.GetItem(itemRef) as DauberItem;
		if (dauberItem != null && dauberItem.HasFragmentProgressTrait())
		{
			return "You have earned a dauber piece.";
		}
		return "You have earned 1 " + dauberName + ".";
	}

	public int GetRewardQueueCount()
	{
		return rewardQueue.Count;
	}

	private void ButtonClicked()
	{
		// Removed first so that further clicks on this window do not run the grant again.
		shareRewardView.confirmButton.onClick.RemoveListener(ButtonClicked);
		shareRewardView.Hide(0.5f);
		Vector3 position = shareRewardView.iconImage.GetRectTransform().position;
		bool hadTierMarker = false;
		bool tierMarkerGranted = false;
		if (tierQueue.Count > 0)
		{
			hadTierMarker = true;
			KeyValuePair<string, string> keyValuePair = tierQueue.Dequeue();
			tierMarkerGranted = BingoPop.Get().networkDataController.Inventory.Transaction(keyValuePair.Key, 1, keyValuePair.Value, keyValuePair.Key);
			if (tierMarkerGranted)
			{
				BingoPop.Get().rewardWalletController.AnimateToRewardWallet(keyValuePair.Key, 1, position);
			}
		}
		// If a tier marker was dequeued but its transaction failed, an error window opens instead,
		// the current reward is not granted and ShowNext is not called from here.
		if (hadTierMarker && !tierMarkerGranted)
		{
			GenericWindowView genericWindowView = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab);
			genericWindowView.Setup("BP#Sorry, something went wrong,\\nplease try again.", "Sprites/Dialogs/Modals/somethingWentWrong");
			genericWindowView.SetAutoCloseOnConfirm(workWhenNotActive: true);
			genericWindowView.Show();
		}
		else
		{
			BingoPop.Get().networkDataController.Inventory.Transaction(reward.ItemName, quantity, rewardQueueData.event_name, rewardQueueData.source_sink);
			DauberItem dauberItem = BingoPop.Get().networkDataController.Inventory.GetItem(reward.ItemName) as DauberItem;
			if (dauberItem != null)
			{
				// A positive quantity activates the dauber; zero or less instead passes the reward
				// to each active collection whose found fragment dauber is this item and whose
				// dauber reward fraction is below 1.
				if (quantity > 0)
				{
					dauberItem.ActivateDauber();
				}
				else
				{
					foreach (CollectionEvent item in BingoPop.Get().collectionEvents.FindAllActiveCollectionsWithFragmentDaubers())
					{
						if ((double)item.dauberRewardFraction < 1.0 && item.foundFragmentDauber == dauberItem.Ref)
						{
							item.DoFragmentDauberAwarding(reward);
						}
					}
				}
			}
			BingoPop.Get().rewardWalletController.AnimateToRewardWallet(reward.ItemName, quantity, position);
			// The queue moves on only when the reward wallet view hides and animDone fires.
			BingoPop.Get().rewardWalletController.RewardWallet.OnViewHide.AddListener(animDone);
		}
	}

	private void animDone()
	{
		// Unsubscribes before moving on, so each hide event triggers ShowNext once.
		BingoPop.Get().rewardWalletController.RewardWallet.OnViewHide.RemoveListener(animDone);
		ShowNext(OnComplete);
	}
}

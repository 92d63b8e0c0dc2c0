using Bingo.ReferenceData;
using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Core.Web;
using Velrilix.Library;
using Velrilix.Library.Analytics;
using Velrilix.Library.IAP;
using Velrilix.Library.ReferenceData;
using Velrilix.Framework.Casual;

namespace Bingo.ReferenceData
{
	/// <summary>
	/// Lists, buys and shows limited-time offers, and also holds the piggy-bank banking helpers.
	/// </summary>
	public class DynamicLimitedOffers : DepotController<BPDataStoreController>
	{
		private const string mc_sItemPrefix = "item_";
		private const string mc_sAmountPrefix = "amount_";

		/// <summary>
		/// This is only held in memory, so it resets when the controller is recreated.
		/// </summary>
		private List<string> m_viewedLtos = new List<string>();

		public DynamicLimitedOffers(BPDataStoreController controller) : base( controller ) {}

		public List<RDDynamicLimitedOffer> GetCurrentOffers()
		{
			var currentOffers = new List<RDDynamicLimitedOffer>();

			foreach (var d in m_dataStoreController.Data.DynamicLimitedOffers.GetDocuments())
			{
				// An offer is current only while active and before userEnd in UTC game time. An
				// offer ending exactly now is excluded.
				if (d.active && d.userEnd > BingoPop.Get().time.UtcNow())
				{
					currentOffers.Add(d);
				}
			}

			return currentOffers;
		}

		public void LogEvent(RDDynamicLimitedOffer offer, string eventName)
		{
			AnalyticsEventLog analytic = BPAnalyticsLogger.Get().Create("limited_offer", eventName);
			analytic.EventData("lto_name", offer.name);
			analytic.EventData("duration", offer.duration);
			analytic.EventData("price", offer.Price);

			RewardGroup rewardGroup = BingoPop.Get().rewardGroups.GetRewardGroup(offer.rewardGroupName);
			if (rewardGroup != null && rewardGroup.Rewards != null)
			{
				for (int i = 0; i < rewardGroup.Rewards.Count; i++)
				{
					Reward reward = rewardGroup.Rewards[i];
					if (reward == null)
					{
						Debug.LogWarning("Invalid reward data");
						continue;
					}

					// Item keys count from 1, so they run item_1, item_2 and onward. A skipped
					// null reward leaves a gap in the numbering.
					analytic.EventData(mc_sItemPrefix + (i + 1), reward.ItemName);

					// The amount is a fresh random roll, so the logged value can differ from what
					// the player is actually granted.
					float rewardQty = reward.GetQuantity();
					// Only tokens and cash are scaled by the player-level purchase scale. For
					// example, 100 tokens with a cherry multiplier of 1.5 logs 150.
					if (reward.ItemName == "tokens" || reward.ItemName == "cash")
					{
						var purchaseScale = BingoPop.Get().purchaseScales.GetCurrentPurchaseScale(BingoPop.Get().networkDataController.Inventory.Level);
						if ( reward.ItemName == "tokens")
						{
							rewardQty *= purchaseScale.cherryMultiplier;
						}
						else
						{
							rewardQty *= purchaseScale.coinMultiplier;
						}
					}
					int finalRewardQty = Mathf.RoundToInt( rewardQty );
					analytic.EventData(mc_sAmountPrefix + (i + 1), finalRewardQty.ToString() );
				}
			}

			analytic.Send();
		}

		void OnPurchaseComplete(VelrilixPurchaseResult result, RDDynamicLimitedOffer offerData, Action<bool> onComplete)
		{
			// The result window is shown for every outcome before any branching.
			GenericWindowView.ShowTransactionResult( result );
			switch (result)
			{
			case VelrilixPurchaseResult.Success:
				{
					// A successful store purchase must still be confirmed with the server, and the
					// callback runs only after that.
					AcceptOffer(offerData, onComplete);
				}
				break;
			case VelrilixPurchaseResult.Failed:
			case VelrilixPurchaseResult.Cancelled:
				{
					if (onComplete != null)
						onComplete(false);
				}
				break;
			}
		}

		/// <summary>
		/// Falls back to productRefName when the store has no product with that name.
		/// </summary>
		public void DoBuyRealMoney(RDDynamicLimitedOffer offer, System.Action<bool> callback)
		{
			var productRef = offer.productRefName;

			var product = BingoPop.Get().stores.GetStoreProductByRefName(offer.productRefName);
			if( product != null )
			{
				productRef = product.vendorProductId;
			}

			var purchasePendingWindow = GenericWindowView.ShowTransactionResult( VelrilixPurchaseResult.Started );
			BingoPop.Get().purchaseProvider.BingoLegacyPurchase(productRef, offer.rewardGroupName, delegate(VelrilixPurchaseResult result, VelrilixPaymentProduct purchasedProduct)
			{
				// The pending window is hidden before the result is handled, so the two windows
				// never overlap.
				if( purchasePendingWindow != null )
					purchasePendingWindow.Hide(0f);

				OnPurchaseComplete( result, offer, callback );
			} );
		}

		public void DoBuyVirtualCurrency(RDDynamicLimitedOffer offer, System.Action<bool> callback)
		{
			// Do nothing.
			Debug.LogWarning("LTO Virtual currencies were so grossly done I've just killed them.");
		}

		GenericWindowView ShowPurchaseError()
		{
			var modal = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab, -1, WindowView.WindowTheme.Unset);
			modal.Setup("BP#Sorry, something went wrong,\\nplease try again.", "Sprites/Dialogs/Modals/somethingWentWrong", false, "BP#Ok");
			modal.SetAutoCloseOnConfirm( true );
			modal.Show();
			return modal;
		}

		/// <summary>
		/// Notifies the server that the offer was accepted. The completion callback is required and
		/// is invoked without a null check.
		/// </summary>
		public void AcceptOffer(RDDynamicLimitedOffer offer, Action<bool> completion)
		{
			Dictionary<string, object> paramsData = new Dictionary<string, object>();
			paramsData["user_id"] = BingoPop.Get().userController.UserID;
			paramsData["dynamic_limited_offers_id"] = offer.id;

			VelrilixWebController.Get().Send("/users/" + BingoPop.Get().userController.UserID + "/accept_dynamic_offer",
				VelrilixRequestType.POST, paramsData,
				(bool success, VelrilixRequest request) => {
					if (!success)
					{
						if (request != null)
						{
							Debug.Log("request failed " + request.Error + " url " + request.m_Url);
						}
						// The error modal is shown before completion, so callers see false only
						// after the player has been told.
						ShowPurchaseError();
					}

					completion(success);
				}
			);
		}

		/// <summary>
		/// Returns false on the first call for a reference and records it, so every later call
		/// returns true. Calling it changes state.
		/// </summary>
		public bool HasViewedLTO( string ltoReference )
		{
			if( m_viewedLtos.Contains( ltoReference ) )
				return true;

			m_viewedLtos.Add( ltoReference );

			return false;
		}

		/// <summary>
		/// Returns the first unaccepted current offer whose groupName matches, or null if there is
		/// none.
		/// </summary>
		public IHudable GetHudData( string resourceReference )
		{
			List<RDDynamicLimitedOffer> offers = GetCurrentOffers();

			foreach( var offer in offers )
			{
				if( offer.acceptedLTO == false && offer.groupName == resourceReference )
				{
					return new DynamicLimitedOffer( offer );
				}
			}

			return null;
		}

		#region deprecated functions that were required by the Project Imp Piggy Bank special shoppe feature

		/// <summary>
		/// Updates the banked items by quantity given.
		/// Does nothing if the  quantity is negative and exceeds the amount of existing items.
		/// </summary>
		/// <param name="itemName">Item name.</param>
		/// <param name="quantity">Quantity to update banked items by.</param>
		/// <obsolete> This is no longer used in Project Imp </obsolete>
		[System.Obsolete]
		public void UpdateBankedItems(string itemName, int quantity)
		{
			InventoryController inventory = BingoPop.Get().networkDataController.Inventory;

			if (inventory == null)
			{
				return;
			}
			List<RDDynamicLimitedOffer> currentOffers = GetCurrentOffers();

			// Any offer that is not a PiggyBank, or whose reward is a different item, returns
			// instead of continuing, so offers after it are never checked.
			foreach (var offer in currentOffers)
			{
				if (offer.prefabType != RDDynamicLimitedOffer.DynamicLimitedOfferPrefabType.PiggyBank)
				{
					return;
				}

				Reward reward = BaseReward(offer);

				if (reward == null || reward.ItemName != itemName)
				{
					return;
				}

				MetadataItem metadata = inventory.GetItem(RDDynamicLimitedOffer.BANKED_LTO_METADATA_ITEM_NAME) as MetadataItem;

				if (metadata == null)
				{
					return;
				}

				// Banked items are clamped between 0 and (max minus min), so the total balance min
				// plus banked never goes above max. For example, with min 100 and max 150 the
				// banked amount stays in 0 to 50.
				int newBankedItems = Mathf.Clamp(quantity + BankedItemsQuantity(offer), 0, MaxRewardQuantity(offer) - MinRewardQuantity(offer));
				inventory.SetItemTrait(metadata, RDDynamicLimitedOffer.BANKED_ITEMS_INVENTORY_TRAIT_NAME, newBankedItems.ToString());
				// The same quantity is added again here, so the banked trait is written twice for
				// a single update.
				UpdateBankedItem( offer, itemName, quantity );
			}
		}


		/// <summary>
		/// Updates the banked item by the given quantity.
		/// Does nothing if the result is negative.
		/// </summary>
		/// <param name="offer">Offer.</param>
		/// <param name="itemName">Item name.</param>
		/// <param name="quantity">Quantity.</param>
		/// <obsolete> This is no longer used in Project Imp </obsolete>
		[System.Obsolete]
		public void UpdateBankedItem(RDDynamicLimitedOffer offer, string itemName, int quantity)
		{
			if (offer.prefabType != RDDynamicLimitedOffer.DynamicLimitedOfferPrefabType.PiggyBank)
			{
				return;
			}

			InventoryController inventory = BingoPop.Get().networkDataController.Inventory;

			if (inventory == null)
			{
				return;
			}

			Reward reward = BaseReward(offer);

			if (reward == null || reward.ItemName != itemName)
			{
				return;
			}

			MetadataItem metadata = inventory.GetItem(RDDynamicLimitedOffer.BANKED_LTO_METADATA_ITEM_NAME) as MetadataItem;

			if (metadata == null)
			{
				return;
			}

			// Uses the same 0 to (max minus min) clamp as UpdateBankedItems.
			int newBankedItems = Mathf.Clamp(quantity + BankedItemsQuantity(offer), 0, MaxRewardQuantity(offer) - MinRewardQuantity(offer));

			inventory.SetItemTrait(metadata, RDDynamicLimitedOffer.BANKED_ITEMS_INVENTORY_TRAIT_NAME, newBankedItems.ToString());
		}

		/// <summary>
		/// Gets the base reward for the given offer.
		/// If the offer prefab is not a piggy bank, then null is returned.  
		/// Piggy banks do not support multiple rewards so if the number of rewrards for a piggy bank is not exactly one
		/// null is returned.  
		/// </summary>
		/// <returns>The reward.</returns>
		/// <param name="offer">Offer.</param>
		[System.Obsolete]
		public Reward BaseReward(RDDynamicLimitedOffer offer)
		{
			if (offer.prefabType != RDDynamicLimitedOffer.DynamicLimitedOfferPrefabType.PiggyBank)
			{
				return null;
			}

			RewardGroup rewardGroup = BingoPop.Get().rewardGroups.GetRewardGroup(offer.rewardGroupName);

			// A piggy bank needs exactly one reward in its group; any other count returns null.
			if (rewardGroup == null || rewardGroup.GetRewards() == null || rewardGroup.GetRewards().Count != 1)
			{
				return null;
			}

			Reward reward = rewardGroup.GetRewards()[0];
			return reward;
		}

		/// <summary>
		/// Gets the quantity of items banked which currently was accumulated.
		/// </summary>
		/// <returns>The items quantity.</returns>
		/// <param name="offer">Offer.</param>
		[System.Obsolete]
		public int BankedItemsQuantity(RDDynamicLimitedOffer offer)
		{
			if (offer.prefabType != RDDynamicLimitedOffer.DynamicLimitedOfferPrefabType.PiggyBank)
			{
				return 0;
			}

			InventoryController inventory = BingoPop.Get().networkDataController.Inventory;
			if (inventory == null)
			{
				return 0;
			}

			// Unlike GetItem, this creates the metadata item if it is missing.
			var metadataItem = inventory.FindOrCreateItem(RDDynamicLimitedOffer.BANKED_LTO_METADATA_ITEM_NAME) as MetadataItem;

			if (metadataItem != null && metadataItem.CustomTrait(RDDynamicLimitedOffer.BANKED_ITEMS_INVENTORY_TRAIT_NAME) != null)
			{
				string s = metadataItem.CustomTrait(RDDynamicLimitedOffer.BANKED_ITEMS_INVENTORY_TRAIT_NAME) as string;
				if (string.IsNullOrEmpty(s))
				{
					return 0;
				}
				// Throws if the trait is set to text that is not a number.
				return Convert.ToInt32(s);
			}

			return 0;
		}

		/// <summary>
		/// Gets the current balance for the given piggy bank offer.
		/// Total balance is the base n rewards + banked items.
		/// Returns 0 if the offer is not a piggy bank.
		/// </summary>
		/// <returns>The balance.</returns>
		/// <param name="offer">Offer.</param>
		[System.Obsolete]
		public int CurrentBalance(RDDynamicLimitedOffer offer)
		{
			if (offer.prefabType != RDDynamicLimitedOffer.DynamicLimitedOfferPrefabType.PiggyBank)
			{
				return 0;
			}

			// The base minimum plus the banked items gives the balance shown and the amount
			// compared against the threshold.
			return MinRewardQuantity(offer) + BankedItemsQuantity(offer);
		}

		/// <summary>
		/// Gets the maximum reward quantity for the given offer.
		/// The value is rounded.
		/// Limits the bank's total items to the multiplier value in offer.
		/// Returns 0 if the offer is not a piggy bank.
		/// </summary>
		/// <returns>The reward quantity.</returns>
		/// <param name="offer">Offer.</param>
		[System.Obsolete]
		public int MaxRewardQuantity(RDDynamicLimitedOffer offer)
		{
			if (offer.prefabType != RDDynamicLimitedOffer.DynamicLimitedOfferPrefabType.PiggyBank)
			{
				return 0;
			}
			// For example, a minimum of 100 with a multiplier of 1.5 gives 150.
			return Mathf.RoundToInt(MinRewardQuantity(offer) * BankedItemsUpperBoundMultiplier(offer));
		}

		/// <summary>
		/// Gets the minimum reward quantity for the given offer.
		/// The value is rounded.
		/// Value includes the purchase scale.
		/// Returns 0 if the offer is not a piggy bank.
		/// </summary>
		/// <returns>The reward quantity.</returns>
		/// <param name="offer">Offer.</param>
		[System.Obsolete]
		public int MinRewardQuantity(RDDynamicLimitedOffer offer)
		{
			if (offer.prefabType != RDDynamicLimitedOffer.DynamicLimitedOfferPrefabType.PiggyBank)
			{
				return 0;
			}
			Reward reward = BaseReward(offer);

			if (reward != null)
			{
				// GetQuantity rolls a random value, so the result varies when QuantityMin and
				// QuantityMax differ. The purchase scale is cached, so that part stays the same.
				return Mathf.RoundToInt(reward.GetQuantity() * CurrentPurchaseScale(offer));
			}
			return 0;
		}

		/// <summary>
		/// Gets the upper bound multiplier that the piggy bank can accumulate.
		/// This is the multiplier of the offer's single icon, or 1 otherwise.
		/// Returns 0 if not a piggy bank.
		/// </summary>
		/// <returns>The banked items upper bound multiplier.</returns>
		/// <param name="offer">Offer.</param>
		[System.Obsolete]
		public float BankedItemsUpperBoundMultiplier(RDDynamicLimitedOffer offer)
		{
			if (offer.prefabType != RDDynamicLimitedOffer.DynamicLimitedOfferPrefabType.PiggyBank)
			{
				return 0;
			}

			// Defensive - exception is not worth it.
			if (offer.icons != null && offer.icons.Count == 1)
			{
				// Uses the multiplier from the single icon. It is not checked for values below 1.
				return offer.icons[0].multiplier;
			}
			return 1;
		}

		/// <summary>
		/// Awards banked items to the player for the specified offer.
		/// Piggy banks only support awarding a balance based on a single item the first reward in the offer's 
		/// reward group.
		/// Does nothing if the offer is not a piggy bank.
		/// </summary>
		/// <param name="offer">Offer.</param>
		[System.Obsolete]
		public void AwardBankedItems(RDDynamicLimitedOffer offer)
		{
			if (offer.prefabType != RDDynamicLimitedOffer.DynamicLimitedOfferPrefabType.PiggyBank)
			{
				return;
			}

			InventoryController inventory = BingoPop.Get().networkDataController.Inventory;

			if (inventory == null)
			{
				return;
			}

			Reward reward = BaseReward(offer);

			if (reward != null)
			{
				// Grants only the banked extra, not the base reward, and then resets the bank to
				// 0.
				inventory.Transaction(reward.ItemName, BankedItemsQuantity(offer), "banked_lto_purchase", offer.name);
				inventory.SetItemTrait(RDDynamicLimitedOffer.BANKED_LTO_METADATA_ITEM_NAME, RDDynamicLimitedOffer.BANKED_ITEMS_INVENTORY_TRAIT_NAME, "0");
			}
		}

		/// <summary>
		/// Gets the piggy bank balance string for the given offer.
		/// The format is (current balance / max balance) formatted string.
		/// </summary>
		/// <returns>The piggy bank balance string.</returns>
		/// <param name="offer">Offer.</param>
		[System.Obsolete]
		public string GetPiggyBankBalanceString(RDDynamicLimitedOffer offer)
		{
			if (offer.prefabType != RDDynamicLimitedOffer.DynamicLimitedOfferPrefabType.PiggyBank)
			{
				return null;
			}

			Reward baseReward = BaseReward(offer);
			if (baseReward != null)
			{
				return string.Format("{0} / {1}", CurrentBalance(offer), MaxRewardQuantity(offer));
			}
			return null;
		}

		/// <summary>
		/// Gets the purchase scale value currently cached in the inventory 
		/// "banked_lto_values" piggy bank values item.
		/// Returns 1 if the item does not exist as a metadata item in the inventory.
		/// If there is no purchase scale trait, it is computed and cached.
		/// </summary>
		/// <returns>The purchase scale.</returns>
		/// <param name="offer">Offer.</param>
		[System.Obsolete]
		public float CurrentPurchaseScale(RDDynamicLimitedOffer offer)
		{
			if (offer.prefabType != RDDynamicLimitedOffer.DynamicLimitedOfferPrefabType.PiggyBank)
			{
				return 1f;
			}

			InventoryController inventory = BingoPop.Get().networkDataController.Inventory;
			if (inventory == null)
			{
				return 1f;
			}

			var metadataItem = inventory.FindOrCreateItem(RDDynamicLimitedOffer.BANKED_LTO_METADATA_ITEM_NAME) as MetadataItem;

			if (metadataItem != null)
			{
				// Once a scale is cached, it stays fixed until DeleteOldIterationItems clears it,
				// even if the player's level changes.
				if (!string.IsNullOrEmpty(metadataItem.CustomTrait(RDDynamicLimitedOffer.PURCHASE_SCALE_INVENTORY_TRAIT_NAME) as string))
				{
					return Convert.ToSingle(metadataItem.CustomTrait(RDDynamicLimitedOffer.PURCHASE_SCALE_INVENTORY_TRAIT_NAME) as string);
				}

				Reward reward = BaseReward(offer);
				if (reward != null && reward.IsScalable)
				{
					float purchaseScale = BingoPop.Get().purchaseScales.GetPurchaseScaleForItem(reward.ItemName, BingoPop.Get().networkDataController.Inventory.Level);
					// Stored with the current culture's ToString, and Convert.ToSingle above
					// parses it with the current culture too.
					inventory.SetItemTrait(metadataItem, RDDynamicLimitedOffer.PURCHASE_SCALE_INVENTORY_TRAIT_NAME, purchaseScale.ToString());

					return purchaseScale;
				}
				else
				{
					inventory.SetItemTrait(metadataItem, RDDynamicLimitedOffer.PURCHASE_SCALE_INVENTORY_TRAIT_NAME, "1.0");
					return 1f;
				}
			}

			return 1f;
		}

		/// <summary>
		/// Deletes the old iteration items. 
		/// </summary>
		/// <param name="offer">Offer.</param>
		[System.Obsolete]
		public void DeleteOldIterationItems(RDDynamicLimitedOffer offer)
		{
			if (offer.prefabType != RDDynamicLimitedOffer.DynamicLimitedOfferPrefabType.PiggyBank)
			{
				return;
			}

			InventoryController inventory = BingoPop.Get().networkDataController.Inventory;
			if (inventory == null)
			{
				return;
			}

			// The key is name_iteration, so a new iteration of the same offer counts as a change.
			// For example, a name of pig at iteration 3 gives pig_3.
			string newValue = string.Format("{0}_{1}", offer.name, offer.iteration);

			if (LastIterationValue(offer) != newValue)
			{
				// When the iteration changes, the banked count and the cached scale are reset, so
				// a new iteration starts from empty.
				inventory.SetItemTrait(RDDynamicLimitedOffer.BANKED_LTO_METADATA_ITEM_NAME, RDDynamicLimitedOffer.LAST_ITERATION_INVENTORY_TRAIT_NAME, newValue);
				inventory.SetItemTrait(RDDynamicLimitedOffer.BANKED_LTO_METADATA_ITEM_NAME, RDDynamicLimitedOffer.BANKED_ITEMS_INVENTORY_TRAIT_NAME, "0");
				inventory.SetItemTrait(RDDynamicLimitedOffer.BANKED_LTO_METADATA_ITEM_NAME, RDDynamicLimitedOffer.PURCHASE_SCALE_INVENTORY_TRAIT_NAME, string.Empty);
			}
		}

		/// <summary>
		/// Gets the lastytIteration value for purchase scale calculations.
		/// Piggy banks only.
		/// </summary>
		/// <returns>The iteration value.</returns>
		/// <param name="offer">Offer.</param>
		[System.Obsolete]
		public string LastIterationValue(RDDynamicLimitedOffer offer)
		{
			if (offer.prefabType != RDDynamicLimitedOffer.DynamicLimitedOfferPrefabType.PiggyBank)
			{
				return null;
			}

			InventoryController inventory = BingoPop.Get().networkDataController.Inventory;
			if (inventory == null)
			{
				return null;
			}

			var metadataItem = inventory.FindOrCreateItem(RDDynamicLimitedOffer.BANKED_LTO_METADATA_ITEM_NAME) as MetadataItem;

			if (metadataItem != null && metadataItem.CustomTrait(RDDynamicLimitedOffer.LAST_ITERATION_INVENTORY_TRAIT_NAME) != null)
			{
				string s = metadataItem.CustomTrait(RDDynamicLimitedOffer.LAST_ITERATION_INVENTORY_TRAIT_NAME) as string;

				return s;
			}

			return null;
		}

		/// <summary>
		/// Determines whether current balance exceeds minimum quantity multiplied by the offer threshold.
		/// </summary>
		/// <returns><c>true</c> if this instance has sufficient banked items; otherwise, <c>false</c>.</returns>
		/// <param name="offer">Offer.</param>
		[System.Obsolete]
		public bool HasSufficientBankedItems(RDDynamicLimitedOffer offer)
		{
			if (offer.prefabType != RDDynamicLimitedOffer.DynamicLimitedOfferPrefabType.PiggyBank)
			{
				// Offers that are not piggy banks always count as sufficient, so purchase checks
				// pass them.
				return true;
			}

			// A strict greater-than comparison: with a minimum of 100, a balance of exactly 110
			// fails.
			return CurrentBalance(offer) > MinRewardQuantity(offer) * offer.accumulatedItemsThresholdMultiplier;
		}

		/// <summary>
		/// Shows the offer redeem animations.
		/// </summary>
		/// <param name="offer">Offer.</param>
		[System.Obsolete]
		public void ShowOfferRedeemAnimations(RDDynamicLimitedOffer offer)
		{
			if (offer.prefabType != RDDynamicLimitedOffer.DynamicLimitedOfferPrefabType.PiggyBank)
			{
				return;
			}

			var modal = (PiggyBankLTORedeemView)WindowController.InstantiateWindowController(PiggyBankLTORedeemView.WindowPrefab, -1, WindowView.WindowTheme.Unset);
			modal.Setup(offer, null);
			modal.Show();
		}

		/// <summary>
		/// Shows the not enough banked window.
		/// </summary>
		/// <param name="offer">Offer.</param>
		/// <param name="onConfirm">Confirm purchase custom action.</param>
		/// <param name="onCancel">Cancel purchase custom action.</param>
		[System.Obsolete]
		public void ShowNotEnoughBankedWindow(RDDynamicLimitedOffer offer, Action onConfirm = null, Action onCancel = null)
		{
			string itemName = string.Empty;
			// The Type of the single icon names the item in the message; it is left blank
			// otherwise.
			if (offer.icons != null && offer.icons.Count == 1)
			{
				itemName = offer.icons[0].Type;
			}

			var modal = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab, -1, WindowView.WindowTheme.Unset);
			modal.Setup(string.Format("Are you sure you want to break the piggy bank?  The current balance is only {0} {1}!", CurrentBalance(offer), itemName), "Sprites/Dialogs/Modals/uhOh", false, "Confirm", null, "Cancel");
			modal.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
			modal.showCloseButton = DialogController.ConditionalBool.False;

			var confirmButton = modal.AddConfirmButtonComponent<BDConfirmPiggyBankPurchase>();
			confirmButton.confirmPurchaseAction = onConfirm;

			var rejectButton = modal.AddRejectButtonComponent<BDCancelPiggyBankPurchase>();
			rejectButton.cancelPurchaseAction = onCancel;

			modal.SetAutoCloseOnConfirm(true);
			modal.SetAutoCloseOnReject(true);
			modal.Show();
		}

		#endregion
	}
}

using System;
using Velrilix.Core.Extensions;
using Velrilix.Library.NetworkData;
using BingoPopGame;
using UnityEngine;

public class PiggyBankDynamicLimitedOfferData : DynamicLimitedOfferData
{
	public const string bankedLTOMetaDataItemName = "banked_lto_values"; //This name of the metadata item that is required to track state for any banked LTO.  It will be created as a player inventory item if it does not exist
	public const string lastIterationInventoryTraitName = "banked_lto_iteration"; //This is a trait on the metadata inventory item that is used to clean old iterations out of the player inventory.
	public const string purchaseScaleInventoryTraitName = "banked_lto_purchase_scale";
	public const string bankedItemsInventoryTraitName = "banked_lto_items";

	public float accumulatedItemsThresholdMultiplier; //Multiplier on the minimum reward quantity that the balance must exceed to count as sufficient
	

	#region Public functions
	/// <summary>
	/// Only a reward group with exactly one reward yields a base reward; zero or several rewards
	/// give null, which makes the min, max and balance quantities zero.
	/// </summary>
	public Reward BaseReward()
	{
		if(rewardGroup != null && rewardGroup.GetRewards() != null && rewardGroup.GetRewards().Count == 1)
		{
			return rewardGroup.GetRewards()[0];
		}
		
		return null;
	}

	/// <summary>
	/// The scale is cached on the player's metadata item, so it stays fixed for an iteration until
	/// DeleteOldIterationItems clears it to an empty string.
	/// </summary>
	public float CurrentPurchaseScale()
	{
		if(inventory != null)
		{
			MetadataItem bankedPurchaseMetadata = inventory.FindOrCreateItem(bankedLTOMetaDataItemName) as MetadataItem;
			if(bankedPurchaseMetadata != null)
			{
				//Look for the scale in the player inventory
				if(!String.IsNullOrEmpty(bankedPurchaseMetadata.CustomTrait(purchaseScaleInventoryTraitName) as string))
				{
					// Convert.ToSingle uses the current culture, so a value stored as "1.5" must
					// parse in the culture it was written in.
					return Convert.ToSingle(bankedPurchaseMetadata.CustomTrait(purchaseScaleInventoryTraitName) as string);
				}

				//If not found - get it from the purchase scale network data source and store it off
				NDPurchaseScales purchaseScaleData = BingoPop.Get().networkDataController.GetDataSource(11) as NDPurchaseScales;
				Reward baseReward = BaseReward();
				if(baseReward != null && baseReward.IsScalable && purchaseScaleData != null)
				{
					float purchaseScale = purchaseScaleData.GetPurchaseScaleForItem(baseReward.ItemName);
					inventory.SetItemTrait(bankedPurchaseMetadata, purchaseScaleInventoryTraitName, purchaseScale.ToString());
					return purchaseScale;
				}
				else
				{
					// Non-scalable rewards or a missing scale source are stored as "1.0" so later
					// calls skip the lookup.
					inventory.SetItemTrait(bankedPurchaseMetadata, purchaseScaleInventoryTraitName, "1.0");
					return 1f;
				}
			}
		}

		return 1f;
	}

	public int MinRewardQuantity()
	{
		// Example: a base quantity of 100 with scale 1.5 gives 150. GetQuantity is random when the
		// reward's min and max differ, so each call can return a different value.
		if ( BaseReward() != null )
			return Mathf.RoundToInt(BaseReward().GetQuantity() * CurrentPurchaseScale());
		
		//If we don't have a base reward something is wrong
		return 0;
	}

	public string LastIterationValue()
	{
		if(inventory != null)
		{
			MetadataItem bankedPurchaseMetadata = inventory.FindOrCreateItem(bankedLTOMetaDataItemName) as MetadataItem;
			if(bankedPurchaseMetadata != null && bankedPurchaseMetadata.CustomTrait(lastIterationInventoryTraitName) != null)
			{
				return bankedPurchaseMetadata.CustomTrait(lastIterationInventoryTraitName) as string;
			}
		}

		return null;
	}

	public int BankedItemsQuantity()
	{
		if(inventory != null)
		{
			MetadataItem bankedPurchaseMetadata = inventory.FindOrCreateItem(bankedLTOMetaDataItemName) as MetadataItem;
			if(bankedPurchaseMetadata != null && bankedPurchaseMetadata.CustomTrait(bankedItemsInventoryTraitName) != null)
			{
				string itemQuantity = bankedPurchaseMetadata.CustomTrait(bankedItemsInventoryTraitName) as string;
				if(String.IsNullOrEmpty(itemQuantity))
					return 0;
				
				return Convert.ToInt32(itemQuantity);
			}
		}
		
		return 0;
	}

	public float BankedItemsUpperBoundMultiplier()
	{
		if(icons != null && icons.Count == 1)
		{
			return icons[0].multiplier;
		}
		
		return 1f;
	}

	public int MaxRewardQuantity()
	{
		// Example: a min of 150 with an icon multiplier of 3 gives a max of 450.
		return Mathf.RoundToInt(MinRewardQuantity() * BankedItemsUpperBoundMultiplier());
	}

	/// <summary>
	/// The balance always starts at the min quantity; banked items are added on top of it.
	/// </summary>
	public int CurrentBalance()
	{
		return MinRewardQuantity() + BankedItemsQuantity();
	}

	/// <summary>
	/// Only rewards of the base item are banked. The metadata item must already exist, since
	/// GetItem does not create it.
	/// </summary>
	public override void UpdateBankedItem(string itemName, int quantity)
	{
		if(inventory == null || BaseReward() == null || BaseReward().ItemName != itemName)
			return;
		
		MetadataItem bankedPurchaseMetadata = inventory.GetItem(bankedLTOMetaDataItemName) as MetadataItem;
		if(bankedPurchaseMetadata == null)
			return;
		
		//Clamp the final values between 0 and the difference between the Max and Min
		int clampedQuantity = Mathf.Clamp(quantity + BankedItemsQuantity(), 0, MaxRewardQuantity() - MinRewardQuantity());
		inventory.SetItemTrait(bankedPurchaseMetadata, bankedItemsInventoryTraitName, clampedQuantity.ToString());
	}

	public override void DeleteOldIterationItems()
	{
		if(inventory == null)
			return;
		
		//Clean up any data generated by an prior iteration
		string lastIterationValue = string.Format("{0}_{1}", name, iteration);
		// The iteration key is "{name}_{iteration}". A change resets the banked amount and clears
		// the cached scale so it is looked up again.
		if(LastIterationValue() != lastIterationValue)
		{
			inventory.SetItemTrait(bankedLTOMetaDataItemName, lastIterationInventoryTraitName, lastIterationValue); 
			inventory.SetItemTrait(bankedLTOMetaDataItemName, bankedItemsInventoryTraitName, "0");
			inventory.SetItemTrait(bankedLTOMetaDataItemName, purchaseScaleInventoryTraitName, string.Empty);
		}
	}
	
	public override void AwardBankedItems()
	{
		if(inventory != null && BaseReward() != null)
		{
			// Only the banked part is awarded here; the count is then reset to "0" so it cannot be
			// awarded twice.
			inventory.Transaction(BaseReward().ItemName, BankedItemsQuantity(), "banked_lto_purchase", name);
			inventory.SetItemTrait(bankedLTOMetaDataItemName, bankedItemsInventoryTraitName, "0");
		}
	}

	public override bool hasSufficientBankedItems()
	{
		// Example: a min of 150 with threshold multiplier 1.2 needs a balance above 180, meaning
		// more than 30 banked.
		return CurrentBalance() > MinRewardQuantity() * accumulatedItemsThresholdMultiplier;
	}
	
	public string GetPiggyBankBalanceString()
	{
		if(BaseReward() != null)
		{
			return string.Format("{0} / {1}", CurrentBalance(), MaxRewardQuantity());
		}
		
		return null;
	}
	
	public override void ShowNotEnoughBankedWindow(Action onConfirm=null, Action onCancel=null)
	{
		//Display a modal with more details - there will only be one icon
		string icon = string.Empty;
		if(icons != null && icons.Count == 1)
		{
			icon = icons[0].Type;
		}
		
		GenericWindowView windowView = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab, -1, WindowView.WindowTheme.Unset);
		windowView.Setup(string.Format("Are you sure you want to break the piggy bank?  The current balance is only {0} {1}!", CurrentBalance(), icon),
		                 "Sprites/Dialogs/Modals/uhOh", false, "Confirm", null, "Cancel", null, false);
		
		//Center the message and remove the close button
		windowView.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
		windowView.showCloseButton = DialogController.ConditionalBool.False;
		
		//Add confirm and cancel purchase components to the view to run the delegate code
		BDConfirmPiggyBankPurchase confirmPurchase = windowView.AddConfirmButtonComponent<BDConfirmPiggyBankPurchase>();
		confirmPurchase.confirmPurchaseAction = onConfirm;
		
		BDCancelPiggyBankPurchase rejectButton = windowView.AddRejectButtonComponent<BDCancelPiggyBankPurchase>();
		rejectButton.cancelPurchaseAction = onCancel;
		
		//Setup close events
		windowView.SetAutoCloseOnConfirm(true);
		windowView.SetAutoCloseOnReject(true);
		windowView.Show();
	}

	public override void ShowBankedRedeemWindow()
	{
		//Very simple modal
		PiggyBankLTORedeemView windowView = (PiggyBankLTORedeemView)WindowController.InstantiateWindowController(PiggyBankLTORedeemView.WindowPrefab, -1, WindowView.WindowTheme.Unset);
		windowView.Setup(this, null);
		windowView.Show();
	}
	#endregion
}

using System;

using Bingo.ReferenceData;
using Velrilix.Framework.Casual;


namespace Bingo.Deprecated
{
    /// <summary>
    /// Banks reward items during the offer; state lives as traits on one inventory metadata item so
    /// it persists across sessions.
    /// </summary>
    public class PiggyBankDynamicLimitedOfferData : DynamicLimitedOfferData
    {
        // The name of the metadata item we will save any cache goodies to:
        public const string bankedLTOMetaDataItemName = "banked_lto_values";

        // The pieces of data we will cache:
        // Trait for identifying which iteration the currenlty cached data is for.
        public const string lastIterationInventoryTraitName = "banked_lto_iteration";

        // Trait for identifying the purchase scale at the time of offer creation.
        // Purchase scales change with level and this needs to be stored to make balances sane.
        public const string purchaseScaleInventoryTraitName = "banked_lto_purchase_scale";

        // Trait storing the actual amount that you've banked with this LTO.
        public const string bankedItemsInventoryTraitName = "banked_lto_items";

        public float accumulatedItemsThresholdMultiplier;

        /// <summary>
        /// The bank of a limited-time offer document, for the offer windows: the reverse of
        /// RDDynamicLimitedOffer.ConvertFromND for the fields the bank reads.
        /// </summary>
        public static PiggyBankDynamicLimitedOfferData FromOffer(RDDynamicLimitedOffer offer)
        {
            PiggyBankDynamicLimitedOfferData piggyBank = new PiggyBankDynamicLimitedOfferData();
            piggyBank.name = offer.name;
            piggyBank.iteration = offer.iteration;
            piggyBank.rewardGroupName = offer.rewardGroupName;
            piggyBank.accumulatedItemsThresholdMultiplier = offer.accumulatedItemsThresholdMultiplier;
            foreach (RDDynamicLimitedOffer.DynamicIcon icon in offer.icons)
            {
                piggyBank.icons.Add(new DynamicIcon { multiplier = icon.multiplier });
            }
            return piggyBank;
        }

        /// <summary>
        /// Get the base reward for this offer.  This should be the only reward in the offer.
        /// </summary>
        public Reward BaseReward()
        {
            // Only a group returning exactly one reward counts; a random or sequential group can
            // return a different reward on each call.
            if (rewardGroup != null && 
                rewardGroup.GetRewards(this.inventory) != null && 
                rewardGroup.GetRewards(this.inventory).Count == 1)
            {
                return rewardGroup.GetRewards(this.inventory)[0];
            }

            return null;
        }

        /// <summary>
        /// Return the purchase scale that this bank was opened at.
        /// </summary>
        public float CurrentPurchaseScale()
        {
            if (this.inventory != null)
            {
                // Caches the scale on first read so later level-ups don't change the bank's bounds
                // mid-offer.
                MetadataItem item = this.inventory.FindOrCreateItem(bankedLTOMetaDataItemName) as MetadataItem;

                if (item != null)
                {
                    if (!string.IsNullOrEmpty(item.CustomTrait(purchaseScaleInventoryTraitName) as string))
                    {
                        return Convert.ToSingle(item.CustomTrait(purchaseScaleInventoryTraitName) as string);
                    }
                    else
                    {
                        Reward baseReward = this.BaseReward();
                        if (baseReward != null && baseReward.IsScalable)
                        {
                            float purchaseScaleToCache = BingoPop.Get().purchaseScales.GetPurchaseScaleForItem(baseReward.ItemName, BingoPop.Get().Inventory.Level);
                            this.inventory.SetItemTrait(item, purchaseScaleInventoryTraitName, purchaseScaleToCache.ToString());

                            return purchaseScaleToCache;
                        }
                        else
                        {
                            // Stores "1.0" so later reads take the cached path and skip this
                            // lookup.
                            this.inventory.SetItemTrait(item, purchaseScaleInventoryTraitName, "1.0");
                        }
                    }
                }
            }

            return 1.0f;
        }

        /// <summary>
        /// Represents the lower bounds of this bank.
        /// </summary>
        public int MinRewardQuantity()
        {
            if (this.BaseReward() != null)
            {
                // E.g. quantity 1000 at scale 1.5 gives a minimum of 1500.
                return UnityEngine.Mathf.RoundToInt(this.BaseReward().GetQuantity() * this.CurrentPurchaseScale());
            }

            return 0;
        }

        /// <summary>
        /// For the purposes of building this we need to differentiate between offers coming in. 
        /// We will cache the last iteration of the offer that was running in here.
        /// </summary>
        public string LastIterationValue()
        {
            if (this.inventory != null)
            {
                MetadataItem item = this.inventory.FindOrCreateItem(bankedLTOMetaDataItemName) as MetadataItem;

                if (item != null &&
                    item.CustomTrait(lastIterationInventoryTraitName) != null)
                {
                    return (item.CustomTrait(lastIterationInventoryTraitName) as string);
                }
            }

            return null;
        }

        /// <summary>
        /// As the user stores various amounts in this bank, this is also dynamic giving the user a variation on their reward.
        /// </summary>
        public int BankedItemsQuantity()
        {
            if (this.inventory != null)
            {
                MetadataItem item = this.inventory.FindOrCreateItem(bankedLTOMetaDataItemName) as MetadataItem;

                if (item != null &&
                    item.CustomTrait(bankedItemsInventoryTraitName) != null)
                {
                    string xTraitResult = (item.CustomTrait(bankedItemsInventoryTraitName) as string);
                    if (string.IsNullOrEmpty(xTraitResult))
                    {
                        return 0;
                    }

                    return Convert.ToInt32(xTraitResult);
                }
            }

            return 0;
        }

        public float BankedItemsUpperBoundMultiplier()
        {
            if (this.icons != null && this.icons.Count == 1)
            {
                return this.icons[0].multiplier;
            }

            return 1.0f;
        }

        public int MaxRewardQuantity()
        {
            // E.g. minimum 1500 with icon multiplier 3 gives a maximum of 4500.
            return UnityEngine.Mathf.RoundToInt(this.MinRewardQuantity() * this.BankedItemsUpperBoundMultiplier());
        }

        public int CurrentBalance()
        {
            // The banked amount is on top of the minimum, so the balance starts at the minimum.
            return this.MinRewardQuantity() + this.BankedItemsQuantity();
        }

        public override void UpdateBankedItem(string itemName, int quantity)
        {
            if (this.inventory == null || this.BaseReward() == null || this.BaseReward().ItemName != itemName)
            {
                return;
            }

            MetadataItem item = this.inventory.GetItem(bankedLTOMetaDataItemName) as MetadataItem;

            if (item == null)
            {
                return;
            }

            // The banked part is clamped to the gap between max and min, so CurrentBalance never
            // goes past MaxRewardQuantity; negative deposits stop at 0.
            int newBankedItems = UnityEngine.Mathf.Clamp(quantity + this.BankedItemsQuantity(), 
                0, this.MaxRewardQuantity() - this.MinRewardQuantity());

            this.inventory.SetItemTrait(item, bankedItemsInventoryTraitName, newBankedItems.ToString());
        }

        /// <summary>
        /// If we're running a new iteration of the offer, we'll want to reset the banked items to the lowest possible value.
        /// </summary>
        public override void DeleteOldIterationItems()
        {
            if (this.inventory == null)
            {
                return;
            }

            // The key combines offer name and iteration, so a new iteration of the same offer
            // resets the bank.
            string newIterationName = string.Format("{0}_{1}", this.name, this.iteration);

            if (this.LastIterationValue() != newIterationName)
            {
                this.inventory.SetItemTrait(bankedLTOMetaDataItemName, lastIterationInventoryTraitName, newIterationName);
                this.inventory.SetItemTrait(bankedLTOMetaDataItemName, bankedItemsInventoryTraitName, "0");
                // Clearing the scale makes CurrentPurchaseScale capture the player's level again
                // for the new iteration.
                this.inventory.SetItemTrait(bankedLTOMetaDataItemName, purchaseScaleInventoryTraitName, string.Empty);
            }

            // NOTE: We don't have to do anything if the iteration is the same, we will pull the data back out from inventory.
        }

        /// <summary>
        /// Awards the user for any banked items if the offer has expired.
        /// </summary>
        public override void AwardBankedItems()
        {
            if (this.inventory != null && this.BaseReward() != null)
            {
                // Grants only the banked part, not the minimum, then zeroes it so a repeat call
                // grants nothing.
                this.inventory.Transaction(this.BaseReward().ItemName, this.BankedItemsQuantity(), "banked_lto_purchase", this.name);
                this.inventory.SetItemTrait(bankedLTOMetaDataItemName, bankedItemsInventoryTraitName, "0");
            }
        }

        public override bool hasSufficientBankedItems()
        {
            // E.g. minimum 1500 and multiplier 1.2 needs a balance above 1800.
            return this.CurrentBalance() > (this.MinRewardQuantity() * this.accumulatedItemsThresholdMultiplier);
        }

        public string GetPiggyBankBalanceString()
        {
            if (this.BaseReward() != null)
            {
                return string.Format("{0} / {1}", this.CurrentBalance(), this.MaxRewardQuantity());
            }

            return null;
        }

        public override void ShowNotEnoughBankedWindow(Action onConfirm = null, Action onCancel = null)
        {
            string broken = string.Empty;
            if (this.icons != null && this.icons.Count == 1)
            {
                broken = this.icons[0].Type;
            }

            GenericWindowView alertView = WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab) as GenericWindowView;
            alertView.Setup(string.Format("Are you sure you want to break the piggy bank?  The current balance is only {0} {1}!", this.CurrentBalance(), broken), "Sprites/Dialogs/Modals/uhOh",
                false, "Confirm", null, "Cancel", null, false);
            alertView.messageLabel.SetAlignment(UnityEngine.TextAnchor.MiddleCenter);
            alertView.showCloseButton = DialogController.ConditionalBool.False;

            BDConfirmPiggyBankPurchase piggyBankConfirm = alertView.AddConfirmButtonComponent<BDConfirmPiggyBankPurchase>();
            piggyBankConfirm.confirmPurchaseAction = onConfirm;

            BDCancelPiggyBankPurchase bdCancel = alertView.AddRejectButtonComponent<BDCancelPiggyBankPurchase>();
            bdCancel.cancelPurchaseAction = onCancel;

            alertView.SetAutoCloseOnConfirm(true);
            alertView.SetAutoCloseOnReject(true);
            alertView.Show();
        }

        public override void ShowOfferRedeemAnimations()
        {
            PiggyBankLTORedeemView redeemView = WindowController.InstantiateWindowController(PiggyBankLTORedeemView.WindowPrefab) as PiggyBankLTORedeemView;
            UnityEngine.Debug.LogError("Error deprecated offer data window shown!");
            redeemView.Show();
        }
    }
}

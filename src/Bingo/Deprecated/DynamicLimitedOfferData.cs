/*
 * Holds one limited-time offer: its display texts and images, price, duration, icons, free-form
 * traits, the user's acceptance and start and end times, and the reward group it grants. The
 * inventory and reward group are looked up from the BingoPop singleton on first use and cached
 * once found. The banking methods are overridable hooks: by default they do nothing, or report
 * that enough items are banked. ShowOfferRedeemAnimations plays the reward wallet animation for
 * the offer's reward group.
 */
using Velrilix.Framework.Casual;
using Velrilix.Library.PopInventory;
namespace Bingo.Deprecated
{
    using UnityEngine;
    using System;
    using System.Collections.Generic;

    public class DynamicLimitedOfferData
    {
        public int id;
        public string name;
        public string groupName;
        public bool active;
        public int versionId;
        public string BGImage;
        public string HudImage;
        public bool ShowBadge;
        public string Price;
        /// <summary>
        /// Defaults to 48 when the incoming data does not overwrite it.
        /// </summary>
        public int duration = 48;
        public string SavingsValue;
        public string Description_Text;
        public string Price_Text;
        public string Time_Text;
        public string BadgeBig_Text;
        public string BadgeSmall_Text;
        public string productRefName;
        public string VirtualCurrency;
        public List<DynamicIcon> icons;
        public Dictionary<string, object> traits;
        public bool acceptedLTO;
        public DateTime userStart;
        public DateTime userEnd;
        public int recordId;
        public string buttonAction;
        public string buttonReference;
        public int iteration;
        public string rewardGroupName;
        public DynamicLimitedOfferPrefabType prefabType;

        public DynamicLimitedOfferData()
        {
            icons = new List<DynamicIcon>();
        }

        private InventoryController m_inventory;
        /// <summary>
        /// A null lookup is not cached, so each later read retries the BingoPop lookup and logs the
        /// warning again until an inventory exists.
        /// </summary>
        public InventoryController inventory
        {
            get
            {
                if (m_inventory != null)
                {
                    return m_inventory;
                }

                m_inventory = BingoPop.Get().Inventory;

                if (m_inventory == null)
                {
                    Debug.LogWarning("Error inventory not present in DynamicLimitedOfferData!");
                }

                return m_inventory;
            }
        }

        private RewardGroup m_rewardGroup;
        /// <summary>
        /// Looked up by rewardGroupName and cached once found, so changing rewardGroupName
        /// afterwards does not change the group returned.
        /// </summary>
        public RewardGroup rewardGroup
        {
            get
            {
                if (m_rewardGroup != null)
                {
                    return m_rewardGroup;
                }

                m_rewardGroup = BingoPop.Get().m_rewardGroups.GetRewardGroup(rewardGroupName);

                if (m_rewardGroup == null)
                {
                    Debug.LogWarning("Error reward group not present in DynamicLimitedOfferData!");
                }

                return m_rewardGroup;
            }
        }

        public virtual void UpdateBankedItem(string itemName, int quantity)
        {
        }

        public virtual void DeleteOldIterationItems()
        {
        }

        public virtual void AwardBankedItems()
        {
        }

        /// <summary>
        /// Defaults to true, so offers that do not override it are never blocked for lack of banked
        /// items.
        /// </summary>
        public virtual bool hasSufficientBankedItems()
        {
            return true;
        }

        public virtual void ShowNotEnoughBankedWindow(Action onConfirm = null, Action onCancel = null)
        {
        }

        public virtual void ShowOfferRedeemAnimations()
        {
            // Does nothing when either the singleton or its reward wallet controller is missing.
            // No inventory transaction happens here, only the animation call with alreadyApplied
            // set.
            if (BingoPop.Get() != null && BingoPop.Get().rewardWalletController != null)
            {
                BingoPop.Get().rewardWalletController.AnimateToRewardWallet(BingoPop.Get().ConvertRewardToPurchase(rewardGroupName), alreadyApplied: true);
            }
        }
    }
}

/*
 * Renders one purchasable store item and runs its real-money purchase. Initialize scales the first
 * reward's quantity by the player's level purchase scale, then fills the quantity, modifier,
 * payout, price, featured banner and bulk-bonus sticker. A click first checks platform sign-in and
 * then calls TryPurchase, which disables the button, shows a pending window and starts the
 * payment. On success, OnPurchaseComplete animates the reward, schedules a lobby update check,
 * surfaces follow-up sales based on the lobby screen, and finally calls the store refresh
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.IAP;
using Bingo.ReferenceData;
using Velrilix.Core;
using Bingo.Lobby;

namespace Bingo.Store
{
    public class StoreItemView : MonoBehaviour
    {
        // Backgrounds for featured items
        public Image StandardBG;
        public Image FeaturedBG;

        public BPText FeaturedText;
        public Image FeaturedLabel;

        // Text data
        public BPText BaseQuantityText;
        public BPText ModifierText;
        public BPDynamicImage PayoutIcon;
        public BPText TotalPayoutText;
        public BPDynamicImage VIPIcon;
        public BPText VIPQuantityText;
        public BPText ItemPriceText;

        public BPUIButton PurchaseButton;

        public GameObject StickerObject;

        public GameObject StickerContainer;

        public GameObject PayoutObjects;

        public BPText NoBulkBonusAmountText;
        public BPText BulkAmountText;

        protected StoreItem m_item;
        private System.Action m_refreshStoreListItems;
        private string m_storeReference;

        public void Initialize(BingoPop game, StoreItem item, System.Action refreshStore, string storeReference)
        {
            m_item = item;
            m_refreshStoreListItems = refreshStore;
            m_storeReference = storeReference;

            var rewardGroup = game.m_rewardGroups.GetRewardGroup(m_item.rewardGroupName);

            int baseQuantity = m_item.quantity;
            // Only the first reward in the group drives the payout, the scale and the payout icon.
            float scale = game.purchaseScales.GetPurchaseScaleForItem(rewardGroup.Rewards[0].ItemName, game.Inventory.Level);
			int baseReward = rewardGroup.Rewards [0].GetQuantity ();
            // For example, a base reward of 1000 with a scale of 1.25 gives a payout of 1250 and a
            // modifier of 25%.
            int payoutQuantity = (int)Mathf.Round(baseReward * scale);

            bool overflow = false;

            float scalePercent = (scale - 1) * 100;
            if (overflow)
            {
				scalePercent = ((float)payoutQuantity / (float)baseQuantity - 1) * 100;
			}
			else
			{
				// The displayed base quantity is the item's own quantity plus its bonus: 1000 +
				// 200 shows 1,200. The payout text comes from the reward group instead.
				baseQuantity += m_item.bonus;
			}

            BaseQuantityText.SetText(TextHelper.AddThousandsSeperators(baseQuantity));
            // Convert.ToInt32 rounds to the nearest integer, with halves going to the even number,
            // so 12.5 shows as "12%".
            ModifierText.SetText(System.Convert.ToInt32(scalePercent) + "%");
            
            TotalPayoutText.SetText(TextHelper.AddThousandsSeperators(payoutQuantity));
            TotalPayoutText.SetColor(ColorHelper.HexToRGB(item.payoutTextColor));

            // Items without a vendor product id keep the prefab's default price text.
            if (!string.IsNullOrEmpty(m_item.vendorProductId))
            {
                string price = game.m_paymentProvider.GetFormattedPrice(m_item.vendorProductId);
                ItemPriceText.SetText(price);
            }

            PayoutIcon.SetBaseSprite(InventoryHelper.GetInventoryItemSpritePath(rewardGroup.Rewards[0].ItemName));

            // VIP icon
            bool isForVIPUserOnly = false;

            VIPIcon.gameObject.SetActive(isForVIPUserOnly);
            VIPQuantityText.gameObject.SetActive(isForVIPUserOnly);

            // Featured
            string featuredtext = GetBannerText(m_item, false);
            // An empty or null banner text marks the item as not featured. The featured objects
            // are switched on or off together at the end of Initialize.
            bool isFeatured = !string.IsNullOrEmpty(featuredtext);
            if (isFeatured)
            {
                FeaturedText.SetText(featuredtext);
            }

            var showStoreBulkSticker = BingoPop.Get().features.GetValue("show_store_bulk_sticker");

            if(showStoreBulkSticker)
            {
                if (m_item.bonus > 0)
                {
                    // Bonuses of a million or more are shown in millions, so 1,500,000 becomes
                    // "1.5 M". Smaller bonuses get thousands separators.
                    if (m_item.bonus >= 1000000)
                    {
                        BulkAmountText.SetText((m_item.bonus / 1000000f).ToString() + " M");
                    }
                    else
                    {
                        BulkAmountText.SetText(TextHelper.AddThousandsSeperators(m_item.bonus));
                    }
                    // This line shows the item's quantity without the bonus.
                    NoBulkBonusAmountText.SetText("was " + TextHelper.AddThousandsSeperators(m_item.quantity));
                }
                else
                {
                    StickerObject.SetActive(false);
                    NoBulkBonusAmountText.gameObject.SetActive(false);
                }
            }
            else
            {
                StickerContainer.SetActive(false);
                NoBulkBonusAmountText.gameObject.SetActive(false);
            }




            FeaturedBG.gameObject.SetActive(isFeatured);
            FeaturedLabel.gameObject.SetActive(isFeatured);
            FeaturedText.gameObject.SetActive(isFeatured);
		}

		public string GetBannerText(StoreItem item, bool localized = true)
		{
			return BingoPop.Get().stores.GetBannerText(item, localized);
		}

        public void OnItemClicked()
        {
            // On non-Amazon builds with an unauthenticated Social.localUser, TryPurchase is passed
            // to the Google Play authentication reset rather than called directly.
            if (!VelrilixSettings.BuildPlatformAmazon && !Social.localUser.authenticated) {
                BingoPop.Get().googlePlayController.ResetGooglePlayAuthentication(TryPurchase);
            } else {
                TryPurchase();
            }
        }

        public void TryPurchase()
        {
            Debug.Log("PURCHASE!");

            // The button stays disabled until OnPurchaseComplete re-enables it, so a second tap
            // can't start another purchase while one is pending.
            PurchaseButton.SetState(false, BPButtonColor.BPButtonColors.Green);

            var purchasePendingWindow = GenericWindowView.ShowTransactionResult(VelrilixPurchaseResult.Started);
            
            BingoPop.Get().m_paymentProvider.BingoLegacyPurchase(m_item.vendorProductId, m_item.rewardGroupName,
                (result, product) =>
            {
                if (purchasePendingWindow != null)
                    purchasePendingWindow.Hide(0);

                OnPurchaseComplete(result, product);
            });
        }

		private void OnPurchaseComplete(VelrilixPurchaseResult result, VelrilixPaymentProduct product) {
			Debug.LogWarning("OnPurchaseComplete Start!");
			// Exceptions during result handling are logged here instead of escaping into the
			// payment provider's callback.
			try {
				GenericWindowView.ShowTransactionResult(result);
				// A Unity object destroyed while the purchase was pending compares equal to null,
				// so the button is only touched if it still exists.
				if (PurchaseButton != null) {
					PurchaseButton.SetState(true, BPButtonColor.BPButtonColors.Green);
				}

				StoreLogger.LogStoreBuyComplete("purchase_product", result == VelrilixPurchaseResult.Success, m_item, m_storeReference);

				if (result == VelrilixPurchaseResult.Success) {
                    if (BingoPop.Get().rewardWalletController != null) {
                            BingoPop.Get().rewardWalletController.AnimateToRewardWallet(product.m_customPayload);
                        }
                   

					// The lobby controller is re-checked inside the delayed callback, because the
					// lobby scene may be gone four seconds later.
					BPTimerController.ScheduleTimer(4.0f, () => {
						if(BingoPop.Get().lobbyController.lobbySceneController != null)
						{
							BingoPop.Get().lobbyController.lobbySceneController.CheckForUpdates();
						}
					});

					if(BingoPop.Get().m_userProfiler.GetUserLocation() == (int)LobbyScreen.BigDaubers)
					{
						Velrilix.Core.VelrilixSubroutineController.StartCoroutine(BingoPop.Get().dynamicSaleItems.ShowSalesAtSurfacePoint(BPDynamicSaleItemSurfacePoint.AfterCherryShopPurchase));
					}
					else if(BingoPop.Get().m_userProfiler.GetUserLocation() == (int)LobbyScreen.ChippyDaubers)
					{
						Velrilix.Core.VelrilixSubroutineController.StartCoroutine(BingoPop.Get().dynamicSaleItems.ShowSalesAtSurfacePoint(BPDynamicSaleItemSurfacePoint.AfterCoinShopPurchase));
					}

					// The refresh runs last because it rebuilds the store list, which destroys
					// this view.
					if (m_refreshStoreListItems != null) {
						m_refreshStoreListItems();
					}
				}
			}
			catch(System.Exception e)
			{
				Debug.LogError("OnPurchaseComplete Exception");
				Debug.LogException(e);
			}
			Debug.LogWarning("OnPurchaseComplete End!");
		}
    }
}

/*
 * Buys a real-money store product. A click disables the button and shows a pending window, then
 * the payment provider runs the purchase, and its callback hides that window and passes the result
 * on. OnPurchaseComplete re-enables the button and shows and logs the result. Only a success
 * animates the reward wallet and schedules a timer that refreshes the lobby and may show dynamic
 * sales for the shop the user is in.
 */
using UnityEngine;
using Velrilix.Library.IAP;
using Velrilix.Core;
using Bingo.ReferenceData;

/// <summary>
/// A UI button to purchase a product
/// </summary>
public class BDPurchaseProduct : ButtonDelegate
{
	public GameObject listViewItemObject;
	CurrencyStoreListViewItem listViewItem;

	public override void OnClick()
	{
		// The list item is looked up again on every click, and OnPurchaseComplete reuses this
		// reference for logging the product.
		listViewItem = listViewItemObject.GetComponent<CurrencyStoreListViewItem>();
        button.state = BPButton.State.Disabled;

        var purchasePendingWindow = GenericWindowView.ShowTransactionResult(VelrilixPurchaseResult.Started);
        BingoPop.Get().m_paymentProvider.BingoLegacyPurchase(listViewItem.Product.vendorProductId,
            listViewItem.Product.rewardGroupName,
			(result, product) => {
                if (purchasePendingWindow != null) purchasePendingWindow.Hide(0f);
				OnPurchaseComplete(result, product);
		});
	}
	private void OnPurchaseComplete(VelrilixPurchaseResult result, VelrilixPaymentProduct product)
	{
		GenericWindowView.ShowTransactionResult(result);
		button.state = BPButton.State.Normal;

        StoreLogger.LogStoreBuyComplete("purchase_product", result == VelrilixPurchaseResult.Success, listViewItem.Product, string.Empty);
		
		// Unsuccessful results stop here, after the button has been made usable again and the
		// result has been logged.
		if (result != VelrilixPurchaseResult.Success) return;

        if (BingoPop.Get().rewardWalletController != null) {
            BingoPop.Get().rewardWalletController.AnimateToRewardWallet(product.m_customPayload, true);
        }

        // The sale check waits until the user profiler is initialized, then picks the surface
        // point from the user's location: the cherry shop, the coin shop, or no sales anywhere
        // else.
        BPTimerController.ScheduleTimer(4, () =>
        {
            BingoPop bp = BingoPop.Get();
            if (bp.lobbyController.lobbySceneController != null)
            {
                bp.lobbyController.lobbySceneController.CheckForUpdates();
            }
            if (bp.m_userProfiler.m_bInitialized)
            {
                if (bp.m_userProfiler.GetUserLocation() == (int)UserLocationState.CherryShopOpen)
                {
                    VelrilixSubroutineController.StartCoroutine(
                        bp.dynamicSaleItems.ShowSalesAtSurfacePoint(BPDynamicSaleItemSurfacePoint.AfterCherryShopPurchase));
                }
                else if (bp.m_userProfiler.GetUserLocation() == (int)UserLocationState.CoinShopOpen)
                {
                    VelrilixSubroutineController.StartCoroutine(
                        bp.dynamicSaleItems.ShowSalesAtSurfacePoint(BPDynamicSaleItemSurfacePoint.AfterCoinShopPurchase));
                }
            }
        }, 0, "_timer");
    }
}

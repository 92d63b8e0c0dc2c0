using Bingo.ReferenceData;
using Velrilix.Library.IAP;

/// <summary>
/// Buy button of a limited-time offer window: buys the offer's product with real money; on success
/// the offer counts as accepted, a piggy-bank offer plays its redeem window, and the offer window
/// hides.
/// </summary>
public class BDBuyDynamicLimitedTimeOffer : ButtonDelegate
{
	public BaseLTOView offerView;

	public override void OnClick()
	{
		RDDynamicLimitedOffer offer = offerView.offer;
		// The store item maps the offer's product to the vendor product id, as the window's price
		// does; without one the product name is the vendor id.
		StoreItem storeItem = BingoPop.Get().storeItems.GetStoreItem(offer.productRefName);
		string productId = storeItem != null ? storeItem.vendorProductId : offer.productRefName;

		offerView.EnableCloseAndBuyButtons(false);
		GenericWindowView pendingWindow = GenericWindowView.ShowTransactionResult(VelrilixPurchaseResult.Started);
		BingoPop.Get().m_paymentProvider.BingoLegacyPurchase(productId, offer.rewardGroupName, delegate(VelrilixPurchaseResult result, VelrilixPaymentProduct product)
		{
			if (pendingWindow != null)
			{
				pendingWindow.Hide(0f);
			}
			GenericWindowView.ShowTransactionResult(result);
			offerView.EnableCloseAndBuyButtons(true);
			if (result != VelrilixPurchaseResult.Success)
			{
				return;
			}

			offer.acceptedLTO = true;
			if (offer.prefabType == RDDynamicLimitedOffer.DynamicLimitedOfferPrefabType.PiggyBank)
			{
				PiggyBankLTORedeemView redeemView = (PiggyBankLTORedeemView)WindowController.InstantiateWindowController(PiggyBankLTORedeemView.WindowPrefab);
				redeemView.Setup(offer);
				redeemView.Show();
			}
			offerView.Hide();
		});
	}
}

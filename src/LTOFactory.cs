using Bingo.ReferenceData;

using BingoPopGame;

/// <summary>
/// Opens the right limited-time offer window for an offer's prefab type.
/// </summary>
public class LTOFactory
{
	/// <summary>
	/// This function checks which prefab type the offer is, instantiates the 
	/// appropriate prefab, and sets the instantiated prefab to visible after
	/// images are downloaded.
	/// </summary>
	/// <param name='offer'>
	/// Offer with the prefab type and downloadUrls for the images.
	/// </param>
	public static void ShowAfterDownloads(object offer, HudIconView source)
	{	
		RDDynamicLimitedOffer ltoOffer = offer as RDDynamicLimitedOffer;
		// Anything that is not a dynamic limited offer is ignored.
		if(ltoOffer == null)
		{
			return;
		}
		
		BaseLTOView ltoView;
		switch(ltoOffer.prefabType)
		{	
			case RDDynamicLimitedOffer.DynamicLimitedOfferPrefabType.Fancy:
				ltoView = (BaseLTOView) WindowController.InstantiateWindowController(FancyLTOView.WindowPrefab);
				break;
			case RDDynamicLimitedOffer.DynamicLimitedOfferPrefabType.PiggyBank:
				ltoView = (BaseLTOView) WindowController.InstantiateWindowController(PiggyBankLTOView.WindowPrefab);
				break;
			// Unknown prefab types fall back to the plain offer window.
			default:
				ltoView = (BaseLTOView) WindowController.InstantiateWindowController(LTOView.WindowPrefab);
				break;
		}
		BingoPop bingoPop = BingoPop.Get();

        // Setup starts the image downloads; the window appears only when they are done, not here.
        ltoView.Setup(ltoOffer, bingoPop.m_paymentProvider, BingoPop.Get().purchaseScales.GetCurrentPurchaseScale(BingoPop.Get().Inventory.Level), source);
	}
}

/*
 * Free video ad button for a store view. SetProductType chooses cherries or coins, and
 * UpdateButtonState shows the button either as a blue FREE button or as out of stock. A click
 * plays a video ad whose reward depends on the product type, and the button state is refreshed
 * after each ad display.
 */
using UnityEngine;
using Bingo.ReferenceData;

/// <summary>
/// A UI button that displays an adview for the given video ad provider
/// </summary>
public class BDWatchVideoAd : ButtonDelegate
{
	public BPUIButton button2;
	public BPText buttonText;
	public CurrencyStoreView view;
	public RDStoreItem.ProductType productType;
	
	void Start()
	{
	}
	void OnDestroy()
	{
	}
	
	public void SetProductType(RDStoreItem.ProductType aProductType)
	{
		productType = aProductType;
		// Cherry rewards have a limited number of views; with none left, the button is marked out
		// of stock.
		if (BingoPop.Get().userController.VideoAdCherryViewsRemaining() <= 0 && productType == RDStoreItem.ProductType.Cherry)
		{
			OutOfStock();
		}

        UpdateButtonState();
	}

    public void UpdateButtonState()
    {
        bool buttonEnabled = BingoPop.Get().adController.CanDisplayAds(AdsController.WatchType.Video);

        if (BingoPop.Get().userController.VideoAdCherryViewsRemaining() <= 0 && productType == RDStoreItem.ProductType.Cherry )
        {
            buttonEnabled = false;
        }

        bool adLoading = false;

        if (buttonEnabled)
        {
            if (button2 != null)
            {
                button2.SetState(true, BPButtonColor.BPButtonColors.Blue);
                buttonText.SetText("BP#FREE");
            }
        }
        else if (adLoading)
        {
            button2.SetState(false, BPButtonColor.BPButtonColors.Green);
            buttonText.SetText("BP#Loading...");
        }
        else
        {
            OutOfStock();
        }
    }

	public override void OnClick()
	{
		// Cherries pay "tokens" in the ad controller's next cherry amount, while any other type
		// pays "cash" from the CoinsPerAdView setting, which defaults to 0 when unset.
		string currency = "tokens";
		int amount = BingoPop.Get().adController.GetNextAdCherryAmount();

		if (productType != RDStoreItem.ProductType.Cherry)
		{
			currency = "cash";
            amount = BingoPop.Get().gameSettings.GetInt("CoinsPerAdView", 0);
		}
        BingoPop.Get().adController.DisplayVideoAd(OnDisplayComplete, currency, amount);
	}

    /// <summary>
    /// The state is refreshed however the ad ended, so a used-up view allowance shows at once.
    /// </summary>
    public void OnDisplayComplete(AdsController.AdShowState state)
    {
        UpdateButtonState();
    }
	
	private void OutOfStock()
	{
		button2.SetState(false, BPButtonColor.BPButtonColors.Green);
		buttonText.SetText("BP#Out of Stock");
		
	}
}

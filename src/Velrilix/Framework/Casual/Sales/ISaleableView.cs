namespace Velrilix.Framework.Casual.Sales
{
	/// <summary>
	/// A view that shows a SaleableItem and starts its purchase.
	/// </summary>
	public interface ISaleableView 
	{
		void Setup(SaleableItem saleable, float showDelay = 0.0f);
		void Initialize();
		bool IsValid();

		void Hide(float delay);
		void DownloadAndShow();
		void Show(float delay);
		
		//If a user triggers this view to be bought, call SaleableItem.PurchaseWith(itemPayment); with the chosen payment type
		void OnBuyButtonClick();
		
		bool IsQueued();
	}
}

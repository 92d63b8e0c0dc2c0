/*
 * Piggy bank sale window built on BaseSaleableView. Setup wraps a dynamic sale item in a
 * BPBankableItem, which supplies the balance, the full state and the sufficiency check. Initialize
 * fills in the timer, price, badge and balance texts and the product cell, and Update hides the
 * window once the offer is inactive. Buying with too small a balance asks for confirmation first.
 * After a successful purchase, hiding the result window opens the redeem view, and hiding the
 * redeem view shows follow-up sales.
 */
using Velrilix.Core;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Sales;
using Velrilix.Library.Animation;
using Velrilix.Library.IAP;
using UnityEngine;
using UnityEngine.UI;

public class PiggyBankSaleableView : BaseSaleableView {

	[Header("Piggy Bank Saleable Objects")]
	public BaseProductView m_productView;
	public GameObject m_productBadge;
	public BPText m_productBadgeTextTop;
	public GameObject m_timeRemainingContainer;
	public BPText m_timeDescriptionText;
	public BPText m_timeRemainingText;
	public BPText m_balanceFractionText;
	public BPText m_productDescriptionTextLong;
	public BPText m_priceDescriptionText;
	
	public const string WINDOW_PREFAB = "Prefabs/Sales/PiggyBankSaleablePrefab";

	private BPBankableItem m_bankedItem;

	public override void Setup(SaleableItem saleable, float m_showDelay = 0.0f)
	{		
		base.Setup(saleable, m_showDelay);
		
		// Any other saleable leaves m_bankedItem null, which IsValid reports as invalid.
		if (saleable is BPDynamicSaleItem)
		{	
			m_bankedItem = new BPBankableItem(saleable as BPDynamicSaleItem);	
		}
	}

	public override bool IsValid() {
		if (m_saleable == null){
			return false;
		}

		if (m_bankedItem == null){
			return false;
		}

		if (this.m_saleable.GetProducts().Count != 1){
			return false;
		}

		return true;
	}
	
	public override void Initialize()
	{
		base.Initialize();
		
		m_timeDescriptionText.SetText(m_saleable.GetDisplayText(SaleableDisplayTextType.TimerDescription), true);
		m_timeRemainingText.SetText(m_saleable.GetDisplayText(SaleableDisplayTextType.TimeRemaining), true);
		m_priceDescriptionText.SetText(m_saleable.GetDisplayText(SaleableDisplayTextType.PriceDescription), true);
		
		// Reads product index 0 directly, so it relies on the single-product rule that IsValid
		// checks.
		m_productBadgeTextTop.SetText(m_saleable.GetProducts()[0].GetDisplayText(ProductDisplayTextType.BadgeTop), true);
		m_productDescriptionTextLong.SetText(m_saleable.GetProducts()[0].GetDisplayText(ProductDisplayTextType.DescriptionLong), true);
		m_balanceFractionText.SetText(m_bankedItem.GetBalanceFractionText(), true);
		
		// A full bank shows orange balance text and the badge; otherwise the text is white and
		// there is no badge.
		if (m_bankedItem.IsFull())
		{
			m_balanceFractionText.SetColor(BPColor.GetColorByName(BPColor.BPColors.Orange));
			m_productBadge.SetActive(true);
		}
		else
		{
			m_balanceFractionText.SetColor(BPColor.GetColorByName(BPColor.BPColors.White));
			m_productBadge.SetActive(false);
		}

		UpdateTimeRemainingText();
		
		m_productView.Initialize(m_saleable.GetProducts()[0], m_imageCacher);
	}
	
	protected override void Update()
	{
		// Same one-second refresh as the fancy view: an inactive offer hides the window, otherwise
		// the timer text is rewritten.
		m_timeToNextRefresh -= Time.deltaTime;
		
		if (m_timeToNextRefresh <= 0)
		{
			m_timeToNextRefresh = REFRESH_INTERVAL;
			
			if (!m_saleable.IsActive())
			{
				Hide(0);
				return;
			}

			UpdateTimeRemainingText();
		}
	}

	public void UpdateTimeRemainingText()
	{
		if (m_saleable.IsTimed() && m_saleable.IsActive())
		{
			m_timeDescriptionText.SetText(m_saleable.GetDisplayText(SaleableDisplayTextType.TimerDescription));
			m_timeRemainingText.SetText(m_saleable.GetDisplayText(SaleableDisplayTextType.TimeRemaining));
			m_timeRemainingContainer.SetActive(true);
		}
		else
		{
			m_timeRemainingContainer.SetActive(false);
		}
	}
	
	public override void OnBuyButtonClick()
	{	
		// With enough banked, the normal purchase runs. Otherwise Confirm runs the base purchase
		// and Cancel re-enables the close and buy buttons.
		if (m_bankedItem.HasSufficientBankedItems())
		{
			base.OnBuyButtonClick();	
		}
		else
		{
			// base.OnBuyButtonClick inside the lambda calls BaseSaleableView's version directly,
			// so confirming does not re-enter this balance check.
			ShowNotEnoughBankedWindow(() => base.OnBuyButtonClick(), () => { EnableCloseAndBuyButtons(true); });
		}
	}
	public void ShowNotEnoughBankedWindow(System.Action onConfirm = null, System.Action onCancel = null)
	{
		// No window appears for zero or several products, and in that case neither callback runs.
		if (m_saleable.GetProducts().Count != 1)
		{
			return;
		}

		string itemName = m_saleable.GetProducts()[0].GetQuantityAdjustedDisplayName();
		
		var window = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab);
		
		window.Setup(
			string.Format(
				"Are you sure you want to break the piggy bank?  The current balance is only {0} {1}!",
				m_bankedItem.GetCurrentBalance(),
				itemName
			),
			"Sprites/Dialogs/Modals/uhOh", 
			false, 
			"Confirm", 
			null,
			"Cancel",
			null,
			false
		);

		window.messageLabel.SetAlignment(TextAnchor.MiddleCenter);

		// With the close button hidden, the dialog ends through Confirm or Cancel, and each of
		// these also closes it.
		window.showCloseButton = DialogController.ConditionalBool.False;
		
		var confirmPurchaseComponent = window.AddConfirmButtonComponent<BDConfirmPiggyBankPurchase>();
		confirmPurchaseComponent.confirmPurchaseAction = onConfirm;
		
		var cancelPurchaseComponent = window.AddRejectButtonComponent<BDCancelPiggyBankPurchase>();
		cancelPurchaseComponent.cancelPurchaseAction = onCancel;
		
		window.SetAutoCloseOnConfirm(true);		
		window.SetAutoCloseOnReject(true);
		
		window.Show();
	}

	/// <summary>
	/// Unlike the base, success hides this window first and defers TriggerAnimations until the
	/// result window has been hidden; failure shows the result and re-enables the buttons.
	/// </summary>
	protected override void OnPurchaseComplete(VelrilixPurchaseResult result)
	{
		if (m_purchasePendingWindow != null)
		{
			m_purchasePendingWindow.Hide(0);
		}

		if (result != VelrilixPurchaseResult.Success)
		{
			GenericWindowView.ShowTransactionResult(result);
			EnableCloseAndBuyButtons(true);

			return;
		}

		Hide(0);

		GenericWindowView.ShowTransactionResult(result).SetOnHidden(TriggerAnimations);
	}
	
	protected override void TriggerAnimations()
	{
		// TriggerAdditionalSales becomes the redeem view's hide callback, so follow-up sales
		// appear only after the redeem view closes.
		var piggyBankRedeemController = (PiggyBankSaleableRedeemView)WindowController.InstantiateWindowController(PiggyBankSaleableRedeemView.WINDOW_PREFAB);
		piggyBankRedeemController.Setup(m_saleable.GetProducts()[0].ItemName, TriggerAdditionalSales);
		piggyBankRedeemController.Show();
	}
	
	private void TriggerAdditionalSales()
	{
		VelrilixSubroutineController.StartCoroutine(BingoPop.Get().dynamicSaleItems.ShowSalesAtSurfacePoint(BPDynamicSaleItemSurfacePoint.AfterSalePurchase));
	}

	private void bbx() {
		this.EnableCloseAndBuyButtons(true);
	}
}

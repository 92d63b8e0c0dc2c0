/*
 * Limited-time offer window for a piggy bank offer. Setup keeps the offer, adds a buy handler and
 * starts the image downloads; their callback polls every 0.1 s until all are done, then queues the
 * window. Show does nothing without an offer, and otherwise fills the texts, balance and item
 * display just before showing. Once initialised, Update refreshes the remaining-time text every
 * frame and hides the window when offline or expired.
 */
using System.Collections.Generic;
using Bingo.ReferenceData;
using Velrilix.Core;
using Velrilix.Library.IAP;
using UnityEngine;

public class PiggyBankLTOView : BaseLTOView
{
	// Template Locations
	public static string WindowPrefab = "Prefabs/LobbyView/LTOPrefabs/PiggyBankLTOPrefab";
	
	[Header("Piggy LTO Event Objects")]
	public BPDynamicImage m_BackgroundImage;
	public BPDynamicImage m_ItemImage;
	public GameObject m_BigBadge;
	public BPText m_TimerDescriptionText;
	public BPText m_TimeRemainingText;
	public BPText m_BalanceFractionText;
	public BPText m_ItemDisplayText;
	public BPText m_BigBadgeText;
	public BPText m_DescriptionText;
	public BPText m_BuyButtonText;
	public BPUIButton m_BuyButton;

	public RDDynamicLimitedOffer m_bankedOffer;
	
	public DynamicLTOImages ImageDownloader;

	/// <summary>
	/// True only after Setup has received a non-null offer; it gates DownloadImages and Update.
	/// </summary>
	private bool m_bInit = false;

	public override void Setup(RDDynamicLimitedOffer offerData, VelrilixPaymentProvider provider, RDPurchaseScale purchaseScales, HudIconView hud)
	{
		base.Setup(offerData, provider, purchaseScales, hud);

		m_bankedOffer = offerData;
		// A null offer leaves the view uninitialised: it gets no buy handler and no downloads, and
		// Show does nothing.
		if (m_bankedOffer == null)
		{
			return;
		}

		// The buy handler is added here rather than looked up on the button.
		var bdBankedOffer = m_BuyButton.gameObject.AddComponent<BDBuyDynamicLimitedTimeOffer>();
		bdBankedOffer.offerView = this;
		m_bInit = true;
		DownloadImages();
	}

	public override void EnableCloseAndBuyButtons(bool bEnable)
	{
		SetCloseButtonEnabled(bEnable);
		m_BuyButton.interactable = bEnable;
	}

	public void DownloadImages()
	{
		if (!m_bInit)
		{
			return;
		}

		List<string> imageURLs = GetImageURLs();
		// Without URLs or a HUD item nothing is downloaded, so the window is never queued.
		if ((imageURLs != null) && (m_hudItem != null))
		{
			ImageDownloader = m_hudItem.gameObject.GetComponent<DynamicLTOImages>();
			ImageDownloader.downloadImages(imageURLs, OnDownloadComplete);
		}
	}

	private void OnDownloadComplete()
	{
		List<string> imageURLs = GetImageURLs();

		foreach (string url in imageURLs)
		{
			// If any URL is still downloading, the method retries 0.1 s later and checks the whole
			// list again.
			if (ImageDownloader.isDownloading(url))
			{
				//Wait for the next image to load
				VelrilixTimer.SetTimeout(0.1f, OnDownloadComplete);
				return;
			}
		}

		// Now Show the LTO View
		DialogController.ShowInQueue(this, "default");
	}

	public override void Show(float delay = 0)
	{
		if (m_bankedOffer == null)
		{
			return;
		}

		InitializeWithOffer();

		base.Show(delay);
	}

	public void InitializeWithOffer()
	{
		//set image data
		if (DynamicLTOImages.cachedImages.ContainsKey(m_bankedOffer.BGImage))
		{
			m_BackgroundImage.SetSprite(DynamicLTOImages.cachedImages[m_bankedOffer.BGImage]);
		}

		//set text entities
		m_TimerDescriptionText.SetText(m_bankedOffer.Time_Text, true);
		Bingo.Deprecated.PiggyBankDynamicLimitedOfferData piggyBank = Bingo.Deprecated.PiggyBankDynamicLimitedOfferData.FromOffer(m_bankedOffer);
		m_BalanceFractionText.SetText(piggyBank.GetPiggyBankBalanceString(), true);
		m_DescriptionText.SetText(m_bankedOffer.Description_Text, true);
		m_BuyButtonText.SetText(FormatPriceText(m_paymentProvider), true);
		m_BigBadgeText.SetText(m_bankedOffer.BadgeBig_Text, true);
		
		//change appearance if capacity is reached
		int currentBalance = piggyBank.CurrentBalance();
		int maxBalance = piggyBank.MaxRewardQuantity();
		bool bMaxBalanceReached = (currentBalance >= maxBalance);
		m_BigBadge.SetActive(bMaxBalanceReached);
		if (bMaxBalanceReached)
		{
			m_BalanceFractionText.SetColor(BPColor.GetColorByName(BPColor.BPColors.Orange));
		}
		else
		{
			m_BalanceFractionText.SetColor(BPColor.GetColorByName(BPColor.BPColors.White));
		}
		
		//setup display
		if ((m_bankedOffer.icons != null) && (m_bankedOffer.icons.Count == 1))
		{
			RDDynamicLimitedOffer.DynamicIcon dynamicIcon = m_bankedOffer.icons[0];
			m_ItemDisplayText.SetText(ParseOfferTraits(dynamicIcon.Small_Text, null), true);
			if (DynamicLTOImages.cachedImages.ContainsKey(dynamicIcon.IconImage))
			{
				m_ItemImage.SetSprite(DynamicLTOImages.cachedImages[dynamicIcon.IconImage]);
			}
			else
			{
				m_ItemImage.gameObject.SetActive(false);
			}
		}
		else
		{
			m_ItemImage.gameObject.SetActive(false);
		}
	}
	
	protected override void Update()
	{
		base.Update();

		// Check Time Remaining
		if (!m_bInit)
		{
			return;
		}

		// Hide does not return, so the countdown text below is still set this frame.
		if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
		{
			Hide();
		}

		var timeRemaining = m_bankedOffer.userEnd - BingoPop.Get().m_time.UtcNow();
		if (timeRemaining.TotalHours < 0) 
		{
			Hide();
		}

		string timeRemainingString = null;
		// Same thresholds as LTOView: more than 48 hours shows days and hours, more than 1 hour
		// shows hours, minutes and seconds, and anything else shows minutes and seconds.
		if (timeRemaining.TotalHours > 48) 
		{
			timeRemainingString = BingoPop.Get().m_time.TimeSpanToDaysHoursString(timeRemaining);
		}
		else if (timeRemaining.TotalHours <= 48 && timeRemaining.TotalHours > 1) 
		{
			timeRemainingString = BingoPop.Get().m_time.TimeSpanToHoursMinutesSecondsString(timeRemaining);
		}
		else 
		{
			timeRemainingString = BingoPop.Get().m_time.TimeSpanToMinutesSecondsString(timeRemaining);
		}

		m_TimeRemainingText.SetText(timeRemainingString);
	}
}

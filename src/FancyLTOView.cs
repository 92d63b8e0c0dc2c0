/*
 * Takes one offer window from setup to display. Setup attaches a buy handler and asks the HUD
 * icon's downloader for the offer images. When the downloads report done, the window is queued for
 * display only if no image is still loading; otherwise the check repeats every 0.1 s. Show fills
 * the price, badge and resource texts just before the window appears. Each Update then hides the
 * window when the network drops or the offer has passed its end, and refreshes the countdown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Bingo.ReferenceData;
using BingoPopGame;
using Velrilix.Core;
using Velrilix.Library.IAP;
using Velrilix.Library.Animation;
using Velrilix.Library.Analytics;
using Velrilix.Framework.Casual;


/// <summary>
/// Dynamic limited time offer window.
/// </summary>
public class FancyLTOView : BaseLTOView
{	
	public BPDynamicImage m_BG;
	public BPText m_TimeRemainingText;
	public BPText m_PercentText;
	public BPText m_PercentLine2Text;
	public BPText m_ResourceValueText;
	public BPText m_ResourceTypeText;
	public BPText m_PriceText;
	public BPUIButton buyButton;
	public DynamicLTOImages ImageDownloader;
	
	/// <summary>
	/// Set by Setup. Until then DownloadImages and Update return early, since offer is not yet
	/// assigned.
	/// </summary>
	private bool m_bInit = false;
	public static string WindowPrefab = "Prefabs/LobbyView/LTOPrefabs/FancyLTOPrefab";
	
	/// <summary>
    /// Configures the view with an offer. Overrides virtual setup
    /// </summary>
    public override void Setup(RDDynamicLimitedOffer offerData, VelrilixPaymentProvider provider, RDPurchaseScale purchaseScales, HudIconView hud)
    {	
		base.Setup(offerData, provider, purchaseScales, hud);
		// Each Setup call adds another buy component, linked back to this view.
		BDBuyDynamicLimitedTimeOffer buyButtonAction = buyButton.gameObject.AddComponent<BDBuyDynamicLimitedTimeOffer>();
		buyButtonAction.offerView = this;
		m_bInit = true;
		DownloadImages();
    }
	
	public override void EnableCloseAndBuyButtons(bool bEnable)
	{
		this.SetCloseButtonEnabled(bEnable);
		this.buyButton.interactable = bEnable;
	}

	/// <summary>
	/// Invoke the downloading of images for this view.
	/// </summary>
	public void DownloadImages()
	{
		if(!m_bInit)
		{
			return;
		}

		List<string> urls = this.GetImageURLs();
		// Without a HUD icon there is no downloader, so the window is never queued.
		if(urls != null && m_hudItem != null)
		{
			// Expects the HUD icon to carry a DynamicLTOImages component.
			ImageDownloader = m_hudItem.gameObject.GetComponent<DynamicLTOImages>();
			ImageDownloader.downloadImages(urls, this.OnDownloadComplete);
		}
	}
	
	/// <summary>
	/// _ths gets called when our image downloads complete
	/// </summary>
	private void OnDownloadComplete()
	{
		List<string> urls = this.GetImageURLs();
		foreach (string url in urls)
		{
			// If any image is still downloading, this check is rescheduled for 0.1 s later, so the
			// window appears only after every image has finished.
			if(ImageDownloader.isDownloading(url))
			{
				VelrilixTimer.SetTimeout(0.1f, this.OnDownloadComplete);
				return;
			}
		}
		DialogController.ShowInQueue(this,"default");
	}
	
	/// <summary>
	/// Overrides show, initing with the offer
	/// </summary>
	public override void Show (float delay)
	{
		InitializeWithOffer();
		base.Show(delay);
	}
	
	/// <summary>
	/// sets up the text fields and whatnot
	/// </summary>
	public void InitializeWithOffer()
	{
		string priceTextParsed = FormatPriceText(m_paymentProvider);
		// A null time string strips any time placeholder out of the price.
		priceTextParsed = ParseOfferTraits(priceTextParsed, null);

		m_PriceText.SetText(priceTextParsed, false, false);
		
		if(offer.ShowBadge)
		{
			m_PercentText.gameObject.SetActive(true);
			m_PercentLine2Text.gameObject.SetActive(true);
			// An empty time string likewise removes the time placeholder from the badge text.
			m_PercentText.SetText(ParseOfferTraits(offer.BadgeBig_Text, string.Empty), true, false);
			m_PercentLine2Text.SetText(ParseOfferTraits(this.offer.BadgeSmall_Text, string.Empty), true, false);
		}
		else
		{
			m_PercentText.gameObject.SetActive(false);
			m_PercentLine2Text.gameObject.SetActive (false);
		}
		
		// Only the first icon drives the resource texts. A zero count leaves the value text as it
		// was.
		if(offer.icons != null && this.offer.icons.Count > 0)
		{
			RDDynamicLimitedOffer.DynamicIcon icon = offer.icons[0];
			RewardGroup group = BingoPop.Get().m_rewardGroups.GetRewardGroup(this.offer.rewardGroupName);
			int numResources = GetQuantityForCherryOrCoinIcon(this.offer.icons[0], m_purchaseScales, group);
			if(numResources > 0)
			{
				m_ResourceValueText.SetText(numResources.ToString(), false, false);
			}
			if(icon.Type != null)
			{
				m_ResourceTypeText.SetText(icon.Type, false, false);
			}
		}
	}
	
	/// <summary>
	/// Updates the time remaining string.
	/// </summary>
	protected override void Update ()
	{
		base.Update ();	
		if(!m_bInit)
		{
			return;
		}
		if(!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
		{
			Hide(0);
		}
		
		// Time from now until the offer's end; this is negative once the offer has expired.
		TimeSpan ts = offer.userEnd - BingoPop.Get().m_time.UtcNow();
		if(ts.TotalHours < 0)
		{
			Hide (0);
		}

		string s = null;
		// More than 48 h shows days and hours, more than 1 h shows hours, minutes and seconds, and
		// anything less shows minutes and seconds. For example, 30 h uses the hours form and 45
		// min the minutes form.
		if(ts.TotalHours > 48)
		{
			s = BingoPop.Get().m_time.TimeSpanToDaysHoursString(ts);
		}
		else if(ts.TotalHours <= 48 && ts.TotalHours > 1)
		{
			s = BingoPop.Get ().m_time.TimeSpanToHoursMinutesSecondsString (ts);
		}
		else
		{
			s = BingoPop.Get().m_time.TimeSpanToMinutesSecondsString(ts);
		}

		m_TimeRemainingText.SetText (s, false, false);
	}
}

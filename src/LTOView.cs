/*
 * Limited-time offer window for generic offers. Setup links the buy button to this view and asks
 * the HUD item's image downloader to fetch the offer's images. The download callback polls every
 * 0.1 s until no image is still downloading, then queues the window. Start fills the description,
 * price, badge, icon row and countdown from the offer, and a timer keeps the remaining-time text
 * current, hiding the window when the offer expires or the network is lost.
 */
using System;
using System.Collections.Generic;
using Bingo.ReferenceData;
using Velrilix.Core;
using Velrilix.Library.IAP;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual;

public class LTOView : BaseLTOView
{
	// Template Locations
	public static string WindowPrefab = "Prefabs/LobbyView/LTOPrefabs/LTOPrefab";
	private const string OfferItemPrefab = "Prefabs/LobbyView/LTOPrefabs/itemPrefab";
	private const string PlusItemPrefab = "Prefabs/LobbyView/LTOPrefabs/PlusImage";

	/// <summary>
	/// Icon Type values whose Big_Text may be replaced by a computed reward quantity.
	/// </summary>
	private const string mc_sTokenIconType = "Cherries";
	private const string mc_sCashIconType = "Coins";

	[Header("LTO Settings")]
	public Transform MiddlePanel;

	public BPDynamicImage LTO_BG;
	public BPText LTO_Description;
	public BPText LTO_Duration;
	public BPText LTO_Price;
	public GameObject LTO_Badge;
	public BPText LTO_Badge_Big;
	public BPText LTO_Badge_Small;
	public Button buyButton;
	public DynamicLTOImages ImageDownloader;

	private string TimeRemainingString;

	/// <summary>
	/// The new modifier hides the base class constants of the same names.
	/// </summary>
	private new const string mc_sLogName = "lto_open";
	private new const string mc_sEventName = "lto_name";

	/// <summary>
	/// Countdown timer handle, created by ConfigureTimer and cancelled on disable or destroy.
	/// </summary>
	private BPTimer timer;

	public override void Start()
	{
		base.Start();
		InitializeWithOffer();
	}

	public override void Show(float delay = 0f)
	{
		base.Show(delay);
		BPAnalyticsLogger.Get().Create(GameLogType.Lobby, mc_sLogName)
			.EventData(mc_sEventName, offer.name)
			.Send();
	}

	public override void Setup(RDDynamicLimitedOffer offerData, Velrilix.Library.IAP.VelrilixPaymentProvider payment, RDPurchaseScale scales, HudIconView hud)
	{
		base.Setup(offerData, payment, scales, hud);
		// Expects the buy button to already carry a BDBuyDynamicLimitedTimeOffer component.
		BDBuyDynamicLimitedTimeOffer buyOfferButton = buyButton.gameObject.GetComponent<BDBuyDynamicLimitedTimeOffer>();
		buyOfferButton.offerView = this;
		DownloadImages();
	}

	public override void Setup()
	{
		base.Setup();
		showCloseButton = ConditionalBool.True;
	}

	public void DownloadImages()
	{
		List<string> imageURLs = GetImageURLs();

		// With no HUD item, no download starts, so OnDownloadComplete never runs and the window is
		// never queued.
		if (m_hudItem != null)
		{
			ImageDownloader = m_hudItem.GetComponent<DynamicLTOImages>();

			ImageDownloader.downloadImages(imageURLs, OnDownloadComplete);
		}
	}

	public override void EnableCloseAndBuyButtons(bool buttonsEnabled)
	{
		SetCloseButtonEnabled(buttonsEnabled);
		buyButton.interactable = buttonsEnabled;
	}

	private void OnDownloadComplete()
	{
		List<string> imageURLs = GetImageURLs();

		foreach (string url in imageURLs)
		{
			// If any URL is still downloading, the method reschedules itself 0.1 s later and
			// checks the whole list again.
			if (ImageDownloader.isDownloading(url))
			{
				// Wait for the next image to load
				VelrilixTimer.SetTimeout(0.1f, OnDownloadComplete);
				return;
			}
		}

		// Now Show the LTO View
		DialogController.ShowInQueue(this, "default");
	}

	public void InitializeWithOffer()
	{
		// Set color images
		if (offer != null && DynamicLTOImages.cachedImages.ContainsKey(offer.BGImage))
		{
			LTO_BG.SetSprite(DynamicLTOImages.cachedImages[offer.BGImage]);
		}

		// ParseString substitutes offer traits using TimeRemainingString, which only UpdateTimer
		// sets, so these texts take whatever value it holds at this point.
		LTO_Description.SetText(ParseString(offer.Description_Text));
		string priceText = FormatPriceText(m_paymentProvider);
		LTO_Price.SetText(ParseString(priceText));

		if (offer.ShowBadge)
		{
			LTO_Badge.SetActive(true);

			LTO_Badge_Big.SetText(ParseString(offer.BadgeBig_Text));
			LTO_Badge_Small.SetText(ParseString(offer.BadgeSmall_Text));
		}
		else
		{
			LTO_Badge.SetActive(false);
		}

		bool isFirst = true;

		// Each icon's texts are rewritten in place on the offer data and the icon is added to the
		// middle panel. For three icons the panel gets item, plus, item, plus, item.
		for (int i = 0; i < offer.icons.Count; ++i)
		{
			if (offer.icons[i].BadgeBig_Text != null)
			{
				offer.icons[i].BadgeBig_Text = ParseString(offer.icons[i].BadgeBig_Text);
			}

			if (offer.icons[i].BadgeSmall_Text != null)
			{
				offer.icons[i].BadgeSmall_Text = ParseString(offer.icons[i].BadgeSmall_Text);
			}

			if (offer.icons[i].Big_Text != null)
			{
				offer.icons[i].Big_Text = ParseString(offer.icons[i].Big_Text);

				if (offer.icons[i].Type == mc_sTokenIconType  ||
				    offer.icons[i].Type == mc_sCashIconType)
				{
					RewardGroup rewardGroup = BingoPop.Get().m_rewardGroups.GetRewardGroup(offer.rewardGroupName);
					int rewardQuantity = GetQuantityForCherryOrCoinIcon(offer.icons[i], m_purchaseScales, rewardGroup);
					// A cherry or coin icon shows the computed quantity only when it is above
					// zero; otherwise it keeps its parsed text.
					if (rewardQuantity > 0)
					{
						offer.icons[i].Big_Text = rewardQuantity.ToString();
					}
				}
			}

			if (offer.icons[i].Small_Text != null)
			{
				offer.icons[i].Small_Text = ParseString(offer.icons[i].Small_Text);
			}

			AddItem(offer.icons[i], isFirst);
			isFirst = false;
		}

		ConfigureTimer();
	}

	/// <summary>
	/// Sums the reward group's "tokens" items times the current level's cherry multiplier for a
	/// Cherries icon, or its "cash" items times the coin multiplier for a Coins icon, then scales
	/// the sum by the icon's multiplier. Example: 100 tokens × 1.5 × 2 = 300. A missing group gives
	/// 0.
	/// </summary>
	public int GetQuantityForCherryOrCoinIcon(RDDynamicLimitedOffer.DynamicIcon icon)
	{
		var group = BingoPop.Get().m_rewardGroups.GetRewardGroup(offer.rewardGroupName);
		
		if (group != null)
		{
			float quant = 0;
			foreach (var item in group.Rewards)
			{
				if (item.ItemName == "tokens" && icon.Type == mc_sTokenIconType)
				{
					quant += item.GetQuantity() * BingoPop.Get().purchaseScales.GetCurrentPurchaseScale(BingoPop.Get().Inventory.Level).cherryMultiplier;
				}
				else if (item.ItemName == "cash" && icon.Type == mc_sCashIconType)
				{
					quant += item.GetQuantity() * BingoPop.Get().purchaseScales.GetCurrentPurchaseScale(BingoPop.Get().Inventory.Level).coinMultiplier;
				}
			}

			// Convert.ToInt32 rounds half to even, so 2.5 becomes 2.
			return Convert.ToInt32(quant * icon.multiplier);
		}

		return 0;
	}

	private void AddItem(RDDynamicLimitedOffer.DynamicIcon _icon, bool _first)
	{
		if (!_first)
		{
			var plusItem = Instantiate(Resources.Load(PlusItemPrefab)) as GameObject;
			plusItem.GetRectTransform().SetParent(MiddlePanel, false);
			plusItem.GetRectTransform().SetAsLastSibling();
		}

		var tmp = Instantiate(Resources.Load(OfferItemPrefab)) as GameObject;
		tmp.GetRectTransform().SetParent(MiddlePanel, false);
		tmp.GetRectTransform().SetAsLastSibling();
		LTOItem instItem = tmp.GetComponent<LTOItem>();
		// The icon image must already be cached, because the dictionary indexer throws for a
		// missing key.
		instItem.InitItem(_icon, DynamicLTOImages.cachedImages[_icon.IconImage]);
	}

	/// <summary>
	/// Enable and disable tie the countdown timer to the window's active state.
	/// </summary>
	private void OnEnable()
	{
		ConfigureTimer();
	}

	private void OnDisable()
	{
		DestroyTimer();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		DestroyTimer();
	}

	private string ParseString(string _in)
	{			
		return ParseOfferTraits(_in, TimeRemainingString);
	}

	private void DestroyTimer()
	{
		if (timer != null)
		{
			timer.Cancel();
			timer = null;
		}
	}

	private void ConfigureTimer()
	{
		if (offer != null)
		{
			// Any existing timer is cancelled first, so enabling again does not leave two timers
			// scheduled.
			DestroyTimer();
			LTO_Duration.gameObject.SetActive(true);
			// The handle is kept so that DestroyTimer can cancel it.
			timer = BPTimerController.ScheduleTimer(0, delegate { UpdateTimer(); }, 1, "_timer");
		}
		else
		{
			LTO_Duration.gameObject.SetActive(false);
		}
	}

	private void UpdateTimer()
	{
		// Hide does not return, so the rest of this tick still updates the text.
		if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
		{
			Hide();
		}

		TimeSpan timeRemaining = (offer.userEnd - BingoPop.Get().m_time.UtcNow());
		// Once the offer has ended, the timer is cancelled and the window hidden.
		if (timeRemaining.TotalHours < 0)
		{
			DestroyTimer();
			Hide();
		}

		// More than 48 hours (for example 50) shows days and hours. More than 1 hour up to 48 (for
		// example 5) shows hours, minutes and seconds. One hour or less, and negative spans, show
		// minutes and seconds.
		if (timeRemaining.TotalHours > 48)
		{
			TimeRemainingString = BingoPop.Get().m_time.TimeSpanToDaysHoursString(timeRemaining);
		}
		else if (timeRemaining.TotalHours <= 48 && timeRemaining.TotalHours > 1)
		{
			TimeRemainingString = BingoPop.Get().m_time.TimeSpanToHoursMinutesSecondsString(timeRemaining);
		}
		else
		{
			TimeRemainingString = BingoPop.Get().m_time.TimeSpanToMinutesSecondsString(timeRemaining);
		}

		// Time_Text is parsed with the newly computed remaining time substituted.
		LTO_Duration.SetText(ParseString(offer.Time_Text));
	}
}

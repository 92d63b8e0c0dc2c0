/*
 * Holds what all limited-time offer windows share: the offer, payment provider, purchase scale and
 * HUD icon, stored by the four-argument Setup. Subclasses use its helpers to build text. Trait
 * placeholders are substituted, the price is formatted through the payment provider, and cherry or
 * coin amounts are summed from a reward group. ParseOfferTraits, GetImageURLs and FormatPriceText
 * read offer, so Setup must come first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using BingoPopGame;
using Velrilix.Library.IAP;
using Velrilix.Library.Analytics;
using Velrilix.Framework.Casual;

public abstract class BaseLTOView : WindowController
{
	private const string 	mc_sTokenIconType	= "Cherries";
	private const string 	mc_sCashIconType 	= "Coins";
	private const string 	mc_sPriceDenom 		= "USD";
	private const string	mc_sCurrencyKey     = "{#localizedCurrencySymbol}";
    private const string 	mc_sTimeKey         = "{#timeRemaining}";
	private const string 	mc_sDefaultCurrency = "$";
	
	public Bingo.ReferenceData.RDDynamicLimitedOffer offer;
	protected VelrilixPaymentProvider m_paymentProvider;
	protected Bingo.ReferenceData.RDPurchaseScale m_purchaseScales;
	protected HudIconView m_hudItem;
   
	public override void Setup()
	{
		base.Setup();
	}
	
	public virtual void Setup(Bingo.ReferenceData.RDDynamicLimitedOffer offerData, VelrilixPaymentProvider payment, Bingo.ReferenceData.RDPurchaseScale purchaseScales, HudIconView hudItem)
	{
		this.Setup();
		this.offer = offerData;
		this.m_hudItem = hudItem;
		this.m_paymentProvider = payment;
		this.m_purchaseScales = purchaseScales;
	}
	
	/// <summary>
	/// Replaces each {#key} with its trait value, then the currency key with "$", then the time key
	/// with the given string. For example, trait pct=50 turns "{#pct} off" into "50 off". Passing
	/// null as the time string removes the time placeholder. Traits run first, so a trait with the
	/// currency or time key name takes precedence over the later replacements.
	/// </summary>
	public string ParseOfferTraits(string _in, string timeRemainingString)
	{
		foreach(KeyValuePair<string, object> kvp in offer.traits)
		{
			_in = _in.Replace("{#" + kvp.Key + "}", kvp.Value.ToString());
		}
		_in = _in.Replace(mc_sCurrencyKey, mc_sDefaultCurrency);
		_in = _in.Replace(mc_sTimeKey, timeRemainingString);
		return _in;
	}
   
	public abstract void EnableCloseAndBuyButtons(bool buttonsEnabled);
	
	/// <summary>
	/// Background image first, then each icon's image in icon order.
	/// </summary>
	public List<string> GetImageURLs()
	{
		List<string> ret = new List<string>();
		ret.Add (offer.BGImage);
		for(int i = 0; i < offer.icons.Count; i++)
		{
			ret.Add (offer.icons[i].IconImage);
		}
		return ret;
	}
	
	/// <summary>
	/// Offers with a button action return the raw price text. For the rest, the store item's vendor
	/// id (or the reference name when there is no store item) is looked up. A known product yields
	/// the provider's formatted price; otherwise the result stays as the price text plus " USD".
	/// </summary>
	public string FormatPriceText(VelrilixPaymentProvider paymentProvider)
	{
		// If the offer has a button action its not a money offer and we don't need currency formatting
		string finalPrice = offer.Price_Text;
		if(offer.buttonAction != null)
		{
			return finalPrice;
		}
		finalPrice = offer.Price_Text + " USD";
		Bingo.ReferenceData.StoreItem storeProduct = BingoPop.Get().storeItems.GetStoreItem(offer.productRefName);
		string productName = null;
      	if (storeProduct != null)
		{
			productName = storeProduct.vendorProductId;
		}
		else
		{
			productName = offer.productRefName;
		}
		VelrilixPaymentProduct product = paymentProvider.GetProduct(productName);
		if (product != null)
		{
			finalPrice = paymentProvider.GetFormattedPrice(productName);
		}
		// Covers a product the provider knows but for which it returns no formatted price.
		if(string.IsNullOrEmpty(finalPrice))
		{
			finalPrice = offer.Price_Text + " USD";
		}
		return finalPrice;
	}
   
	/// <summary>
	/// Sums token rewards for a Cherries icon, or cash rewards for a Coins icon, each scaled by the
	/// current level's multiplier, then applies the icon's multiplier. For example, 100 tokens with
	/// a cherry multiplier of 1.5 and an icon multiplier of 2 gives 300. Other icon types, or a
	/// null group, give 0. Convert.ToInt32 rounds half to even, so 12.5 becomes 12.
	/// </summary>
	public int GetQuantityForCherryOrCoinIcon(Bingo.ReferenceData.RDDynamicLimitedOffer.DynamicIcon icon, Bingo.ReferenceData.RDPurchaseScale purchaseScales, RewardGroup rewardGroup)
	{
		if(rewardGroup == null)
		{
			return 0;
		}
		float accumulator = 0;
       	foreach(Reward reward in rewardGroup.Rewards)
		{
          	if(reward.ItemName == "tokens" && icon.Type == mc_sTokenIconType)
			{
               	accumulator += reward.GetQuantity() *  BingoPop.Get().purchaseScales.GetCurrentPurchaseScale(BingoPop.Get().Inventory.Level).cherryMultiplier;
          	}
			else if(reward.ItemName == "cash" && icon.Type == mc_sCashIconType)
			{
               	accumulator += reward.GetQuantity() *  BingoPop.Get().purchaseScales.GetCurrentPurchaseScale(BingoPop.Get().Inventory.Level).coinMultiplier;
          	}
       	}
       	return Convert.ToInt32(accumulator * icon.multiplier);
	}
}

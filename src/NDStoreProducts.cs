/*
 * Product records for the store. A shared base holds the name, cost and vendor id. Subclasses add
 * store or dauber fields and replace the price, currency, id and type getters. Store and dauber
 * prices first ask the game's payment provider for a formatted string by vendor id, and fall back
 * to the raw cost plus the currency code. Text fields can be set from outside but are read only
 * through getters, which pass a non-empty localized key to LM.Text with the plain text as the
 * second argument and otherwise return the plain text.
 */
using System;
using BingoPopGame;
using Velrilix.Core.Extensions;
using Velrilix.Library.IAP;
using Velrilix.Library.NetworkData;

#pragma warning disable 612, 618

[Obsolete]
public abstract class AbstractOLDProductData
{
	/// <summary>
	/// The getter is private, so callers read the name only through GetName.
	/// </summary>
	public string name { private get; set; }
	public string nameLocalized { private get; set; }
	public float cost;
	public string vendorProductId;
	public string refName;

	protected AbstractOLDProductData()
	{
	}

	public virtual string GetFormattedPrice()
	{
		// Concatenating with an empty string gives the float's default ToString, so a cost of 4.99
		// becomes "4.99" with no currency.
		return cost + "";
	}
	
	public virtual string GetProductType()
	{
		return String.Empty;
	}
	
	public virtual string GetProductId()
	{
		return String.Empty;
	}
	
	public virtual string GetCurrency()
	{
		return String.Empty;
	}

	public virtual string GetName(bool localized = true)
	{
		// If localized is false or no localized key is set, the plain name is returned, and it may
		// be null.
		if (localized && !String.IsNullOrEmpty(nameLocalized))
		{
			return LM.Text(nameLocalized, name);
		}
		return name;
	}
};

[Obsolete]
public class LimitedTimeOLDProductData : AbstractOLDProductData
{
	public string eventName;
};

public class StoreOLDProductData : AbstractOLDProductData
{
	public string currencySymbol;
	public string currencyCode;
	public int quantity;
	public int bonus;
	public string rewardGroupName;
	public string imageName;
	public string productType;
	public string currency;
	public string category;
	public int currentClaimed;
	public int viewsPerDay;
	public string description { private get; set; }
	public string descriptionLocalized { private get; set; }
	public string bannerText { private get; set; }
	public string bannerTextLocalized { private get; set; }

	public VelrilixPaymentProduct CreateVelrilixPaymentProduct()
	{
		// The product is registered as consumable, and the reward group name goes along as its
		// custom payload.
		VelrilixPaymentProduct product = new VelrilixPaymentProduct(vendorProductId, currencySymbol, cost, VelrilixPurchaseType.Consumable);
		product.SetCustomPayload(rewardGroupName);
		return product;
	}

	public override string GetFormattedPrice()
	{
		string retVal = BingoPop.Get().m_paymentProvider.GetFormattedPrice(vendorProductId);
		// A null or empty provider result falls back to text such as "4.99 USD", built from cost
		// and currencyCode.
		if (String.IsNullOrEmpty(retVal))
		{
			retVal = cost + " " + currencyCode;
		}

		return retVal;
	}
	
	public override string GetProductType()
	{
		return productType;
	}
	
	public override string GetCurrency()
	{
		return currencyCode;
	}
	
	public override string GetProductId()
	{
		return vendorProductId;
	}

	public virtual string GetDescription(bool localized = true)
	{
		if (localized && !String.IsNullOrEmpty(descriptionLocalized))
		{
			return LM.Text(descriptionLocalized, description);
		}
		return description;
	}
	
	public virtual string GetBannerText(bool localized = true)
	{
		if (localized && !String.IsNullOrEmpty(bannerTextLocalized))
		{
			return LM.Text(bannerTextLocalized, bannerText);
		}
		return bannerText;
	}
};

/// <summary>
/// This class keeps the base GetProductType, so its product type is always the empty string.
/// </summary>
[Obsolete]
public class DauberOLDProductData : AbstractOLDProductData
{
	public string productId;
	public bool active;
	public string imageName;
	public string section { private get; set; }
	public string sectionLocalized { private get; set; }
	public string description { private get; set; }
	public string descriptionLocalized { private get; set; }
	public string bannerText { private get; set; }
	public string bannerTextLocalized { private get; set; }
	public string currency;
	public string currencyCode;
	public int unlockLevel;
	public string featureName;
	public string minAppVersioniOS;
	public string inventoryName;

	public override string GetFormattedPrice()
	{
		// The price is looked up by vendorProductId, while GetProductId reports productId.
		string retVal = BingoPop.Get().m_paymentProvider.GetFormattedPrice(vendorProductId);
		if (String.IsNullOrEmpty(retVal))
		{
			retVal = cost + " " + currencyCode;
		}
		
		return retVal;
	}
	
	public override string GetCurrency()
	{
		// Returns currency, whereas the price fallback uses currencyCode.
		return currency;
	}
	
	public override string GetProductId()
	{
		return productId;
	}
	
	public virtual string GetSection(bool localized = true)
	{
		if (localized && !String.IsNullOrEmpty(sectionLocalized))
		{
			return LM.Text(sectionLocalized, section);
		}
		return section;
	}
	
	public virtual string GetDescription(bool localized = true)
	{
		if (localized && !String.IsNullOrEmpty(descriptionLocalized))
		{
			return LM.Text(descriptionLocalized, description);
		}
		return description;
	}
	
	public virtual string GetBannerText(bool localized = true)
	{
		if (localized && !String.IsNullOrEmpty(bannerTextLocalized))
		{
			return LM.Text(bannerTextLocalized, bannerText);
		}
		return bannerText;
	}
};

#pragma warning restore 612, 618

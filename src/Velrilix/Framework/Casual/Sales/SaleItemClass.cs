using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Framework.Casual.UserProfilers;
using Velrilix.Library.IAP;
using Velrilix.Library.Inventory;

namespace Velrilix.Framework.Casual.Sales
{
	/// <summary>
	/// An offer of the reference data: a price for a list of products, shown to players whom every
	/// listed segment accepts. Real money is paid through the payment provider (which grants the
	/// payload once the purchase is paid and validated); hard or soft currency is taken from the
	/// inventory, which then gets the items.
	/// </summary>
	public class SaleItem
	{
		public const string EVENT_TYPE_LOGGING_KEY = "sale_item";

		protected RDSaleItem m_saleData;
		protected List<Product> m_products;
		protected List<RDUserSegment> m_userSegments;
		protected VelrilixPaymentProvider m_paymentProvider;
		protected Func<bool> m_isOnlineCallback;

		public SaleItem(RDSaleItem saleData, ProductController productController, List<RDUserSegment> userSegments, VelrilixPaymentProvider paymentProvider, PurchaseProfiler purchaseProfiler, Func<bool> isOnlineCallback)
		{
			m_saleData = saleData;
			m_products = productController.Get(saleData.productReferences);
			m_userSegments = userSegments;
			m_paymentProvider = paymentProvider;
			m_isOnlineCallback = isOnlineCallback;
		}

		public string Reference
		{
			get { return m_saleData.reference; }
		}

		public float Price
		{
			get { return m_saleData.price; }
		}

		public int GetPrefabType()
		{
			return m_saleData.PrefabType();
		}

		public SaleItemPaymentType GetSalePaymentType()
		{
			return m_saleData.paymentType;
		}

		public List<Product> GetProducts()
		{
			return m_products;
		}

		public bool ShowsBadge()
		{
			return m_saleData.showsBadge;
		}

		public string GetBackgroundImageSourcePath()
		{
			return m_saleData.backgroundImageSourcePath;
		}

		public ImageSourceType GetBackgroundImageSourceType()
		{
			return m_saleData.backgroundImageSourceType;
		}

		/// <summary>
		/// Every segment must accept the player; an empty segment list accepts everyone.
		/// </summary>
		public bool CanShowUser(BaseUserProfiler user)
		{
			foreach (RDUserSegment segment in m_userSegments)
			{
				if (!segment.Evaluates(user))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// What the sale grants: each product's item with its purchase scaled quantity, summed per item.
		/// </summary>
		public Dictionary<string, int> GetItems()
		{
			Dictionary<string, int> items = new Dictionary<string, int>();
			foreach (Product product in m_products)
			{
				int quantity;
				items.TryGetValue(product.ItemName, out quantity);
				items[product.ItemName] = quantity + product.GetPurchaseScaledQuantity();
			}
			return items;
		}

		/// <summary>
		/// Background first, then each product's images.
		/// </summary>
		public List<string> GetImageURLs()
		{
			List<string> urlList = new List<string>();
			if (m_saleData.backgroundImageSourceType == ImageSourceType.URL && !string.IsNullOrEmpty(m_saleData.backgroundImageSourcePath))
			{
				urlList.Add(m_saleData.backgroundImageSourcePath);
			}
			foreach (Product product in m_products)
			{
				urlList.AddRange(product.GetImageURLs());
			}
			return urlList;
		}

		/// <summary>
		/// The store's price for real money; the amount of currency otherwise.
		/// </summary>
		public string GetFormattedPriceText()
		{
			if (m_saleData.paymentType == SaleItemPaymentType.RealMoney)
			{
				return m_paymentProvider.GetFormattedPrice(m_saleData.vendorProductID);
			}
			return Mathf.RoundToInt(m_saleData.price).ToString();
		}

		/// <summary>
		/// Placeholders are {0} singular name, {1} plural name, {2} formatted price, {3} percent
		/// savings text, {4} product count.
		/// </summary>
		protected string FormatDisplayText(string formatString)
		{
			return string.Format(formatString == null ? string.Empty : formatString,
				m_saleData.displayNameSingular,
				m_saleData.displayNamePlural,
				GetFormattedPriceText(),
				m_saleData.percentSavingsDisplayString,
				m_products.Count);
		}

		public string GetDisplayText(SaleItemDisplayText displayTextType)
		{
			switch (displayTextType)
			{
				case SaleItemDisplayText.DescriptionLong:
					return FormatDisplayText(m_saleData.descriptionLongFormatString);
				case SaleItemDisplayText.BadgeTop:
					return FormatDisplayText(m_saleData.badgeTextTopFormatString);
				case SaleItemDisplayText.BadgeBottom:
					return FormatDisplayText(m_saleData.badgeTextBottomFormatString);
				case SaleItemDisplayText.Price:
					return GetFormattedPriceText();
				default:
					return string.Empty;
			}
		}

		protected virtual VelrilixPurchasePayload GetCustomPayload()
		{
			return new VelrilixPurchasePayload(GetItems(), m_saleData.reference, 0);
		}

		protected virtual void LogPurchaseState(VelrilixPurchaseResult result, string customPayload)
		{
		}

		/// <summary>
		/// Pays the price and grants the payload. Offline nothing is sold. A virtual purchase takes
		/// the price in hard currency (soft for a soft currency sale) and fails when the player has
		/// too little; a real-money purchase goes to the payment provider, whose grant gives the items.
		/// </summary>
		public void Pay(VelrilixPurchasePayload payload, bool isVirtualPurchase, Action<VelrilixPurchaseResult> onComplete)
		{
			if (!m_isOnlineCallback())
			{
				onComplete(VelrilixPurchaseResult.Failed);
				return;
			}
			if (!isVirtualPurchase)
			{
				m_paymentProvider.Purchase(m_saleData.vendorProductID, payload, (result, product) => onComplete(result));
				return;
			}
			InventoryController inventory = CasualGame.Get().m_inventory;
			string currency = GetSalePaymentType() == SaleItemPaymentType.SoftCurrency ? inventory.SoftCurrencyName : inventory.HardCurrencyName;
			int cost = Mathf.RoundToInt(m_saleData.price);
			if (inventory.QuantityOfItem(currency) < cost)
			{
				onComplete(VelrilixPurchaseResult.Failed);
				return;
			}
			inventory.Transaction(currency, -cost, "sale_purchase", m_saleData.reference);
			inventory.Transaction(payload.items, "sale_purchase", m_saleData.reference);
			onComplete(VelrilixPurchaseResult.Success);
		}
	}
}

using System.Collections.Generic;

namespace Velrilix.Library.IAP
{
	/// <summary>
	/// A product of the store, and once bought, the purchase: the store's transaction id and
	/// receipt, and what it grants.
	/// </summary>
	public class VelrilixPaymentProduct
	{
		public string m_vendorID;
		public float m_currencyCost;
		public string m_currencyCode;
		public string m_formattedPrice;
		public string m_transactionID;
		public string m_receipt;
		public VelrilixPurchasePayload m_customPayload;

		public VelrilixPaymentProduct(string vendorID, float currencyCost, string currencyCode, string formattedPrice)
		{
			m_vendorID = vendorID;
			m_currencyCost = currencyCost;
			m_currencyCode = currencyCode;
			m_formattedPrice = formattedPrice;
		}

		public void SetCustomPayload(VelrilixPurchasePayload payload)
		{
			m_customPayload = payload;
		}

		/// <summary>
		/// The purchase as the receipt validation request sends it.
		/// </summary>
		public Dictionary<string, object> GetParameters()
		{
			return new Dictionary<string, object>
			{
				{ "vendor_product_id", m_vendorID },
				{ "transaction_id", m_transactionID },
				{ "receipt", m_receipt },
				{ "price", m_currencyCost },
				{ "currency", m_currencyCode },
				{ "custom_payload", m_customPayload != null ? m_customPayload.ToJSON() : string.Empty }
			};
		}
	}
}

/*
 * Analytics event in the iap category that logs a purchase request's transaction id, product,
 * vendor, currency and USD price.
 */
using System;
using Velrilix.Library.Analog.Events;

namespace Velrilix.Framework.Casual
{
	[Serializable]
	public class IAPProviderPurchaseRequest : GenericEvent
	{
		public IAPProviderPurchaseRequest(string velrilix_transaction_id,
			string product_name,
			string product_data,
			string vendor_id,
			string currency_code,
			double usd_price)
			: base("iap", "iap_provider_purchase_request")
		{
			AddEventData("velrilix_transaction_id", velrilix_transaction_id);
			AddEventData("product_name", product_name);
			AddEventData("product_data", product_data);
			AddEventData("vendor_id", vendor_id);
			AddEventData("currency_code", currency_code);
			// The price is kept as a double, while every other field is a string.
			AddEventData("usd_price", usd_price);
		}
	}
}

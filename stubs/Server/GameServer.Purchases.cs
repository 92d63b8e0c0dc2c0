// Stands in for the game's server: in-app purchase data, purchase requests and receipt validation.
// No store stands behind it, so no receipt is ever valid and nothing is left unclaimed.
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class GameServer
	{
		private void AddPurchaseRoutes()
		{
			// The products for sale with real money: the store items of the reference data that name a
			// vendor product id.
			On("GET", "users/{id}/iap_data", call => WithUser(call, user =>
			{
				JArray products = new JArray();
				foreach (JObject item in Depot("M29_StoreItems"))
				{
					string vendorId = (string)item["vendorProductId"];
					if (!string.IsNullOrEmpty(vendorId))
					{
						products.Add(new JObject { ["vendor_product_id"] = vendorId, ["price"] = item["cost"], ["currency"] = item["currency"] });
					}
				}
				return new Reply(new JObject { ["products"] = products });
			}));

			// Purchases paid for and validated but not yet granted.
			On("GET", "users/{id}/unclaimed_purchases", call => WithUser(call, user =>
			{
				JArray purchases = new JArray();
				foreach (JObject request in user.PurchaseRequests.Values)
				{
					if ((bool)request["validated"])
					{
						purchases.Add(request);
					}
				}
				return new Reply(new JObject { ["purchases"] = purchases });
			}));

			// Body {request_id, vendor_product_id, custom_payload}.
			On("POST", "users/{id}/purchase_requests", call => WithUser(call, user =>
			{
				string requestId = call.Param("request_id");
				user.PurchaseRequests[requestId] = new JObject
				{
					["request_id"] = requestId,
					["vendor_product_id"] = call.Param("vendor_product_id"),
					["custom_payload"] = call.Param("custom_payload"),
					["validated"] = false,
				};
				return new Reply(new JObject { ["request_id"] = requestId });
			}));

			// Body {request_ids: [...]}.
			On("POST", "users/{id}/purchase_requests/cancel", call => WithUser(call, user =>
			{
				JArray ids = call.Body["request_ids"] as JArray ?? new JArray();
				foreach (JToken id in ids)
				{
					user.PurchaseRequests.Remove((string)id);
				}
				return new Reply(new JObject { ["cancelled"] = ids });
			}));

			// Body {vendor_product_id, transaction_id, receipt, price, currency, custom_payload}. There is no
			// store to ask, so the receipt cannot be confirmed: always "invalid".
			On("POST", "users/{id}/validate_receipt", call => WithUser(call, user =>
				new Reply(new JObject { ["valid_receipt"] = "invalid", ["transaction_id"] = call.Param("transaction_id") })));
		}
	}
}

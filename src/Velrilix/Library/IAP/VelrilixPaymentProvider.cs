/*
 * QueryServer runs two reads in a chain: the products GET fills m_products, the unclaimed GET
 * fills m_unclaimed, and only then is the store opened with the product ids. SetupURLs and
 * SetPaymentValidator should come first, and QueryServer must run before Purchase, since Purchase
 * needs a listed product and an initialized store. Purchase allows one purchase at a time through
 * m_purchaseInProgress. It copies the listed product, registers the purchase under a fresh request
 * id, takes the payment through StorePurchase, and hands a paid purchase to ValidateAndGrant. Any
 * failure cancels that same request id on the server. RestorePurchases feeds the store's
 * unfinished purchases through the same ValidateAndGrant.
 */
using System;
using System.Collections.Generic;
using Velrilix.Core;
using Velrilix.Core.Extensions;
using UnityEngine;

namespace Velrilix.Library.IAP
{
	/// <summary>
	/// Sells the game's real-money products. QueryServer reads the products and the purchases the
	/// server holds unclaimed; a purchase is registered with the server, paid in the device's
	/// store, checked by the payment validator and only then granted. A purchase the store does
	/// not pay, or the validator does not pass, grants nothing and is cancelled on the server.
	/// </summary>
	public abstract class VelrilixPaymentProvider : VelrilixController
	{
		/// <summary>
		/// BingoLegacyPurchase calls this to turn a reward group name into a payload.
		/// </summary>
		public Func<string, VelrilixPurchasePayload> bingoRewardGroupConverter;

		/// <summary>
		/// Products by vendor id, filled by ParseProducts. A vendor id that is absent here can be
		/// neither bought nor restored. Each purchase works on its own copy of the entry.
		/// </summary>
		protected readonly Dictionary<string, VelrilixPaymentProduct> m_products = new Dictionary<string, VelrilixPaymentProduct>();
		/// <summary>
		/// Server-held purchases by transaction id, added by ParseUnclaimed and removed by
		/// ClaimPurchases. A repeated transaction id overwrites the earlier entry.
		/// </summary>
		private readonly Dictionary<string, VelrilixPaymentProduct> m_unclaimed = new Dictionary<string, VelrilixPaymentProduct>();
		/// <summary>
		/// Raised by a granted purchase or by parsing unclaimed purchases, and cleared by
		/// ProcessNewReceipts.
		/// </summary>
		private bool m_newReceipts;
		/// <summary>
		/// Cleared in both branches of the store callback in Purchase: the unpaid one and the
		/// validated one.
		/// </summary>
		private bool m_purchaseInProgress;

		/// <summary>
		/// When this is null, every purchase is treated as Unprocessed, so nothing is granted.
		/// </summary>
		private VelrilixPaymentValidator m_validator;
		private string m_registerPurchaseURL;
		private string m_cancelPurchasesURL;
		private string m_unclaimedPurchasesURL;
		private string m_iapDataURL;

		/// <summary>
		/// The logging callbacks and m_isGameReady may be null and are checked before each call.
		/// m_grantTransaction and m_webSend are called directly.
		/// </summary>
		private readonly VelrilixPayloadProvider m_payloadProvider;
		private readonly Action<VelrilixPaymentTransaction> m_grantTransaction;
		private readonly Action<WebRequest> m_webSend;
		private readonly Action<string, string, VelrilixPurchasePayload, double> m_logPurchaseRequest;
		private readonly Action<string, string, VelrilixPaymentProduct> m_logPurchaseFailure;
		private readonly Action<VelrilixPurchaseResult, VelrilixPaymentProduct, Dictionary<string, object>> m_logPurchaseComplete;
		private readonly Action<VelrilixPaymentProduct> m_logProviderPurchaseRequest;
		private readonly Action<VelrilixPaymentValidationResult, VelrilixPaymentProduct> m_logProviderPurchaseComplete;
		private readonly Func<bool> m_isGameReady;

		protected VelrilixPaymentProvider(VelrilixPayloadProvider payloadProvider,
		                                  Action<VelrilixPaymentTransaction> grantTransaction,
		                                  Action<WebRequest> webSend,
		                                  Action<string, string, VelrilixPurchasePayload, double> logPurchaseRequest,
		                                  Action<string, string, VelrilixPaymentProduct> logPurchaseFailure,
		                                  Action<VelrilixPurchaseResult, VelrilixPaymentProduct, Dictionary<string, object>> logPurchaseComplete,
		                                  Action<VelrilixPaymentProduct> logProviderPurchaseRequest,
		                                  Action<VelrilixPaymentValidationResult, VelrilixPaymentProduct> logProviderPurchaseComplete,
		                                  Func<bool> isGameReady)
		{
			m_payloadProvider = payloadProvider;
			m_grantTransaction = grantTransaction;
			m_webSend = webSend;
			m_logPurchaseRequest = logPurchaseRequest;
			m_logPurchaseFailure = logPurchaseFailure;
			m_logPurchaseComplete = logPurchaseComplete;
			m_logProviderPurchaseRequest = logProviderPurchaseRequest;
			m_logProviderPurchaseComplete = logProviderPurchaseComplete;
			m_isGameReady = isGameReady;
		}

		#region Store

		/// <summary>
		/// Opens the device's store with the product ids; reports whether it is usable.
		/// </summary>
		protected abstract void InitializeStore(List<string> vendorIDs, Action<bool> onComplete);

		/// <summary>
		/// Asks the device's store to take the payment: (paid, store transaction id, receipt).
		/// </summary>
		protected abstract void StorePurchase(string vendorID, Action<bool, string, string> onResult);

		/// <summary>
		/// The store's purchases that were paid and not yet finished: (vendor id, transaction id, receipt).
		/// </summary>
		protected abstract void StoreRestore(Action<List<string[]>> onResult);

		/// <summary>
		/// Tells the store a paid purchase was granted, so a restore no longer returns it.
		/// </summary>
		protected abstract void StoreFinish(string transactionID);

		public abstract bool IsIAPInitialized();

		#endregion

		public void SetPaymentValidator(VelrilixPaymentValidator validator)
		{
			m_validator = validator;
		}

		public VelrilixPaymentValidator GetPaymentValidator()
		{
			return m_validator;
		}

		public void SetupURLs(string registerPurchaseURL, string cancelPurchasesURL, string unclaimedPurchasesURL, string iapDataURL)
		{
			m_registerPurchaseURL = registerPurchaseURL;
			m_cancelPurchasesURL = cancelPurchasesURL;
			m_unclaimedPurchasesURL = unclaimedPurchasesURL;
			m_iapDataURL = iapDataURL;
		}

		public VelrilixPaymentProduct GetProduct(string vendorID)
		{
			VelrilixPaymentProduct product;
			// A null id returns null before the dictionary is reached, since TryGetValue throws on
			// a null key.
			return vendorID != null && m_products.TryGetValue(vendorID, out product) ? product : null;
		}

		public string GetFormattedPrice(string vendorID)
		{
			VelrilixPaymentProduct product = GetProduct(vendorID);
			// Returns an empty string when the product is unknown or has no formatted price.
			return product != null && product.m_formattedPrice != null ? product.m_formattedPrice : string.Empty;
		}

		public Dictionary<string, VelrilixPaymentProduct> GetUnclaimedPurchases()
		{
			// Returns a copy, so the caller can iterate it while ClaimPurchases removes entries
			// from the original.
			return new Dictionary<string, VelrilixPaymentProduct>(m_unclaimed);
		}

		public void ClaimPurchases(Dictionary<string, VelrilixPaymentProduct> purchases)
		{
			// Only the keys (transaction ids) are used. Ids that are not held are ignored.
			foreach (string transactionID in purchases.Keys)
			{
				m_unclaimed.Remove(transactionID);
			}
		}

		/// <summary>
		/// Tells the caller, once, that purchases arrived since the last call.
		/// </summary>
		public void ProcessNewReceipts(Action<bool> onNewReceipts)
		{
			// The callback only ever gets true, and only once per batch. Repeated calls with no
			// new purchases do nothing.
			if (m_newReceipts)
			{
				m_newReceipts = false;
				if (onNewReceipts != null)
				{
					onNewReceipts(true);
				}
			}
		}

		/// <summary>
		/// Reads the products (vendor id, price, payload) and the server's unclaimed purchases, then
		/// opens the store with the products.
		/// </summary>
		public void QueryServer(Action<bool> onComplete)
		{
			Get(m_iapDataURL, (success, json) =>
			{
				if (success)
				{
					ParseProducts(json);
				}
				// The unclaimed read runs even when reading the products failed.
				Get(m_unclaimedPurchasesURL, (unclaimedSuccess, unclaimedJson) =>
				{
					if (unclaimedSuccess)
					{
						ParseUnclaimed(unclaimedJson);
					}
					// Whether the store opened is not passed on. onComplete reports only whether
					// both reads succeeded, so products read but unclaimed failing gives false. An
					// empty url counts as success in Get.
					InitializeStore(new List<string>(m_products.Keys), storeReady =>
					{
						if (onComplete != null)
						{
							onComplete(success && unclaimedSuccess);
						}
					});
				});
			});
		}

		public void BingoLegacyPurchase(string vendorID, string rewardGroupName, Action<VelrilixPurchaseResult, VelrilixPaymentProduct> onComplete)
		{
			VelrilixPaymentProduct product = GetProduct(vendorID);
			VelrilixPurchasePayload payload = product != null ? product.m_customPayload : null;
			// The converter's payload replaces the listed one when payloads come from the client,
			// and fills the gap when the product has none. With no converter, the listed payload
			// is used, even if it is null.
			if ((m_payloadProvider == VelrilixPayloadProvider.payloadsFromClient || payload == null) && bingoRewardGroupConverter != null)
			{
				payload = bingoRewardGroupConverter(rewardGroupName);
			}
			Purchase(vendorID, payload, onComplete);
		}

		public void Purchase(string vendorID, VelrilixPurchasePayload payload, Action<VelrilixPurchaseResult, VelrilixPaymentProduct> onComplete)
		{
			VelrilixPaymentProduct listed = GetProduct(vendorID);
			// Any of these checks refuses the purchase before anything is sent. Only a purchase
			// already running gives InProgress; every other refusal gives Failed. listed may be
			// null here.
			if (m_purchaseInProgress || listed == null || payload == null || !IsIAPInitialized() || (m_isGameReady != null && !m_isGameReady()))
			{
				Debug.LogWarning("Purchase of " + vendorID + " refused: " + (m_purchaseInProgress ? "another purchase is in progress" : "product, payload or store not ready"));
				Finish(m_purchaseInProgress ? VelrilixPurchaseResult.InProgress : VelrilixPurchaseResult.Failed, listed, onComplete);
				return;
			}

			// The copy carries this purchase's payload, transaction id and receipt, leaving the
			// listed product unchanged for later purchases.
			VelrilixPaymentProduct product = new VelrilixPaymentProduct(listed.m_vendorID, listed.m_currencyCost, listed.m_currencyCode, listed.m_formattedPrice);
			product.SetCustomPayload(payload);
			// This one id ties the register request to any later cancel request for the same
			// purchase.
			string requestID = Guid.NewGuid().ToString();
			// The flag is set before the store is asked, so a second call made while the store
			// handles the payment is refused with InProgress.
			m_purchaseInProgress = true;

			if (m_logPurchaseRequest != null)
			{
				m_logPurchaseRequest(requestID, vendorID, payload, product.m_currencyCost);
			}
			// Post only logs a failed reply, so the store purchase goes ahead whatever the server
			// answers to the register request.
			Post(m_registerPurchaseURL, new Dictionary<string, object> { { "request_id", requestID }, { "vendor_product_id", vendorID }, { "custom_payload", payload.ToJSON() } });
			if (m_logProviderPurchaseRequest != null)
			{
				m_logProviderPurchaseRequest(product);
			}

			StorePurchase(vendorID, (paid, transactionID, receipt) =>
			{
				if (!paid)
				{
					m_purchaseInProgress = false;
					if (m_logPurchaseFailure != null)
					{
						m_logPurchaseFailure("not_paid", transactionID, product);
					}
					// The cancel carries the request id inside a list under request_ids.
					Post(m_cancelPurchasesURL, new Dictionary<string, object> { { "request_ids", new List<object> { requestID } } });
					Finish(VelrilixPurchaseResult.Failed, product, onComplete);
					return;
				}

				product.m_transactionID = transactionID;
				product.m_receipt = receipt;
				// isRetry false marks a new purchase; RestorePurchases passes true.
				ValidateAndGrant(product, false, result =>
				{
					m_purchaseInProgress = false;
					// Every result except Success, including InProgress from a Pending validation,
					// sends the cancel for this request id.
					if (result != VelrilixPurchaseResult.Success)
					{
						Post(m_cancelPurchasesURL, new Dictionary<string, object> { { "request_ids", new List<object> { requestID } } });
					}
					Finish(result, product, onComplete);
				});
			});
		}

		/// <summary>
		/// Grants the store's paid purchases that were never finished, each after validation.
		/// </summary>
		public void RestorePurchases(Action<bool> onComplete)
		{
			StoreRestore(purchases =>
			{
				foreach (string[] purchase in purchases)
				{
					// A vendor id that is not in m_products is skipped, and its purchase is left
					// unfinished in the store.
					VelrilixPaymentProduct listed = GetProduct(purchase[0]);
					if (listed == null)
					{
						continue;
					}
					VelrilixPaymentProduct product = new VelrilixPaymentProduct(listed.m_vendorID, listed.m_currencyCost, listed.m_currencyCode, listed.m_formattedPrice);
					// The payload comes from the listed product. bingoRewardGroupConverter is not
					// used on this path.
					product.SetCustomPayload(listed.m_customPayload);
					product.m_transactionID = purchase[1];
					product.m_receipt = purchase[2];
					// No callback is passed, so onComplete below does not wait for the validations
					// and always reports true.
					ValidateAndGrant(product, true, null);
				}
				if (onComplete != null)
				{
					onComplete(true);
				}
			});
		}

		private void ValidateAndGrant(VelrilixPaymentProduct product, bool isRetry, Action<VelrilixPurchaseResult> onResult)
		{
			Action<VelrilixPaymentValidationResult> onValidated = validation =>
			{
				if (m_logProviderPurchaseComplete != null)
				{
					m_logProviderPurchaseComplete(validation, product);
				}
				VelrilixPurchaseResult result = VelrilixPurchaseResult.Failed;
				// Only Valid grants: the transaction goes to the game, the store purchase is
				// finished, and the new-receipts flag is raised. Pending maps to InProgress, and
				// every other result stays Failed.
				if (validation == VelrilixPaymentValidationResult.Valid)
				{
					m_grantTransaction(new VelrilixPaymentTransaction(product.m_customPayload, "iap_purchase", product.m_vendorID, product.m_transactionID, isRetry, product.m_currencyCost, product.m_currencyCode));
					// This runs after the grant, so if granting throws, StoreFinish is not reached
					// and a restore still returns the purchase.
					StoreFinish(product.m_transactionID);
					m_newReceipts = true;
					result = VelrilixPurchaseResult.Success;
				}
				else if (validation == VelrilixPaymentValidationResult.Pending)
				{
					result = VelrilixPurchaseResult.InProgress;
				}
				if (onResult != null)
				{
					onResult(result);
				}
			};

			if (m_validator == null)
			{
				// Unprocessed matches neither Valid nor Pending, so the result is Failed.
				onValidated(VelrilixPaymentValidationResult.Unprocessed);
				return;
			}
			m_validator.Validate(product, isRetry, onValidated);
		}

		private void Finish(VelrilixPurchaseResult result, VelrilixPaymentProduct product, Action<VelrilixPurchaseResult, VelrilixPaymentProduct> onComplete)
		{
			// The completion log is skipped when there is no product, as when the vendor id is
			// unknown. onComplete still runs, with a null product.
			if (m_logPurchaseComplete != null && product != null)
			{
				m_logPurchaseComplete(result, product, new Dictionary<string, object>());
			}
			if (onComplete != null)
			{
				onComplete(result, product);
			}
		}

		/// <summary>
		/// Products: a list, or {products:[...]}, of {vendor_product_id, price, currency,
		/// formatted_price, payload}.
		/// </summary>
		private void ParseProducts(string json)
		{
			foreach (Dictionary<string, object> entry in ListIn(json, "products"))
			{
				string vendorID = Convert.ToString(entry["vendor_product_id"]);
				float price = entry.ContainsKeyAndValueNotNull("price") ? Convert.ToSingle(entry["price"]) : 0f;
				string currency = entry.ContainsKeyAndValueNotNull("currency") ? entry["currency"].ToString() : "USD";
				// Without formatted_price, one is built from price and currency in the current
				// culture. For example, price 4.99 with no currency gives "4.99 USD" under an
				// English culture.
				string formatted = entry.ContainsKeyAndValueNotNull("formatted_price") ? entry["formatted_price"].ToString() : price.ToString("0.00") + " " + currency;
				VelrilixPaymentProduct product = new VelrilixPaymentProduct(vendorID, price, currency, formatted);
				product.SetCustomPayload(entry.ContainsKey("payload") ? VelrilixPurchasePayload.FromJSON(entry["payload"]) : null);
				// A repeated vendor id replaces the earlier product. Products from earlier queries
				// that are absent now are kept.
				m_products[vendorID] = product;
			}
		}

		/// <summary>
		/// Unclaimed purchases: a list, or {purchases:[...]}, of {transaction_id, vendor_product_id,
		/// price, currency, payload}.
		/// </summary>
		private void ParseUnclaimed(string json)
		{
			foreach (Dictionary<string, object> entry in ListIn(json, "purchases"))
			{
				// Unclaimed purchases get no formatted price. Price and currency default to 0 and
				// USD, as they do for products.
				VelrilixPaymentProduct product = new VelrilixPaymentProduct(Convert.ToString(entry["vendor_product_id"]),
					entry.ContainsKeyAndValueNotNull("price") ? Convert.ToSingle(entry["price"]) : 0f,
					entry.ContainsKeyAndValueNotNull("currency") ? entry["currency"].ToString() : "USD", null);
				product.m_transactionID = Convert.ToString(entry["transaction_id"]);
				product.SetCustomPayload(entry.ContainsKey("payload") ? VelrilixPurchasePayload.FromJSON(entry["payload"]) : null);
				m_unclaimed[product.m_transactionID] = product;
				// Every parsed entry raises the flag, even one already held from an earlier query.
				m_newReceipts = true;
			}
		}

		private static List<Dictionary<string, object>> ListIn(string json, string key)
		{
			List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
			if (string.IsNullOrEmpty(json))
			{
				return result;
			}
			object parsed = json.ParseLegacy();
			Dictionary<string, object> dict = parsed as Dictionary<string, object>;
			// A dictionary holding the key gives the list under that key; otherwise the parsed
			// value itself must be a list. Anything else, including a non-list under the key,
			// gives an empty result.
			List<object> list = dict != null && dict.ContainsKey(key) ? dict[key] as List<object> : parsed as List<object>;
			if (list != null)
			{
				foreach (object entry in list)
				{
					// Entries that are not JSON objects are dropped.
					if (entry is Dictionary<string, object>)
					{
						result.Add((Dictionary<string, object>)entry);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// A GET to the url; without a url there is nothing to read, which counts as success.
		/// </summary>
		private void Get(string url, Action<bool, string> onComplete)
		{
			if (string.IsNullOrEmpty(url))
			{
				// A missing url reports success with null text, and ListIn turns null text into no
				// entries.
				onComplete(true, null);
				return;
			}
			WebRequest request = new WebRequest(url, (response, sent) => onComplete(response.Success, response.ResponseText));
			// Get sets GET explicitly, while Post leaves the request's default send type.
			request.sendType = VelrilixRequestType.GET;
			m_webSend(request);
		}

		private void Post(string url, Dictionary<string, object> parameters)
		{
			if (string.IsNullOrEmpty(url))
			{
				// A missing url drops the request without a warning. Either way callers of Post
				// get no result back.
				return;
			}
			WebRequest request = new WebRequest(url, (response, sent) =>
			{
				if (!response.Success)
				{
					Debug.LogWarning("Payment request to " + url + " failed: " + response.ResponseText);
				}
			});
			request.m_parameters = parameters;
			m_webSend(request);
		}
	}
}

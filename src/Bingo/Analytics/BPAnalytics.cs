using Bingo.ReferenceData;
using System;
using System.Collections.Generic;
using Velrilix.Core;
using Velrilix.Framework.Casual;
using Velrilix.Library.Analog;
using Velrilix.Library.Analog.Enums;
using Velrilix.Library.Analog.Events.Base;
using Velrilix.Library.Advertising;
using Velrilix.Library.IAP;
using UnityEngine;
namespace Bingo.Analytics
{
	/// <summary>
	/// Relays game, ad, currency, purchase and other events to the CasualAnalog. Match events are
	/// also sent as legacy logs.
	/// </summary>
	public class BPAnalytics : VelrilixController
	{
		static string VelrilixPaymentEvent = "iap";
		static string VelrilixValidatorEvent = "velrilix_payment_validator";

		//Sub version of casual analog
		protected CasualAnalog bpAnalog;

		//Constructors
		public BPAnalytics(CasualAnalog analog)
		{
			// bpAnalog can be replaced later through SetCasualAnalog.
			bpAnalog = analog;
		}

		/// <summary>
		/// For internal housekeeping.  We use this to attach context after
		/// networkStatus is fully setup.
		/// </summary>
		/// <param name="analog"></param>
		public void SetCasualAnalog(CasualAnalog analog)
		{
			bpAnalog = analog;
		}

		#region Main Interface

		public override void Initialize()
		{
			base.Initialize();
		}

		/// <summary>
		/// The base must load first; the analog loads only if the base did, and either failing
		/// returns false. bpAnalog must be set, since it is not null-checked here.
		/// </summary>
		public override bool LoadContent()
		{
			if (!base.LoadContent())
			{
				return false;
			}

			if (!bpAnalog.LoadContent())
			{
				return false;
			}
				
			return true;
		}

		/// <summary>
		/// bpAnalog must be set before this runs; it is dereferenced without a check.
		/// </summary>
		public override void OnDataUpdated()
		{
			base.OnDataUpdated();

			//Alert the analog of the data update as well
			bpAnalog.OnDataUpdated();
		}

		/// <summary>
		/// Called by instantiator when quitting.
		/// </summary>
		public void OnGameQuit()
		{

		}

		public override void Update(float deltaTime)
		{
			base.Update(deltaTime);

			//Update the custom analytics instances
			//Monobehaviour limitations require this to be relayed.
			if (bpAnalog != null)
			{
				bpAnalog.Update(deltaTime);
			}
		}

		#endregion

		#region Analytics Support Functions
		//legacy wrapper
		public void SendLegacyLog(string eventType, string eventName, Dictionary<string, object> extraData = null )
		{
			if(extraData == null)
			{
				extraData = new Dictionary<string, object>();
			}
			if(!extraData.ContainsKey("legacy"))
			{
				extraData.Add("legacy", true);
			}
			bpAnalog.LogGenericEvent(eventType, eventName, extraData);
		}

		//legacy wrapper
		public void SendLegacyLog(string eventType, string eventName, Dictionary<string, int> extraData)
		{
			Dictionary<string, object> combined = new Dictionary<string, object>();
			if(extraData != null)
			{
				foreach(string key in extraData.Keys)
				{
					combined.Add(key, extraData[key]);
				}
			}
			SendLegacyLog(eventType, eventName, combined);
		}
			
		#endregion

		#region Game Logs


		public void LogMatchStart(Guid matchID, Dictionary<string, object> matchData)
		{
			// SendLegacyLog has already added "legacy" to matchData, so the analog receives it
			// too. With null matchData, only the legacy log gets a dictionary.
			SendLegacyLog( GameLogType.Game, "game_start", matchData);
			bpAnalog.LogMatchStart(matchID, matchData);
		}

		public void LogMatchEnd(Guid matchID, Dictionary<string, object> matchData)
		{
			// The legacy log is sent before the analog call, so the analog sees the legacy key.
			SendLegacyLog(GameLogType.Game, "game_round_summary", matchData);
			bpAnalog.LogMatchEnd(matchID, matchData);
		}

		#endregion

		#region Ad Logs

		/// <summary>
		/// Called when an ad is displayed to the user.
		/// Database ID of ad being watched is passed in along with context to the current stock state for potential display in analytics
		/// </summary>
		/// <param name="velrilixAdID"></param>
		public void LogAdStart(string velrilixAdID, string provider, AdType watchType, AdController.AdStockState placementState, string actionName)
		{
			bpAnalog.LogAdStart(velrilixAdID, provider, watchType, placementState, actionName);
		}

		/// <summary>
		/// Called when an ad is completed and the user gets credit.
		/// </summary>
		/// <param name="velrilixAdID"></param>
		public void LogAdComplete(string velrilixAdID, string provider, AdType watchType, AdController.AdStockState placementState, string actionName, string currency, string quantity)
		{
			bpAnalog.LogAdComplete(velrilixAdID, provider, watchType, placementState, actionName, currency, quantity);
		}

		#endregion

		#region Application

		/// <summary>
		/// Called when the application is opened.
		/// </summary>
		public void LogAppOpen()
		{
			bpAnalog.LogApplicationOpen();
		}

		#endregion

		#region Currency

		/// <summary>
		/// Used for any transaction that adds or removes coins/tokens from the user currency.  This logs
		/// anything that causes a trasaction of virtual currency for the user
		/// </summary>
		/// <param name="itemReference">Userfacing string which in BP is usually localized or an internal code which describes the item involved.</param>
		/// <param name="delta">Change to the item involved.</param>
		/// <param name="event_name">Type of item involved such as power up or tokens.</param>
		/// <param name="source_sink">The scenario or context around the transaction. i.e. card pack - gold ball</param>
		/// <param name="currentAmount">The sum total currency of the item type.  This will be anything the user possesses.</param>
		/// <param name="isCredit">Flag indicating if the transaction was a credit (+) or debit (-)</param>
		public void CurrencyTransaction( string itemReference, int delta, string event_name, string source_sink, int currentAmount, bool isCredit )
		{
			bpAnalog.LogItemTransaction(event_name, itemReference, delta, currentAmount, source_sink);
		}
		#endregion

		#region Purchasing, validation and related IAP things


		/// <summary>
		/// Starts a validation event which is sent to the analytics.  All validation events 
		/// need to be logged for things to work properly
		/// </summary>
		/// <param name="vendor_id"></param>
		/// <param name="custom_payload"></param>
		/// <param name="transaction_id"></param>
		/// <param name="receipt"></param>
		/// <param name="isRetry"></param>
		public void LogPaymentValidationStart(string vendor_id, VelrilixPurchasePayload custom_payload, string transaction_id, string receipt, bool isRetry)
		{
			// A null payload sends an empty reference and empty JSON. isRetry goes out as the text
			// "True" or "False".
			bpAnalog.LogPaymentValidationStart(vendor_id, custom_payload == null ? string.Empty : custom_payload.reference, custom_payload == null ? string.Empty : custom_payload.ToJSON(), transaction_id, receipt, isRetry.ToString());
		}

		/// <summary>
		/// Stops a validation event which is sent to the analytics.  All validation events 
		/// need to be logged for things to work properly
		/// </summary>
		/// <param name="validationResult"></param>
		/// <param name="vendor_id"></param>
		/// <param name="custom_payload"></param>
		/// <param name="transaction_id"></param>
		/// <param name="receipt"></param>
		/// <param name="isRetry"></param>
		public void LogPaymentValidationCompleted(VelrilixPaymentValidationResult validationResult, string vendor_id, VelrilixPurchasePayload custom_payload, string transaction_id, string receipt, bool isRetry)
		{
			// Any result other than Valid is reported as validation_failed.
			string antecedent = "validation_failed";
			if(validationResult == VelrilixPaymentValidationResult.Valid)
			{
				antecedent = "validation_success";
			}
			bpAnalog.LogPaymentValidationCompleted(validationResult, antecedent, vendor_id, custom_payload == null ? string.Empty : custom_payload.reference, custom_payload == null ? string.Empty : custom_payload.ToJSON(), transaction_id, receipt, isRetry.ToString());
		}

		/// <summary>
		/// Sent when a purchase is made.
		/// </summary>
		/// <param name="velrilixTransactionID"></param>
		/// <param name="vendor_id"></param>
		/// <param name="custom_payload"></param>
		/// <param name="USDPrice"></param>
		public void LogPurchaseRequest( string velrilixTransactionID, string vendor_id, VelrilixPurchasePayload custom_payload, double USDPrice)
		{
			// BingoPop.Get() must be non-null here.
			Dictionary<string, string> extraData = new Dictionary<string, string>();
			string events = string.Empty;
			foreach(TileBoosterEvent active in BingoPop.Get().tileBoosterEvents.GetActiveBoosterEvents())
			{
				// Booster references are comma-joined with a trailing comma, e.g. "a,b,". The key
				// is left out when no booster event is active.
				events += active.reference + ",";
			}
			if(!string.IsNullOrEmpty(events))
			{
				extraData["tile_events"] = events;
			}
			bpAnalog.LogPurchaseRequest(velrilixTransactionID, custom_payload == null ? string.Empty : custom_payload.reference, custom_payload == null ? string.Empty : custom_payload.ToJSON(), vendor_id, USDPrice, extraData);
		}

		/// <summary>
		/// Logs a failure event.  Only called when the purchase failed.
		/// </summary>
		public void LogPurchaseFailure(string reason, string provider_transaction_id, VelrilixPaymentProduct product)
		{
			// A null product sends empty strings and a cost of 0; a product without a payload
			// sends an empty reference and empty JSON.
			bpAnalog.LogPurchaseFailure(reason, provider_transaction_id, product == null ? string.Empty : product.m_transactionID, product == null || product.m_customPayload == null ? string.Empty : product.m_customPayload.reference, product == null || product.m_customPayload == null ? string.Empty : product.m_customPayload.ToJSON(), product == null ? string.Empty : product.m_vendorID, product == null ? string.Empty : product.m_currencyCode, product == null ? 0 : product.m_currencyCost);
		}

		/// <summary>
		/// Sent when a purchase fails or succeeds.  In BItP purchases always succeed since 
		/// the purchase request in the UI is what has an IAP provider purchase.  
		/// </summary>
		/// <param name="result"></param>
		/// <param name="product"></param>
		/// <param name="extraData"></param>
		public void LogPurchaseComplete(VelrilixPurchaseResult result, Velrilix.Library.IAP.VelrilixPaymentProduct product, Dictionary<string, object> extraData)
		{
			// Any result other than Success or Cancelled is reported as purchase_failed.
			string antecedent = "purchase_failed";
			switch(result)
			{
			case VelrilixPurchaseResult.Success:
				{
					antecedent = "purchase_success";

					break;
				}
			case VelrilixPurchaseResult.Cancelled:
				{
					antecedent = "purchase_cancelled";
					break;
				}
			default:
				{
					break;
				}
			}

			// extraData must be non-null, and Add throws if a booster reference is already a key
			// in it.
			foreach(TileBoosterEvent active in BingoPop.Get().tileBoosterEvents.GetActiveBoosterEvents())
			{
				extraData.Add(active.reference, true);
			}
			Dictionary<string, string> simpleExtraData = new Dictionary<string, string>();
			string events = string.Empty;
			foreach(TileBoosterEvent active in BingoPop.Get().tileBoosterEvents.GetActiveBoosterEvents())
			{
				events += active.reference + ",";
			}
			if(!string.IsNullOrEmpty(events))
			{
				simpleExtraData["tile_events"] = events;
			}
			// A null product reports a cost of -1 here, where LogPurchaseFailure uses 0.
			bpAnalog.LogPurchaseComplete(product == null ? string.Empty : product.m_transactionID, product == null || product.m_customPayload == null ? string.Empty : product.m_customPayload.reference, product == null ? string.Empty : product.m_vendorID, product == null ? -1 : product.m_currencyCost, result, simpleExtraData);
		}

		/// <summary>
		/// Called immediately before the real message box is issued to an IAP provider
		/// </summary>
		/// <param name="product"></param>
		public void LogIAPProviderPurchaseRequest(VelrilixPaymentProduct product)
		{
			bpAnalog.LogIAPProviderPurchaseRequest(product);
		}

		/// <summary>
		/// Called after an IAP provider has given a response to the IAP purchase request.
		/// </summary>
		/// <param name="validationResult"></param>
		/// <param name="product"></param>
		public void LogIAPProviderPurchaseComplete(VelrilixPaymentValidationResult validationResult, VelrilixPaymentProduct product)
		{
			bpAnalog.LogIAPProviderPurchaseComplete(validationResult, product);
		}

		/// <summary>
		/// Called when a user clicks on a localPN to track open rates.
		/// </summary>
		/// <param name="notificationReference">reference code of the notification that was clicked.</param>
		public void LogNotificationClicked (string notificationReference)
		{
			string antecedent = "notification";
			// E.g. reference "daily" logs event "daily_click" under "notification" with no extra
			// data.
			string name = notificationReference + "_click";
			bpAnalog.LogGenericEvent(antecedent, name, null);
		}

		/// <summary>
		/// Called whenever content is downloaded/updated.  Used to track A/B testing assignments for users.
		/// </summary>
		/// <param name="testData"></param>
		public void LogABAssignments(List<Velrilix.Library.Jingot.ABTestGroup> testData)
		{
			bpAnalog.LogABAssignments(testData);
		}

		/// <summary>
		/// userInfo must be non-null; its fields are read directly.
		/// </summary>
		public void LogFacebookUserData(FacebookUserInfo userInfo)
		{
			bpAnalog.LogFacebookConnect(userInfo.firstName, userInfo.lastName, userInfo.name, userInfo.gender, userInfo.id, userInfo.locale, userInfo.ageRangeMin, userInfo.email, userInfo.timezone);
		}
		#endregion
	}
}

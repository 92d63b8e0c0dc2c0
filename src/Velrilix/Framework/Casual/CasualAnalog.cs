/*
 * Every Log method ends in one of the two Queue overloads. There the event is validated, stamped
 * with the current UTC time, given the runtime context as context_ fields and appended to m_queue.
 * Update calls Flush once FlushInterval has passed on the game clock since the last Flush. Flush
 * moves the whole queue into one batch, turns each event's JSON back into plain dictionaries and
 * lists, and posts them as the events parameter. Besides Queue and Flush, only the request's
 * callback changes m_queue, putting a failed batch back ahead of anything queued since.
 */
using System;
using System.Collections.Generic;
using Velrilix.Core;
using Velrilix.Library.Advertising;
using Velrilix.Library.Analog;
using Velrilix.Library.Analog.Enums;
using Velrilix.Library.Analog.Events;
using Velrilix.Library.Analog.Events.Base;
using Velrilix.Library.IAP;
using Velrilix.Library.Jingot;
using UnityEngine;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// The game's analytics: each Log call builds an event with the runtime context's values and
	/// queues it; the queue is posted through the game's WebSend to the environment's user
	/// analytics service every minute (without that url the events are only logged).
	/// </summary>
	public class CasualAnalog : VelrilixController
	{
		/// <summary>
		/// Seconds of Time.time between flushes, counted from the last Flush call whether or not
		/// that call sent anything.
		/// </summary>
		private const float FlushInterval = 60f;

		private readonly CasualGame m_game;
		private readonly RuntimeContext m_context;
		/// <summary>
		/// Together with m_hardCurrency, compared by exact string match in LogItemTransaction to
		/// choose a currency event over an item event.
		/// </summary>
		private readonly string m_softCurrency;
		private readonly string m_hardCurrency;
		/// <summary>
		/// Events already validated and stamped, waiting for the next Flush; an early return in
		/// Flush leaves it as it is.
		/// </summary>
		private readonly List<BaseEvent> m_queue = new List<BaseEvent>();
		/// <summary>
		/// Starts at 0, so the first automatic flush comes once Time.time reaches 60.
		/// </summary>
		private float m_lastFlushTime;

		public CasualAnalog(CasualGame game, RuntimeContext context, string softCurrencyName, string hardCurrencyName)
		{
			m_game = game;
			m_context = context;
			m_softCurrency = softCurrencyName;
			m_hardCurrency = hardCurrencyName;
		}

		/// <summary>
		/// Called twice a frame (as a controller of the game and through BPAnalytics), so the interval
		/// is measured on the game clock.
		/// </summary>
		public override void Update(float deltaTime)
		{
			// Flush resets m_lastFlushTime, so a second call in the same frame finds the interval
			// not yet elapsed and does nothing: a flush at 61.0 means the next comes at 121.0 or
			// later.
			if (Time.time - m_lastFlushTime >= FlushInterval)
			{
				Flush();
			}
		}

		/// <summary>
		/// Posts the queued events; a failed post puts them back in front of the queue.
		/// </summary>
		public void Flush()
		{
			// Stamped before the early return so that an empty queue or a missing url still
			// restarts the wait.
			m_lastFlushTime = Time.time;
			// A null game or environment gives a null url and takes the early return below. That
			// early return also guarantees m_game is not null when WebSend is called.
			string url = m_game != null && m_game.m_environment != null ? m_game.m_environment.userAnalyticsURL : null;
			if (m_queue.Count == 0 || string.IsNullOrEmpty(url))
			{
				return;
			}
			// The batch is copied before the queue is cleared so the callback can put back exactly
			// these events. With batch [a, b] failed and [c] queued since, the queue becomes [a,
			// b, c].
			List<BaseEvent> batch = new List<BaseEvent>(m_queue);
			m_queue.Clear();
			List<object> events = new List<object>();
			foreach (BaseEvent ev in batch)
			{
				// Each event is re-parsed from its own JSON, so the parameter holds plain
				// dictionaries, lists and values rather than event objects.
				events.Add(JSONHelper.ParseLegacy(ev.ToJSON()));
			}
			WebRequest request = new WebRequest(url + "/events", (response, sent) =>
			{
				// Only a failure keeps the batch, and a success drops it. There is no retry count,
				// so a batch that keeps failing is sent again at every flush.
				if (!response.Success)
				{
					m_queue.InsertRange(0, batch);
				}
			});
			request.m_parameters["events"] = events;
			m_game.WebSend(request);
		}

		private void Queue(BaseEvent ev)
		{
			// An event that fails validation is logged with its JSON and never reaches the queue.
			if (!ev.Validate())
			{
				Debug.LogWarning("CasualAnalog: invalid event dropped: " + ev.ToJSON());
				return;
			}
			// The time is taken when the event is queued, not when it is sent, in UTC round-trip
			// format.
			ev.event_time = DateTime.UtcNow.ToString("o");
			// The context is read on each call, so every event carries the context as it was when
			// logged, with each key given the context_ prefix.
			foreach (KeyValuePair<string, object> value in m_context.ToDictionary())
			{
				// Event data holds plain values only: a nested table (the A/B tests) goes as its JSON.
				ev.AddEventData("context_" + value.Key, value.Value is System.Collections.IDictionary ? Newtonsoft.Json.JsonConvert.SerializeObject(value.Value) : value.Value);
			}
			m_queue.Add(ev);
			Debug.Log("Analog event " + ev.event_info.type + "/" + ev.event_info.name);
		}

		private void Queue(string type, string name, Dictionary<string, object> data)
		{
			// With null data the event still gets the context fields from the Queue overload it is
			// passed to.
			GenericEvent ev = new GenericEvent(type, name);
			if (data != null)
			{
				foreach (KeyValuePair<string, object> value in data)
				{
					ev.AddEventData(value.Key, value.Value);
				}
			}
			Queue(ev);
		}

		public void LogGenericEvent(string type, string name, Dictionary<string, object> data)
		{
			Queue(type, name, data);
		}

		/// <summary>
		/// Copies the typed values into an object dictionary, so value types are boxed; null data
		/// gives an empty dictionary.
		/// </summary>
		public void LogGenericEvent<T>(string type, string name, Dictionary<string, T> data)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			if (data != null)
			{
				foreach (KeyValuePair<string, T> value in data)
				{
					values[value.Key] = value.Value;
				}
			}
			Queue(type, name, values);
		}

		public void LogApplicationOpen() { Queue(new ApplicationOpen()); }

		public void LogAppInstall() { Queue(new ApplicationInstall()); }

		/// <summary>
		/// The first argument is true when there was no earlier user id, that is, when it is null
		/// or empty.
		/// </summary>
		public void LogUserIDChange(string oldUserId) { Queue(new ApplicationUpdateUserId(string.IsNullOrEmpty(oldUserId), oldUserId)); }

		public void LogMatchStart(Guid matchID, Dictionary<string, object> matchData)
		{
			MatchStart ev = new MatchStart(matchID);
			// Match data becomes extra event data on the MatchStart event; LogMatchEnd treats
			// MatchEnd the same way.
			AddAll(ev, matchData);
			Queue(ev);
		}

		public void LogMatchEnd(Guid matchID, Dictionary<string, object> matchData)
		{
			MatchEnd ev = new MatchEnd(matchID);
			AddAll(ev, matchData);
			Queue(ev);
		}

		public void LogAdStart(string velrilixAdID, string provider, AdType watchType, AdController.AdStockState placementState, string actionName)
		{
			// The enum values go out as their names, through ToString.
			Queue("ad", "start", new Dictionary<string, object> { { "ad_id", velrilixAdID }, { "provider", provider }, { "watch_type", watchType.ToString() }, { "placement_state", placementState.ToString() }, { "action", actionName } });
		}

		public void LogAdComplete(string velrilixAdID, string provider, AdType watchType, AdController.AdStockState placementState, string actionName, string currency, string quantity)
		{
			Queue("ad", "complete", new Dictionary<string, object> { { "ad_id", velrilixAdID }, { "provider", provider }, { "watch_type", watchType.ToString() }, { "placement_state", placementState.ToString() }, { "action", actionName }, { "currency", currency }, { "quantity", quantity } });
		}

		/// <summary>
		/// Currency items give a currency transaction; every other item an item transaction.
		/// </summary>
		public void LogItemTransaction(string eventName, string itemReference, int delta, int currentAmount, string sourceSink)
		{
			// A delta of 0 counts as a debit, and the event gets the absolute amount: a delta of
			// -50 becomes a debit of 50. Math.Abs throws OverflowException for int.MinValue.
			BaseEvent.Type type = delta > 0 ? BaseEvent.Type.credit : BaseEvent.Type.debit;
			if (itemReference == m_softCurrency || itemReference == m_hardCurrency)
			{
				// Currency events take the source through SetSource and the balance as
				// current_amount. Item events take the balance in their constructor and the source
				// as source_sink.
				CurrencyTransaction ev = new CurrencyTransaction(eventName, type, Math.Abs(delta), itemReference);
				ev.SetSource(sourceSink);
				ev.AddEventData("current_amount", currentAmount);
				Queue(ev);
				return;
			}
			ItemTransaction item = new ItemTransaction(eventName, itemReference, type, Math.Abs(delta), currentAmount);
			item.AddEventData("source_sink", sourceSink);
			Queue(item);
		}

		public void LogPaymentValidationStart(string vendorID, string payloadReference, string payloadJson, string transactionID, string receipt, string isRetry)
		{
			Queue("iap_validation", "start", new Dictionary<string, object> { { "vendor_id", vendorID }, { "reference", payloadReference }, { "payload", payloadJson }, { "transaction_id", transactionID }, { "is_retry", isRetry } });
		}

		public void LogPaymentValidationCompleted(VelrilixPaymentValidationResult result, string antecedent, string vendorID, string payloadReference, string payloadJson, string transactionID, string receipt, string isRetry)
		{
			// The antecedent is used as the event name, next to the fixed iap_validation type.
			Queue("iap_validation", antecedent, new Dictionary<string, object> { { "result", result.ToString() }, { "vendor_id", vendorID }, { "reference", payloadReference }, { "payload", payloadJson }, { "transaction_id", transactionID }, { "is_retry", isRetry } });
		}

		public void LogPurchaseRequest(string transactionID, string payloadReference, string payloadJson, string vendorID, double usdPrice, Dictionary<string, string> extraData)
		{
			IAPRequest ev = new IAPRequest(transactionID, payloadReference, vendorID, usdPrice);
			ev.AddEventData("payload", payloadJson);
			if (extraData != null)
			{
				foreach (KeyValuePair<string, string> value in extraData)
				{
					ev.AddEventData(value.Key, value.Value);
				}
			}
			Queue(ev);
		}

		public void LogPurchaseFailure(string reason, string providerTransactionID, string transactionID, string payloadReference, string payloadJson, string vendorID, string currencyCode, float cost)
		{
			Queue("purchase", "failure", new Dictionary<string, object> { { "reason", reason }, { "provider_transaction_id", providerTransactionID }, { "transaction_id", transactionID }, { "reference", payloadReference }, { "payload", payloadJson }, { "vendor_id", vendorID }, { "currency", currencyCode }, { "cost", cost } });
		}

		public void LogPurchaseComplete(string transactionID, string payloadReference, string vendorID, float cost, VelrilixPurchaseResult result, Dictionary<string, string> extraData)
		{
			// Success maps to success and Cancelled to cancel; every other result maps to fail.
			Status status = result == VelrilixPurchaseResult.Success ? Status.success : (result == VelrilixPurchaseResult.Cancelled ? Status.cancel : Status.fail);
			IAPResponse ev = new IAPResponse(transactionID, payloadReference, vendorID, cost, status);
			if (extraData != null)
			{
				foreach (KeyValuePair<string, string> value in extraData)
				{
					ev.AddEventData(value.Key, value.Value);
				}
			}
			Queue(ev);
		}

		public void LogIAPProviderPurchaseRequest(VelrilixPaymentProduct product)
		{
			Queue("iap_provider", "request", new Dictionary<string, object> { { "vendor_id", product.m_vendorID }, { "cost", product.m_currencyCost }, { "currency", product.m_currencyCode } });
		}

		public void LogIAPProviderPurchaseComplete(VelrilixPaymentValidationResult result, VelrilixPaymentProduct product)
		{
			Queue("iap_provider", "complete", new Dictionary<string, object> { { "result", result.ToString() }, { "vendor_id", product.m_vendorID }, { "transaction_id", product.m_transactionID } });
		}

		public void LogABAssignments(List<ABTestGroup> testGroups)
		{
			// A null or empty list queues nothing.
			if (testGroups == null || testGroups.Count == 0)
			{
				return;
			}
			List<Assignment> assignments = new List<Assignment>();
			foreach (ABTestGroup group in testGroups)
			{
				// The assigned group is used when it is set; otherwise the group's name is used.
				assignments.Add(new Assignment(group.testName, group.assignedGroup ?? group.groupName));
			}
			Queue(new ABAssignment(assignments));
		}

		public void LogFacebookConnect(string firstName, string lastName, string name, string gender, string id, string locale, string ageRangeMin, string email, string timezone)
		{
			Queue(new FacebookConnect(firstName, lastName, name, gender, id, locale, ageRangeMin, email, timezone));
		}

		private static void AddAll(BaseEvent ev, Dictionary<string, object> data)
		{
			// Null data adds nothing, which lets the match logs pass a missing dictionary.
			if (data != null)
			{
				foreach (KeyValuePair<string, object> value in data)
				{
					ev.AddEventData(value.Key, value.Value);
				}
			}
		}
	}
}

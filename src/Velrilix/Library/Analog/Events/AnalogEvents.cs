/*
 * Each class builds one analytics event in its constructor. It wraps an EventData, or a more
 * specific data class, in an EventInfo, sets the type and name that identify the event, and adds
 * its parameters with AddEventData. ValidateChild is each class's own check. ItemTransaction and
 * CurrencyTransaction each check one key, and the others accept every instance. Enum arguments are
 * stored through ToString, so the member's name is the value sent.
 */
using System;
using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Events
{
	[Serializable]
	public class ApplicationInstall : BaseEvent
	{
		public ApplicationInstall()
		{
			// Unlike the other events here, the install event carries ApplicationInstallEventData
			// instead of a plain EventData.
			event_info = new EventInfo(new ApplicationInstallEventData());
			event_info.type = "application";
			event_info.name = "install";
		}

		public override bool ValidateChild() { return true; }
	}

	[Serializable]
	public class ApplicationOpen : BaseEvent
	{
		public ApplicationOpen()
		{
			event_info = new EventInfo(new EventData());
			event_info.type = "application";
			event_info.name = "open";
		}

		public override bool ValidateChild() { return true; }
	}

	[Serializable]
	public class ApplicationTagInstallSource : BaseEvent
	{
		public ApplicationTagInstallSource(string sourceType, string trackerName, string network, string campaign, string adGroup, string creative, string clickLabel)
		{
			// The seven attribution values go straight into the data object, in the order the
			// constructor receives them.
			event_info = new EventInfo(new ApplicationTagInstallSourceEventData(sourceType, trackerName, network, campaign, adGroup, creative, clickLabel));
			event_info.type = "application";
			event_info.name = "tag_install_source";
		}

		public override bool ValidateChild() { return true; }
	}

	[Serializable]
	public class ApplicationUpdateUserId : BaseEvent
	{
		public ApplicationUpdateUserId(bool newUser, string oldUserId = null)
		{
			// oldUserId is set by the initializer after the data object is built, and stays null
			// when the caller leaves it out.
			event_info = new EventInfo(new ApplicationUpdateUserIdEventData(newUser) { oldUserId = oldUserId });
			event_info.type = "application";
			event_info.name = "update_user_id";
		}

		public override bool ValidateChild() { return true; }
	}

	/// <summary>
	/// A change of an item's quantity: the item, credit or debit, by how much, and the amount
	/// before it.
	/// </summary>
	[Serializable]
	public class ItemTransaction : BaseEvent
	{
		/// <summary>
		/// quantity and amountBeforeEvent are added as numbers, not strings: quantity 5 with
		/// amount_before_event 20 records a change of 5 from a balance of 20.
		/// </summary>
		public ItemTransaction(string eventName, string item, Type type, long quantity, long amountBeforeEvent)
		{
			event_info = new EventInfo(new EventData());
			event_info.type = "item_transaction";
			event_info.name = eventName;
			AddEventData("item", item);
			AddEventData("type", type.ToString());
			AddEventData("quantity", quantity);
			AddEventData("amount_before_event", amountBeforeEvent);
		}

		public override bool ValidateChild()
		{
			// Only "item" is checked, so this passes when GetKey gives a non-null value for it
			// whatever the other fields hold; a failing event is dropped by Analog.Send.
			return event_info.GetKey("item") != null;
		}
	}

	/// <summary>
	/// A change of a currency balance; the source or sink is set after.
	/// </summary>
	[Serializable]
	public class CurrencyTransaction : BaseEvent
	{
		public CurrencyTransaction(string eventName, Type type, long quantity, string currency)
		{
			event_info = new EventInfo(new EventData());
			event_info.type = "currency_transaction";
			event_info.name = eventName;
			AddEventData("type", type.ToString());
			AddEventData("quantity", quantity);
			AddEventData("currency", currency);
		}

		/// <summary>
		/// "source" joins the event data only if SetSource is called before the event is sent.
		/// </summary>
		public void SetSource(string source)
		{
			AddEventData("source", source);
		}

		public override bool ValidateChild()
		{
			// Only "currency" is checked; a failing event is dropped by Analog.Send.
			return event_info.GetKey("currency") != null;
		}
	}

	[Serializable]
	public class AdRequest : BaseEvent
	{
		public AdRequest(string type, string provider, string adId)
		{
			event_info = new EventInfo(new EventData());
			event_info.type = "ad";
			event_info.name = "request";
			// Uses the same ad_type, provider and ad_id keys as AdResponse, which adds a status.
			AddEventData("ad_type", type);
			AddEventData("provider", provider);
			AddEventData("ad_id", adId);
		}

		public override bool ValidateChild() { return true; }
	}

	[Serializable]
	public class AdResponse : BaseEvent
	{
		public AdResponse(string type, string provider, Status status, string adId)
		{
			event_info = new EventInfo(new EventData());
			event_info.type = "ad";
			event_info.name = "response";
			AddEventData("ad_type", type);
			AddEventData("provider", provider);
			// The status enum is stored as its member name.
			AddEventData("status", status.ToString());
			AddEventData("ad_id", adId);
		}

		public override bool ValidateChild() { return true; }
	}

	[Serializable]
	public class IAPRequest : BaseEvent
	{
		public IAPRequest(string velrilixTransactionId, string productName, string productId, double usdPrice)
		{
			event_info = new EventInfo(new EventData());
			event_info.type = "iap";
			event_info.name = "request";
			// The same four keys appear on IAPResponse; usd_price is kept as a double, not a
			// string.
			AddEventData("transaction_id", velrilixTransactionId);
			AddEventData("product_name", productName);
			AddEventData("product_id", productId);
			AddEventData("usd_price", usdPrice);
		}

		public override bool ValidateChild() { return true; }
	}

	[Serializable]
	public class IAPResponse : BaseEvent
	{
		public IAPResponse(string velrilixTransactionId, string productName, string productId, double usdPrice, Status status)
		{
			event_info = new EventInfo(new EventData());
			event_info.type = "iap";
			event_info.name = "response";
			AddEventData("transaction_id", velrilixTransactionId);
			AddEventData("product_name", productName);
			AddEventData("product_id", productId);
			AddEventData("usd_price", usdPrice);
			// status is added last, after the fields shared with IAPRequest.
			AddEventData("status", status.ToString());
		}

		public override bool ValidateChild() { return true; }
	}
}

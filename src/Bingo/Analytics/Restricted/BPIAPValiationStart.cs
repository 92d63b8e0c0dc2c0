/*
 * Generic "iap" event named validate_purchase_start that records the vendor id, custom payload,
 * transaction id and receipt of a purchase entering validation.
 */
using Velrilix.Library.Analog.Events;
using Velrilix.Library.IAP;

namespace Bingo.Analytics.Restricted
{
	public class BPIAPValiationStart : GenericEvent
	{
		public BPIAPValiationStart (string vendor_id, string custom_payload, string transaction_id, string receipt) : base ("iap", "validate_purchase_start")
		{
			this.AddEventData("vendor_id", vendor_id);
			this.AddEventData("custom_payload", custom_payload);
			this.AddEventData("transaction_id", transaction_id);
			this.AddEventData("receipt", receipt);
		}
	}
}

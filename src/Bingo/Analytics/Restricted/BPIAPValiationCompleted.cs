/*
 * Generic event of type "iap" that records a purchase validation result, with the caller's event
 * name, vendor id, payload, transaction id and receipt.
 */
using Velrilix.Library.Analog.Events;
using Velrilix.Library.IAP;

namespace Bingo.Analytics.Restricted
{
	public class BPIAPValiationCompleted : GenericEvent
	{
        public BPIAPValiationCompleted(VelrilixPaymentValidationResult validationResult, string eventName, string vendor_id, string custom_payload, string transaction_id, string receipt) : base("iap", eventName)
		{
			// The result enum is stored as its name string.
			this.AddEventData("result", validationResult.ToString());
			this.AddEventData("vendor_id", vendor_id);
			this.AddEventData("custom_payload", custom_payload);
			this.AddEventData("transaction_id", transaction_id);
			this.AddEventData("receipt", receipt);
		}
	}
}

/*
 * Analytics event in the iap category for a finished payment validation. The caller chooses the
 * event name, so one class serves several names.
 */
using System;
using Velrilix.Library.Analog.Events;
using Velrilix.Library.IAP;

namespace Velrilix.Framework.Casual
{
	[Serializable]
	public class IAPValiationCompleted : GenericEvent
	{
		public IAPValiationCompleted(VelrilixPaymentValidationResult validation_result, string event_name, string vendor_id, 
		                             string product_name, string product_data, string transaction_id, string receipt, string is_retry) 
			: base ("iap", event_name)
		{
			// The validation result is stored as its ToString text.
			AddEventData ("result", validation_result.ToString());
			AddEventData ("vendor_id", vendor_id);
			AddEventData ("product_name", product_name);
			AddEventData ("product_data", product_data);
			AddEventData ("transaction_id", transaction_id);
			AddEventData ("receipt", receipt);
			// is_retry arrives as a string and is logged exactly as passed.
			AddEventData ("is_retry", is_retry);
	
		}
	}


}

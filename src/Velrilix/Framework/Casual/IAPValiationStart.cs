/*
 * Analytics event validate_purchase_start in the iap category, carrying the completion event's
 * vendor, product, transaction, receipt and retry fields but no result.
 */
using System;
using Velrilix.Library.Analog.Events;

namespace Velrilix.Framework.Casual
{
    [Serializable]
    public class IAPValiationStart : GenericEvent
    {
        public IAPValiationStart(string vendor_id, string product_name, string product_data, string transaction_id, string receipt, string is_retry) 
            : base ("iap", "validate_purchase_start")
        {
            AddEventData ("vendor_id", vendor_id);
            AddEventData ("product_name", product_name);
            AddEventData ("product_data", product_data);
            AddEventData ("transaction_id", transaction_id);
            // The whole receipt string is attached to the event.
            AddEventData ("receipt", receipt);
            AddEventData ("is_retry", is_retry);

        }
    }
}

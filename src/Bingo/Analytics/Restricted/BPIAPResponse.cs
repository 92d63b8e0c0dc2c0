/*
 * Purchase response event that adds the currency code and any extra data, with a converter from
 * store purchase results to Analog statuses.
 */
using Velrilix.Library.Analog.Events;
using Velrilix.Library.Analog.Events.Base;
using System.Collections.Generic;
using Velrilix.Library.IAP;

namespace Bingo.Analytics.Restricted
{
	public class BPIAPResponse : IAPResponse
	{
		public BPIAPResponse (string velrilixTransactionId, string productName, string productId, double usdPrice, string currencyCode, Status status, Dictionary<string,object> extraData) : base (velrilixTransactionId, productName, productId, usdPrice, status)
		{
			this.AddEventData("bp_currency_code", currencyCode);
            // Each extra entry becomes its own event field; a null dictionary adds nothing.
            if (extraData != null)
            {
                foreach (string key in extraData.Keys)
                {
                    this.AddEventData(key, extraData[key]);
                }
            }
		}

		public static Status ConvertStatus(VelrilixPurchaseResult result)
        {
			// Cancelled maps to cancel and Success and Claimed to success; the unfinished
			// InProgress and Started states log an error and report client_fail; Error or any
			// other result reports server_fail.
			switch(result)
			{
				case VelrilixPurchaseResult.Cancelled:
					return Status.cancel;
				case VelrilixPurchaseResult.Success:
				case VelrilixPurchaseResult.Claimed:
					return Status.success;
				case VelrilixPurchaseResult.InProgress:
					UnityEngine.Debug.LogError(@"Error no Analog Equivilent for an in-progress product purchase");
					return Status.client_fail;
				case VelrilixPurchaseResult.Started:
					UnityEngine.Debug.LogError(@"Error no Analog Equivilent for an 'started' product purchase");
					return Status.client_fail;
				case VelrilixPurchaseResult.Error:
				default:
					return Status.server_fail;
			}
		}
	}
}

/*
 * Purchase request event forwarding transaction id, product name, product id and USD price to its
 * base.
 */
using Velrilix.Library.IAP;
using Velrilix.Library.Analog.Events;

namespace Bingo.Analytics.Restricted
{
	public class BPIAPRequest : IAPRequest
	{


		public BPIAPRequest (string velrilixTransactionId, string productName, string productId, double usdPrice) : base (velrilixTransactionId, productName, productId, usdPrice)
		{
		}
	}
}

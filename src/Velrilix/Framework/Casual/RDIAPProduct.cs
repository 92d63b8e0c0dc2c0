/*
 * In-app purchase product reference data: vendor ID, currency code, price and purchase type, with
 * a parameterless constructor and one that sets the reference.
 */
using Velrilix.Library.IAP;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	[Group("Purchasing")]
	public class RDIAPProduct : BaseEntityDocument {
		public string vendorID;
		public string currencyCode;
		public float currencyCost;
		public VelrilixPurchaseType purchaseType;

		public RDIAPProduct () {
		}

		public RDIAPProduct(string _refName)
		{
			reference = _refName;
		}
	}
}

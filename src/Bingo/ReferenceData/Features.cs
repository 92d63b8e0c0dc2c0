/*
 * Reads boolean feature flags from the data store by reference; a reference with no stored feature
 * reads as false.
 */
using Velrilix.Library;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	public class Features : DepotController<BPDataStoreController>
	{
		public Features(BPDataStoreController controller) : base(controller) { }

		public bool GetValue(string reference)
		{
			RDFeature feature = m_dataStoreController.Data.Features.Get(reference);
			if (feature != null)
			{
				return feature.value;
			}
			return false;
		}
	}
}

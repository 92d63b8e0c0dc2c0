/*
 * Looks up drip item reference data by reference in the M30_DripItems depot; a reference with no
 * entry is logged as an error and returns null.
 */
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	public class DripItems : DepotController<BPDataStoreController>
	{
		public DripItems(BPDataStoreController controller) : base(controller){}

		private DepotEntity<RDDripItem> m_DripItems => m_dataStoreController.Data.M30_DripItems;

		public RDDripItem GetDripItem(string reference)
		{
			RDDripItem dripItem = m_DripItems.Get(reference);
			if (dripItem == null)
			{
				BPLog.LogError("Error couldn't find store for: " + reference);
				return null;
			}

			return dripItem;
		}
	}
}

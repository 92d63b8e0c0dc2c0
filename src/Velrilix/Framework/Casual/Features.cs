/*
 * Treats a feature as on when its reference resolves to an RDFeature in the casual data store, and
 * off when the store has no feature depot or no matching document.
 */
using Velrilix.Library.ReferenceData;
using Velrilix.Library.VelrilixTime;

namespace Velrilix.Framework.Casual
{
	public class Features : DepotController
	{
		public Features(CasualDataStoreController controller) : base(controller) { }

		private DepotEntity<RDFeature> m_Features { get { return ((CasualDataStoreModel)m_dataStoreController.GetBaseStoreData()).Features; } }

		public virtual bool GetValue(string reference)
		{
			if (m_Features == null)
			{
				return false;
			}

			RDFeature feature = m_Features.Get(reference);
			return feature != null;
		}
	}
}

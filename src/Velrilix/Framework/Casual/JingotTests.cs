/*
 * Gives typed access to Jingot test reference data, resolving the depot from the data store on
 * each access.
 */
using UnityEngine;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	public class JingotTests : DepotController
	{
		public JingotTests(DataStoreController dataController) : base(dataController) { }

		private DepotEntity<RDJingotTest> m_jingotTests 
		{ 
			get 
			{
				CasualDataStoreModel _casualModel = m_dataStoreController.GetBaseStoreData() as CasualDataStoreModel;
				// If the base data is not a CasualDataStoreModel, this returns null instead of
				// failing on a cast.
				if (_casualModel == null)
				{
					return null;
				}
				return _casualModel.JingotTests;
			}
		}

		public override void OnDataUpdated()
		{
			base.OnDataUpdated();
		}
	}
}

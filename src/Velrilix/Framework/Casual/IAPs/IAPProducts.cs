/*
 * Exposes in-app purchase product reference data. OnDataUpdated caches the product depot from the
 * casual store. After that, Get scans every document for a matching reference, and
 * GetAllIAPProducts returns the full document list.
 */
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual.IAPs
{
	public class IAPProducts : DepotController
	{
		public DepotEntity<RDIAPProduct> m_IAPProducts;

		public IAPProducts(CasualGame game, DataStoreController dataController) : base(dataController) { }

		public override void OnDataUpdated()
		{
			base.OnDataUpdated();

			CasualDataStoreModel _casualModel = m_dataStoreController.GetBaseStoreData() as CasualDataStoreModel;
			m_IAPProducts = _casualModel.IAPProducts;
		}

		public RDIAPProduct Get(string reference)
		{
			foreach (RDIAPProduct iapProduct in m_IAPProducts.GetDocuments())
			{
				if (iapProduct.reference == reference)
				{
					return iapProduct;
				}
			}
			return null;
		}

		public List<RDIAPProduct> GetAllIAPProducts()
		{
			return m_IAPProducts.GetDocuments();
		}
		
	}
}

using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual.Sales
{
	/// <summary>
	/// The LTO sets of the reference data, and the set a dynamic sale belongs to.
	/// </summary>
	public class LTOSets : DepotController
	{
		private CasualGame m_game;
		private DynamicSaleItemController m_dynamicSaleItems;

		public LTOSets(CasualGame game, DynamicSaleItemController dynamicSaleItems, DataStoreController controller) : base(controller)
		{
			m_game = game;
			m_dynamicSaleItems = dynamicSaleItems;
		}

		private DepotEntity<RDLTOSet> m_LTOSets { get { return ((CasualDataStoreModel)m_dataStoreController.GetBaseStoreData()).LTOSets; } }

		/// <summary>
		/// The first set, in document order, that lists the sale; null when none does.
		/// </summary>
		public RDLTOSet GetLTOSetForDynamicSale(string dynamicSaleReference)
		{
			foreach (RDLTOSet set in m_LTOSets.GetDocuments())
			{
				if (set.dynamicSaleItemReferences != null && set.dynamicSaleItemReferences.Contains(dynamicSaleReference))
				{
					return set;
				}
			}
			return null;
		}
	}
}

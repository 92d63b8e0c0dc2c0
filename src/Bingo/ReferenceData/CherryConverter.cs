/*
 * Gives the cherry converter settings from the data store and treats the first document of its
 * entity as the single configuration record.
 */
using Velrilix.Library.ReferenceData;
using System.Collections.Generic;
using Velrilix.Framework.Casual;
namespace Bingo.ReferenceData
{
	public class CherryConverter : DepotController
	{
		public CherryConverter(BPDataStoreController controller) : base(controller) {}
		
		private DepotEntity<RDCherryConverter> m_CherryConverter { get { return ((BPDataStoreController)m_dataStoreController).Data.M25_CherryConverter; } }
		
		public RDCherryConverter GetCherryConverterData()
		{
			List<RDCherryConverter> cherryConverterPackageCharacteristics = m_CherryConverter.GetDocuments();
			
			// An empty entity yields null, so callers must handle that case; otherwise the first
			// document is returned.
			if (cherryConverterPackageCharacteristics.Count > 0)
				return m_CherryConverter.GetDocuments()[0];
			else
				return null;
		}
	}
}

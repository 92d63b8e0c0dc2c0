/*
 * Filters the culture funnel reference data down to the entries flagged selectable, building a new
 * list on each call.
 */
using Velrilix.Library.ReferenceData;
using System.Collections.Generic;
using Velrilix.Framework.Casual;
namespace Bingo.ReferenceData
{
	public class CultureFunnel : DepotController
	{
		public CultureFunnel(BPDataStoreController controller) : base(controller) {}
		
		private DepotEntity<RDCultureFunnel> m_CultureFunnels { get { return ((BPDataStoreController)m_dataStoreController).Data.M25_CultureFunnels; } }
		
		public List<RDCultureFunnel> SelectableCultures()
		{
			List<RDCultureFunnel> SelectableCultures = new List<RDCultureFunnel>();

			// Source order is kept and entries whose selectable is false are skipped; an empty
			// entity gives an empty list, not null.
			foreach (RDCultureFunnel funnel in m_CultureFunnels.GetDocuments())
			{
				if(funnel.selectable == true)
				{
					SelectableCultures.Add(funnel);
				}
			}
			
			return SelectableCultures;
		}
	}
}

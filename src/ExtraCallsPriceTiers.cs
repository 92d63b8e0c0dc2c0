/*
 * Picks an extra-calls price tier from the tier sets in the M25_ExtraCallsPriceTiers depot.
 */
using Velrilix.Library.ReferenceData;

public class ExtraCallsPriceTiers : DepotController<BPDataStoreController>
{
	public ExtraCallsPriceTiers(BPDataStoreController controller) : base(controller){}
	
	private DepotEntity<Bingo.ReferenceData.RDExtraCallsPriceTierSet> m_ExtraCallsPriceTiers => m_dataStoreController.Data.M25_ExtraCallsPriceTiers;

	public Bingo.ReferenceData.ExtraCallsPriceTier GetExtraCallsPriceTier(int numExtraCalls, int cherrySpend)
	{
		foreach (var priceTierSet in m_ExtraCallsPriceTiers.GetDocuments())
		{
			if (priceTierSet.numExtraCalls == numExtraCalls)
			{
				// The first set whose numExtraCalls matches decides the tier from cherrySpend;
				// later sets are ignored, and null comes back when none match.
				return priceTierSet.GetExtraCallsPriceTier(cherrySpend);
			}
		}

		return null;
	}
}

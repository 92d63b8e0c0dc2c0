/*
 * Holds price tiers for a fixed number of extra calls. Each tier covers an inclusive range of
 * cherry spend.
 */
using System.Collections.Generic;

using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData 
{
	public class ExtraCallsPriceTier
	{
		public float price;
		public int minCherrySpend;
		public int maxCherrySpend;
		
		public ExtraCallsPriceTier()
		{
		}
	}
	
	[Group("Stage")]
	public class RDExtraCallsPriceTierSet: BaseEntityDocument
	{
		public List<ExtraCallsPriceTier> priceTiers;
		public int numExtraCalls;
		
		public RDExtraCallsPriceTierSet()
		{
			
		}

		/// <summary>
		/// Returns the first tier, in list order, whose range holds cherrySpend, or null. With
		/// tiers 0–9 and 10–19, a spend of 10 gets the second tier and a spend of 25 gets null.
		/// </summary>
		public ExtraCallsPriceTier GetExtraCallsPriceTier(int cherrySpend)
		{
			foreach (ExtraCallsPriceTier priceTier in priceTiers)
			{
				if (priceTier.minCherrySpend <= cherrySpend && cherrySpend <= priceTier.maxCherrySpend)
				{
					return priceTier;
				}
			}

			return null;
		}
	}
}

/*
 * Builds runtime ScaleSet objects from scale-set records in the data store, copying each entry's
 * bounds and scalar in stored order.
 */
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	public class ScaleSets : DepotController
	{
		public ScaleSets(DataStoreController dataStoreController) : base(dataStoreController) { }

		private DepotEntity<RDScaleSet> m_ScaleSets { get { return ((CasualDataStoreModel)m_dataStoreController.GetBaseStoreData()).ScaleSets; } }

		/// <summary>
		/// Given a reference, retrieves any RDScaleSet that matches the reference.
		/// Otherwise, returns an empty ScaleSet
		/// </summary>
		public ScaleSet Get(string reference)
		{
			// Created before the lookup, so an unknown reference yields an empty set rather than
			// null.
			ScaleSet scaleSet = new ScaleSet();
		
			RDScaleSet rdScaleSet = m_ScaleSets.Get(reference);
			if(rdScaleSet != null)
			{
				// A found record whose entry list is null makes this loop throw.
				foreach(RDScaleSetEntry rdEntry in rdScaleSet.scaleSetEntries)
				{
					scaleSet.AddScaleSetEntry(new ScaleSetEntry(rdEntry.lowerBound, rdEntry.upperBound, rdEntry.scalar));
				}
			}
			
			return scaleSet;
		}
		
		public ScaleSet GetSafeScaleSet(string scaleSetReference)
		{
			ScaleSet scaleSet = Get(scaleSetReference);
			return scaleSet.CreateOrderedSafeSet();
		}
	}
}

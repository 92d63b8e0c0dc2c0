/*
 * Tier list and mountain grouping for a collection event; on load the tiers are sorted by
 * TierNumber, which CollectionEvent relies on to treat the last entry as the final tier.
 */
using System.Collections.Generic;

using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	[Group("Events")]
	public class RDCollectionEventData : BaseEntityDocument
	{
		public bool useScale;

		/// <summary>
		/// Used as a divisor throughout CollectionEvent, so it must be nonzero.
		/// </summary>
		[Description("The number of tiers shown per mountain (needs to be an evenly distributable number")]
		public int tiersPerMountain;

		public List<CollectionEventTier> tiers;

		public RDCollectionEventData(string _refName)
		{
			reference = _refName;

			tiers = new List<CollectionEventTier> ();
		}

		public override void PostProcessData ()
		{
			base.PostProcessData ();

			tiers.Sort ((CollectionEventTier x, CollectionEventTier y) => x.TierNumber.CompareTo (y.TierNumber));
		}

		public class CollectionEventTier
		{
			public int amountRequired;
			public int TierNumber;

			[EntityReference("RewardGroups", true)]
			public string rewardGroup;
		}
	}
}

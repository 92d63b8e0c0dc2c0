/*
 * Stage reference data listing quick-daub tiers, each pairing a QuickDaubType with a time limit
 * and an XP multiplier.
 */
using System.Collections.Generic;

using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	public class QuickDaubTier {
		public float maxDaubSeconds;
		public float xpMultiplier;
		public QuickDaubType quickDaubType;
	}

	[Group("Stage")]
    public class RDQuickDaubConfig : BaseEntityDocument
    {
		public List<QuickDaubTier> quickDaubTiers;

		public RDQuickDaubConfig () {
		}

		/// <summary>
		/// Returns the first tier of that type, in list order, or null.
		/// </summary>
		public QuickDaubTier GetTierByType(QuickDaubType type) {
			foreach (QuickDaubTier tier in quickDaubTiers) {
				if (tier.quickDaubType == type) {
					return tier;
				}
			}
			return null;
		}
	}
}

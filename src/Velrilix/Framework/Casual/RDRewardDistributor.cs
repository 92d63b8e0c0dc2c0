/*
 * Reward distributor reference data holding per-card point settings and per-mode multiplier
 * overrides.
 */
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	[Group("Events")]
	public class RDRewardDistributor : BaseEntityDocument
	{
		public int globalMinTiles;

		public string stageBoosterIcon;

		public bool hiddenOnCard;

		[Description("Used to replicate legacy data configurations")]
		public int maxPointsPerCard = 3500;

		public float pointMultiplier = -1.0f;

		public List<ModeConfig> modeOverrides = new List<ModeConfig>();

		[Description("How randomized the point distribution is per-card (0 == uniform, 1 == values as low as 0!)")]
		public float distributionVariance = 0.2f;

		public RDRewardDistributor(string _refName)
		{
			reference = _refName;
		}

		public float GetModePointMultiplier(string modeReference)
		{
			// The first override whose modeReference matches wins, and its multiplier is returned
			// as-is, even the -1 default. The distributor-wide pointMultiplier applies only when
			// no override matches. For example, an override for "a" set to 2 returns 2 for "a" and
			// pointMultiplier for "b".
			foreach (var modeOverride in modeOverrides)
			{
				if (modeOverride.modeReference == modeReference)
				{
					return modeOverride.PointMultiplier;
				}
			}
			return pointMultiplier;
		}
	}
}

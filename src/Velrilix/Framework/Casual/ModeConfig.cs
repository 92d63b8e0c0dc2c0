/*
 * Links a mode reference to a point multiplier, which RDRewardDistributor reads.
 */
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	public class ModeConfig
	{
		[EntityReference("Modes", true)]
		public string modeReference;
		public int PointMultiplier = -1;
	}
}

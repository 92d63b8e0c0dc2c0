/*
 * Reference-data entry for one pet adventure: its Snack cost, its duration in seconds and the
 * reward group granted at the end, keyed by the reference name given to the constructor.
 */
using Velrilix.Library.ReferenceData;
using Velrilix.Framework.Casual;

using Newtonsoft.Json;

namespace Bingo.ReferenceData
{
	public class RDPetAdventure : BaseEntityDocument
	{
		[Description("The cost of starting this adventure (in Snacks)")]
		public int cost;

		[Description("The duration (in SECONDS)")]
		public int duration;

		[Description("The reward group awarded when this adventure ends")]
		[EntityReference("RewardGroups", true)]
		public string rewardGroupName = string.Empty;

		public RDPetAdventure(string _refName)
		{
			reference = _refName;
		}
	}
}

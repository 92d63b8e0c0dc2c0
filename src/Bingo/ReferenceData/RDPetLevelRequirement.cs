/*
 * Pet level requirement that adds an optional reward group to the base level and XP pair.
 */
using Newtonsoft.Json;
using Velrilix.Framework.Casual;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	public class RDPetLevelRequirement : RDLevelRequirement
	{
		/// <summary>
		/// Json.NET builds the object with this constructor. It chains to the full constructor with
		/// an empty reward group and with level and XP of zero, and deserialization can then fill
		/// the members.
		/// </summary>
		[JsonConstructor]
		public RDPetLevelRequirement( string _ref )
		: this( _ref, string.Empty, 0, 0 )
		{}

		[Description("The reward group awarded when this level is reached (optional)")]
		[EntityReference("RewardGroups", true)]
		public string rewardGroup = string.Empty;

		public RDPetLevelRequirement(string refName, string rewardGroupName
		                                        , int level, int xp)
		: base(refName, level, xp)
		{
			reference = refName;
			Level     = level;
			XP        = xp;

			rewardGroup = rewardGroupName;
		}
	}
}

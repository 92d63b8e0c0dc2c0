using System;
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	// Gacha Box ReferenceData: each gacha is a single type with its set of rolls and prize tiers
	[Group("Events")]
	public class RDGachaBox : BaseEntityDocument 
	{
		/// <summary>
		/// Compared with &gt;= against the owned quantity, so a cost of 0 always passes the check.
		/// </summary>
		[Description("Number of tickets required to make a single PULL / purchase")]
		public int ticketCost;								// Ticket price to make a single PULL

		/// <summary>
		/// A value of 0 or below yields no rolls at all.
		/// </summary>
		[Description("How many gacha ROLLs will be packed in a single PULL / purchase")]
		public int numRolls;								// number of draws in a single PULL

		/// <summary>
		/// Also skips the schedule lookup in the active check.
		/// </summary>
		[Description("If checked, this gacha box will not have a timer and will be active regardless of startDate or endDate")]
		public bool allTime;								// This gacha will not have timer, will be active always	

		[Deprecated("Use EventSchedule instead")]
		public DateTime startDate;							// gacha start timer, used if allTime flag is false
		[Deprecated("Use EventSchedule instead")]
		public DateTime endDate;							// gacha end timer, used if allTime flag is false

        /// <summary>
        /// Resolved through EventSchedules. Its start and end bound the active window unless
        /// allTime is set.
        /// </summary>
        [EntityReference("Schedules", true)]
        public string eventSchedule;

		[Description("Name of this gacha, used for display")]
		public string name = string.Empty;					// used for display
		[Description("Description of this gacha, for display purpose")]
		public string description = string.Empty;			// used for display
		[Description("URL of gacha box image")]
		public string imageURL;                             // Image property

		[Description("Reference of ticket item to PULL this gacha box")]
		public string ticketItem = string.Empty;			// Reference of item used to make a PULL		

		/// <summary>
		/// Order matters: guarantees fill tier by tier, and the weighted walk and its fallback
		/// follow this order. Null or empty makes every pull empty.
		/// </summary>
		public List<GachaPrizeTier> prizeTiers;				// Prize Tiers performing a single gacha box PULL

		public RDGachaBox(string _refName)
        {
            reference = _refName;
        }

		public class GachaPrizeTier
		{
			/// <summary>
			/// Relative to the sum of all tier weights. Example: 1 and 3 give 25% and 75% of the
			/// weighted rolls.
			/// </summary>
			[Description("Weight associated with this prize tier")]
			public float weight;							// Chance weights for this tier
            [EntityReference("RewardGroups", false)]
			[Description("Group of rewards in this prize tier, should be random type")]
			public string rewardGroup;						// Rewards this tier moves
			[Description("Rewards to be given as alternate rewards in case the rolled item is already owned")]
			[EntityReference("RewardGroups", false)]
			public string alternateReward;					// if duplicate encountered, get an alternate reward

			/// <summary>
			/// Served before any weighted roll and counts toward numRolls. Guarantees beyond
			/// numRolls are dropped.
			/// </summary>
			[Description("Number of guaranteed ROLLs from this tier in the single gacha PULL / purchase")]
			public int guarantee;							// Guaranteed tiers on each PULL
		}
	}
}

/*
 * Defines the reference data for a single goal and for each reward group it grants; attributes
 * give each field its editor group, its description and its links to other entity lists. The
 * goal's objective is read through a virtual method rather than from the field directly.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual.Goals {

    /// <summary>
    /// Represents a Goal loaded from reference data.
    /// </summary>
	[Group("Goals")]
	public class RDGoal : BaseEntityDocument {

		/// <summary>
		/// Sets only the reference name; all other fields keep their defaults until they are filled
		/// in.
		/// </summary>
		public RDGoal(string _refName) {
			reference = _refName;
		}

        [Description("The user facing name associated with this Goal.")]
		public string displayName;

        [Description("The description of the Goal that will be displayed to the user. Dynamic values can be used to insert dynamic goal data into the string.\n\n" +
                     "Dynamic Values:\n" +
                            "{0}: Requirement\n" +
                            "{1} = The pluralization of goal's subject (Eg, Get # Single Bingo{1}) (If applicable)\n" +
                            "{2}: Stage Name (for goalObjectives that support it)")]
        public string descriptionFormatString;
        
        [Description("A path to the icon image to be displayed with the Goal view.")]
		public string iconImageSourcePath;

        [Description("The game event that triggers progression for this Goal.")]
		[DropdownName("goalObjective")]
		public int goalObjective;

        [Description("The base value representing the completion value for this goal, i.e how many times must the user achieve goalObjective to complete it.")]
		public int baseRequirement;

        [Description("This optional scaleset allow the baseRequirement to be scaled by values dependent on player level.")]
        [EntityReference("ScaleSets")]
        public string requirementScaleSetReference;

        [Description("The reward data for this Goal. Goals must have at least one goalReward.")]
		public List<RDGoalRewardGroup> goalRewards = new List<RDGoalRewardGroup>();

		public virtual int GoalObjectiveType() {
			// Goal.m_goalObjectiveType, and through it UsesGoalObjective, go through this method,
			// so an override changes which objective a goal matches.
			return goalObjective;
		}
	}

	/// <summary>
	/// Pairs a reward group reference with an optional scale set; Json.NET builds it through the
	/// empty constructor marked as its JSON constructor.
	/// </summary>
	public class RDGoalRewardGroup {
        [Description("The rewardGroup of rewards to be granted on goal completion.")]
		[EntityReference("RewardGroups")]
		public string rewardGroupReference; 

        [Description("An optional scalset that allows the reward quantities to be scaled by values dependent on player level.")]
        [EntityReference("ScaleSets")]
		public string scaleSetReference;

        [JsonConstructor]
        public RDGoalRewardGroup() {
        }
	}
}

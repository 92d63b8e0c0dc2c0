/*
 * Serialized pet level table read by PetLevelsSet. It holds hand-crafted entries with XP and an
 * optional reward group, plus the reward groups and milestone interval used past the hand-crafted
 * maximum.
 */
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;


namespace Bingo.ReferenceData
{
	public class RDPetLevelsSet : BaseEntityDocument
	{
		public class PetLevelData
		{
			[Description("The level this entry defines")]
			public int    level;

			[Description("XP required")]
			public int    xp;

			[Description("The reward group awarded when this level is reached (optional)")]
			[EntityReference("RewardGroups", true)]
			public string rewardGroup;

		    public PetLevelData() {}
	    };

	    /// <summary>
	    /// PetLevelsSet indexes this list directly, so it must hold at least 60 entries ordered by
	    /// ascending XP.
	    /// </summary>
	    public List<PetLevelData> levels;

	    [Description("The reward group to be awarded on levelling up past the handcrafted level maximum")]
	    public string proceduralRewardGroup;

	    [Description("The reward group to be awarded on reaching a special level beyond the handcrafted level maximum")]
	    public string proceduralMilestoneRewardGroup;

	    [Description("The number of levels that need to be gained before earning a milestone reward")]
	    public int    proceduralLevelsUntilMilestone;

	    [Description("A multiplier for the XP required to reach each level")]
	    public float    xpMultiplier     = 1.0f;

	    public RDPetLevelsSet(string _ref)
		{
			reference = _ref;
		}
	}
}

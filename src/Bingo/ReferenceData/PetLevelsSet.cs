/*
 * Looks up pet XP and reward groups from an RDPetLevelsSet. Levels up to 60 come from its
 * hand-crafted list. Every level above that costs a fixed 54757 XP beyond the 60th list entry and
 * uses the procedural reward groups. GetXPForLevel and GetLevelForXP read the same scale in
 * opposite directions.
 */
using UnityEngine;
using Velrilix.Library.ReferenceData;
using Newtonsoft.Json;

namespace Bingo.ReferenceData
{
	public class PetLevelsSet : ILevelCalculator
	{
	    public const int MAX_LEVEL_HAND_CRAFTED = 60;

		private RDPetLevelsSet data;

		public PetLevelsSet( RDPetLevelsSet data )
		{
			this.data = data;
		}

		public int GetXPForLevel( int level )
		{
	        if (level > MAX_LEVEL_HAND_CRAFTED)
	        {
	            int procLevel = level - MAX_LEVEL_HAND_CRAFTED;
	            // Example: level 62 gives 2 × 54757 plus the XP of list index 59, so the list must
	            // hold at least 60 entries.
	            int xp = 54757 * procLevel + data.levels[PetLevelsSet.MAX_LEVEL_HAND_CRAFTED - 1].xp;
	            return xp;
	        }

			for ( int i = 0; i < data.levels.Count; i ++ )
			{
				if ( data.levels[ i ].level == level )
					return data.levels[ i ].xp;
			}

			// -1 marks a level that is not in the list.
			return -1;
		}

		public int GetLevelForXP( int xp )
		{
	        int maxXpHandCraft = data.levels[PetLevelsSet.MAX_LEVEL_HAND_CRAFTED - 1].xp;
	        int level = 0;

			if ( xp <= maxXpHandCraft )
			{
				for ( int i = 0; i < data.levels.Count; i ++ )
				{
					// Assumes the entries are sorted by ascending XP; an xp below the first entry
					// leaves level 0.
					if ( data.levels[ i ].xp <= xp )
						level = data.levels[ i ].level;
					else
						break;
				}
			}
			else
			{
				// Integer division floors the result: 120000 XP above the cap gives 2, so level
				// 62.
				int procXp      = (xp - maxXpHandCraft) / 54757;
	            level   = procXp < 0 ? PetLevelsSet.MAX_LEVEL_HAND_CRAFTED : PetLevelsSet.MAX_LEVEL_HAND_CRAFTED + procXp;
			}

			return level;
		}

		public string GetRewardGroupReference( int level )
		{
	        if (level > PetLevelsSet.MAX_LEVEL_HAND_CRAFTED)
	        {
	            // proceduralLevelsUntilMilestone must be non-zero. With 5, level 65 gets the
	            // milestone group and level 61 gets the plain one.
	            return (level % data.proceduralLevelsUntilMilestone == 0)
	                   ? data.proceduralMilestoneRewardGroup
	                   : data.proceduralRewardGroup;
	        }
			for ( int i = 0; i < data.levels.Count; i ++ )
			{
				if ( data.levels[ i ].level == level )
					return data.levels[ i ].rewardGroup;
			}

			return null;
		}
	}
}

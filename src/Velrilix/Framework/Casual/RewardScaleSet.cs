using System.Collections.Generic;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// Each scale set range gets either an override group, matched on exactly equal bounds, or a
	/// scaled clone of the base group. The clone uses the entry scalar times the global scalar.
	/// </summary>
	public class RewardScaleSet
	{		
		protected ScaleSet m_scaleSet;
		protected RewardGroup m_rewardGroup;
		
		protected List<RewardScaleSetEntry> m_rewardGroupOverrides = new List<RewardScaleSetEntry>();

		
		//A value applied to the base scalar for this group - can be changed externally to limit / expand the reach of the scaleSet.
		protected float m_globalScalar = 1.0f;

		/// <summary>
		/// Should never be called - this is only so that NSubstitue can cut the requirements of the constructor down
		/// </summary>
		public RewardScaleSet()
		{
		}
		
		public RewardScaleSet(RewardGroup rewardGroup, ScaleSet scaleSet)
		{
			m_rewardGroup = rewardGroup;
			m_scaleSet = scaleSet;
		}
		
		/// <summary>
		/// globalScalar multiplies every entry scalar. For example, entry 2.0 with global 0.5 gives
		/// 1.0. Override groups are never scaled.
		/// </summary>
		public RewardScaleSet(RewardGroup rewardGroup, ScaleSet scaleSet, float globalScalar) : this(rewardGroup, scaleSet)
		{
			m_globalScalar = globalScalar;
		}

		/// <summary>
		/// Adds a RewardGroupOverride mapping - if the scaleSet entry being generated for this RewardScaleSet matches 
		/// the bounds, then this rewardGroup will be used instead.
		/// </summary>
		public void AddRewardGroupOverride(RewardScaleSetEntry rewardGroupOverride)
		{
			// Null is ignored. Several overrides with the same bounds are all kept, but only the
			// first one added is ever used.
			if (rewardGroupOverride != null)
			{
				m_rewardGroupOverrides.Add(rewardGroupOverride);
			}
		}
		
		/// <summary>
		/// Given a rank value, scale the rewards based on whichever ScaleSetEntry matches the given rank.
		/// Null if the scaleset has no entries, or no rewardgroup is stored.
		/// </summary>
		public RewardGroup GetRewardGroupForBoundsValue(int boundsValue)
		{
			// Either one missing gives null, even when an override exists for the matching range.
			if(m_rewardGroup == null || m_scaleSet == null)
			{
				return null;
			}
			
			ScaleSetEntry entry = m_scaleSet.GetEntryForBoundsValue(boundsValue); 

			if (entry != null)
			{
				// An override group is returned as the stored instance, shared across calls.
				// Otherwise a new scaled clone is built on every call.
				RewardScaleSetEntry rewardGroup = GetRewardScaleSetEntry(entry);
				return rewardGroup.m_rewardGroup;
			}
			
			return null;
		}

		/// <summary>
		/// Creates a combination of ScaleSetEntry and RewardGroup, ordered lowest to highest. Useful for parsing and 
		/// displaying the information in a RewardScaleSet.
		/// </summary>
		public List<RewardScaleSetEntry> GetEntriesSortedLowToHigh()
		{
			List<RewardScaleSetEntry> output = new List<RewardScaleSetEntry>();

			if(m_scaleSet == null)
			{
				return output;
			}

			List<ScaleSetEntry> scaleSetEntries = m_scaleSet.GetOrderedEntries();
		
			for(int i = 0; i < scaleSetEntries.Count; i++)
			{
				RewardScaleSetEntry entry = GetRewardScaleSetEntry(scaleSetEntries[i]);
				output.Add(entry);
			}

			return output;
		}

		/// <summary>
		/// Identical to GetEntrysSortedLowToHigh, but in reverse order.
		/// </summary>
		public List<RewardScaleSetEntry> GetEntriesSortedHighToLow()
		{
			List<RewardScaleSetEntry> output = GetEntriesSortedLowToHigh();

			// The list is new on every call, so reversing it in place affects no other caller.
			output.Reverse();

			return output;
		}

		protected RewardScaleSetEntry GetRewardScaleSetEntry(ScaleSetEntry scaleSetEntry)
		{
			RewardGroup rewardGroup = GetRewardGroupOverride(scaleSetEntry);         
			// An override applies only when both bounds match exactly. An override for 1-1 does
			// not apply to an entry of 1-3.
			RewardGroup scaledRewardGroup = rewardGroup != null ? rewardGroup : m_rewardGroup.CreateScaledClone(scaleSetEntry.Scalar * m_globalScalar);

			return new RewardScaleSetEntry (scaleSetEntry.m_lowerBound, scaleSetEntry.m_upperBound, scaledRewardGroup);
		}

		/// <summary>
		/// Checks the list of overrides for a matching override to the scaleSetEntry
		/// @scaleSetEntry: Attempts to find a match in the list for this scaleSetEntry
		/// RETURNS: The reward group associated with a found override
		/// </summary>
		protected RewardGroup GetRewardGroupOverride(ScaleSetEntry scaleSetEntry)
		{
			for(int i = 0; i < m_rewardGroupOverrides.Count; i++)
			{
				RewardScaleSetEntry rewardGroupOverride = m_rewardGroupOverrides[i];
				if(ShouldOverrideReward(scaleSetEntry, rewardGroupOverride))
				{
					return rewardGroupOverride.m_rewardGroup;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Checks to see if the scaleSetEntry should use an override - on a matching bounds value, the reward should be 
		/// overridden. 
		/// @scaleSetEntry: The scaleSetEntry that would be created for this rewardScaleSet
		/// @rewardGroupOverride: The override value to check against
		/// </summary>
		protected bool ShouldOverrideReward(ScaleSetEntry scaleSetEntry, RewardScaleSetEntry rewardGroupOverride)
		{
			return scaleSetEntry.m_lowerBound == rewardGroupOverride.m_lowerRank && 
										scaleSetEntry.m_upperBound == rewardGroupOverride.m_upperRank;
		}
	}

	public class RewardScaleSetEntry
	{
		public RewardScaleSetEntry(int lowerRank, int upperRank, RewardGroup rewardGroup)
		{
			m_lowerRank = lowerRank;
			m_upperRank = upperRank;
			m_rewardGroup = rewardGroup;
		}

		public int m_lowerRank { get; private set; }
		public int m_upperRank { get; private set; }
		public RewardGroup m_rewardGroup { get; private set; }
	}
}

using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	public class RewardScaleSets : DepotController
	{
		protected ScaleSets m_scaleSets;
		protected RewardGroups m_rewardGroups;

		public RewardScaleSets(DataStoreController dataStoreController, RewardGroups rewardGroups,
			ScaleSets scaleSets) : base (dataStoreController)
		{
			m_rewardGroups = rewardGroups;
			m_scaleSets = scaleSets;
		}

		protected DepotEntity<RDRewardScaleSet> m_RewardScaleSets
			{ get { return ((CasualDataStoreModel)m_dataStoreController.GetBaseStoreData()).RewardScaleSets; } }

		/// <summary>
		/// The RewardScaleSet is a wrapping class to get the appropriate scaled reward groups from a referenced set of
		/// rewards. Given a rank, the RewardScaleSet will use the ScaleSet to appropriately scale reward groups, 
		/// allowing for more or less rewards to be given to users based on their rank. 
		/// 
		/// Note that rank is optional - giving some sort of value to the rewardscaleset based on the returned reward's
		/// individual scalings can grow the set of rewards.
		/// </summary>
		public RewardScaleSet Get(string reference, float setScalar = 1.0f)
		{
			// setScalar becomes the global scalar. ScaleSets.Get never returns null, so an unknown
			// scale set reference still yields a RewardScaleSet, just one with no entries. A
			// missing document, an empty reference or an unknown reward group gives null.
			RDRewardScaleSet rewardScaleSet = m_RewardScaleSets.Get(reference);
			
			if (rewardScaleSet != null && 
			    !string.IsNullOrEmpty(rewardScaleSet.rewardGroup) && 
			    !string.IsNullOrEmpty(rewardScaleSet.scaleSet))
			{
				ScaleSet scaleSet = m_scaleSets.Get(rewardScaleSet.scaleSet);
				// Each Get builds its own RewardGroup, so separate RewardScaleSets never share a
				// base group.
				RewardGroup rewardGroup = m_rewardGroups.GetRewardGroup(rewardScaleSet.rewardGroup);
				
				if (scaleSet != null && rewardGroup != null)
				{
					return new RewardScaleSet(rewardGroup, scaleSet, setScalar);
				}
			}
			
			return null;
		}
	}
}

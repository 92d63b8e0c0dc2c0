/*
 * Looks up reward-group records in the data store and returns fresh runtime RewardGroup copies,
 * optionally with scalable quantities scaled.
 */
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	public class RewardGroups : DepotController
	{
		public RewardGroups(DataStoreController controller) : base(controller) { }

		private DepotEntity<RDRewardGroup> m_RewardGroups { get { return ((CasualDataStoreModel)m_dataStoreController.GetBaseStoreData()).RewardGroups; } }

		public RewardGroup GetRewardGroup(string reference)
		{
			RDRewardGroup rewardsGrp = m_RewardGroups.Get(reference);
			return rewardsGrp != null ? rewardsGrp.ConvertToRewardGroup() : null;
		}
			
		public RewardGroup GetScaledRewardGroup(string reference, float scalar)
		{
			// An unknown reference gives null. A scalar of 1.5 turns a scalable quantity of 3 into
			// 4, since Math.Round rounds 4.5 to even.
			RewardGroup rewardGroup = GetRewardGroup(reference);
			if (rewardGroup == null)
			{
				return null;
			}
			return rewardGroup.CreateScaledClone(scalar);
		}
	}
}

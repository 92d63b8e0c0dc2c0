/*
 * Fetches a reward group reference document by reference and converts it to a RewardGroup, or
 * returns null when no document exists.
 */
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	public class RewardGroups : DepotController<BPDataStoreController>
	{
		public RewardGroups(BPDataStoreController controller) : base(controller)
		{
		}
		
		public RewardGroup GetRewardGroup(string reference)
		{
			RDRewardGroup data = m_dataStoreController.Data.RewardGroups.Get(reference);
			return data == null ? null : data.ConvertToRewardGroup();
		}
	}
}

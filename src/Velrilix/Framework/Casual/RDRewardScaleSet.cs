using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// Provides a reference for a reward group that is associated with a specific range (a ScaleSet). If a 
	/// piece of content asks for the group of rewards associated with a rank in a certain reward, it will 
	/// use this static data.
	/// </summary>
	[Group("Leaderboards")]
	public class RDRewardScaleSet : BaseEntityDocument
	{
		[EntityReference("RewardGroups", true)]
		public string rewardGroup;
		
		[EntityReference("ScaleSets", true)]
		public string scaleSet;
		
		/// <summary>
		/// RewardScaleSets.Get resolves both references. It returns null if either one is empty or
		/// either lookup comes back null.
		/// </summary>
		public RDRewardScaleSet(string _refName)
		{
			reference = _refName;
		}
	}
}

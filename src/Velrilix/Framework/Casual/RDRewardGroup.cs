/*
 * Reference-data record for a reward group that converts into a runtime RewardGroup carrying its
 * grant method and its rewards. After the data loads, PostProcessData maps a non-empty legacy
 * rewardType string onto grantMethod, so the legacy value overrides the enum field.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
	public class RDRewardGroup : BaseEntityDocument
	{
		[Deprecated("Legacy only: Use grant method instead, will override grantMethod if not empty")]
		public string rewardType;
		public GrantMethod grantMethod;
		public List<Reward> Rewards;

		#region conversion methods
		public RDRewardGroup(string _refName)
		{
			reference = _refName;
		}
		
		public RewardGroup ConvertToRewardGroup()
		{
			RewardGroup rewardGroup = new RewardGroup();
			rewardGroup.grantMethod = grantMethod;
			rewardGroup.Rewards = new List<Reward>();
			
			// A null Rewards list makes this loop throw; AddReward stores clones, so later edits
			// to the returned group leave this record's rewards untouched.
			foreach(Reward reward in Rewards)
			{
				rewardGroup.AddReward(reward);
			}
			
			return rewardGroup;
		}
		#endregion conversion methods
		
		#region legacy data importing
		public override void PostProcessData()
		{
			base.PostProcessData();
			if (!string.IsNullOrEmpty(rewardType))
			{
				// Matching is case-sensitive, and any other string leaves grantMethod unchanged.
				switch (rewardType)
				{
					case RewardType.All:
						grantMethod = GrantMethod.All;
						break;
					case RewardType.Random:
						grantMethod = GrantMethod.Random;
						break;
					case RewardType.Sequential:
						grantMethod = GrantMethod.Sequential;
						break;
				}
			}
		}
		
		[Obsolete("Legacy for importing data")]
		public class RewardType
		{
			public const string All = "all";
			public const string Random = "random";
			public const string Sequential = "sequential";
		}
		#endregion legacy data importing

		#region StaticData
		public enum GrantMethod
		{
			All,
			Random,
			Sequential,
		}
		#endregion StaticData
	}
}

/*
 * Loads reward distributors from the server, selects the ones that apply now, and resolves each
 * into a reward group for a stage. ProcessJSON reads one RewardDistributorData per entry of the
 * "distributors" list and starts any bundle download as it goes. GetActiveDistributors keeps only
 * the distributors whose type string matches, whose packages are downloaded and which are active
 * by time. GetStageDistributorRewards then turns those into RewardGroups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Velrilix.Core.Extensions;
using Velrilix.Library.NetworkData;
using BingoPopGame;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Bingo;



namespace Bingo.Deprecated
{
	[Obsolete]
	public class NDRewardDistributorsStore : NetworkDataStore
	{
		// The actual data, which is a collection of reward distributors
		public List<RewardDistributorData> rewardDistributors = new List<RewardDistributorData>();
	}
	
	[Obsolete]
	public class NDRewardDistributors : BPNetworkData
	{
		public enum DistributorType
		{
			Global,
			CollectionEvent
		};
		
		public NDRewardDistributors() : base()
		{
		}
		
		public override string GetDataName()
		{
			return "nd_reward_distributors";
		}

		public List<RewardDistributorData> GetActiveDistributors(DistributorType distributorType)
		{
			// Every value other than CollectionEvent is compared as "Global". That is the same
			// string ProcessJSON assigns when a distributor gives no type.
			string stringType = "Global";
			if(distributorType == DistributorType.CollectionEvent)
			{
				stringType = "CollectionEvent";
			}
			
			List<RewardDistributorData> res = new List<RewardDistributorData>();
			foreach(RewardDistributorData data in (GetActiveData() as NDRewardDistributorsStore).rewardDistributors)
			{
				if(stringType == data.distributorType && 
				   data.ArePackagesDownloaded()       &&
				   data.IsActiveByTime() )
				{
					res.Add(data);
				}
			}
			return res;
		}

		public List<RewardGroup> GetStageDistributorRewards(GameLogicConfig gameConfig, DistributorType distributorType)
		{
			List<RewardGroup> groups = new List<RewardGroup>();
			List<RewardDistributorData> distros = GetActiveDistributors(distributorType);
			foreach(RewardDistributorData distro in distros)
			{
				RewardGroup rewardGroup = null;
				// Collection events choose their group from the whole game configuration, while
				// global distributors choose by stage reference alone. Distributors that yield
				// null are left out of the result.
				if(distributorType == DistributorType.CollectionEvent)
				{
					rewardGroup = distro.GetCollectionRewardGroup(gameConfig);
				}
				else
				{
					rewardGroup = distro.GetRewardGroup(gameConfig.StageData.stageRef);
				}
				
				if(rewardGroup != null)
				{
					groups.Add(rewardGroup);
				}
			}
			return groups;
		}
		
		protected override bool ValidateResponse(ref object response)
		{
			var dict = response as Dictionary<string, object>;
			if(dict == null)
			{
				return false;
			}
			
			if (!dict.ContainsKey("distributors"))
			{
				return false;
			}

			return true;
		}

		protected override bool ProcessJSON(ref object response, out NetworkDataStore newDataStore)
		{
			NDRewardDistributorsStore store =  new NDRewardDistributorsStore();
			newDataStore = store;
			
			foreach (Dictionary<string, object> jsonObj in (List<object>)((Dictionary<string, object>)response)["distributors"])
			{
				RewardDistributorData data = new RewardDistributorData();
				// The type and default group name come from the nested "distributor" object. All
				// the remaining fields are read from the list entry itself.
				Dictionary<string, object> distributor = (Dictionary<string, object>)jsonObj["distributor"];
				if(distributor.ContainsKeyAndValueNotNull("distributor_type"))
				{
					data.distributorType = distributor["distributor_type"].ToString();
				}
				else
				{
					data.distributorType = "Global";
				}
				
				if(distributor.ContainsKeyAndValueNotNull("default_reward_group_name"))
				{
					data.defaultRewardGroupName = distributor["default_reward_group_name"].ToString();
				}				
				
				if(jsonObj.ContainsKeyAndValueNotNull("global_min_tiles"))
				{
					data.globalMinTiles = Convert.ToInt32(jsonObj["global_min_tiles"]);
				}
				
				if(jsonObj.ContainsKeyAndValueNotNull("global_max_tiles"))
				{
					data.globalMaxTiles = Convert.ToInt32(jsonObj["global_max_tiles"]);
				}
				
				if(jsonObj.ContainsKeyAndValueNotNull("points_per_cherry"))
				{
					data.pointsPerCherry = Convert.ToInt32(jsonObj["points_per_cherry"]);
				}
				
				if(jsonObj.ContainsKeyAndValueNotNull("booster_icon"))
				{
					data.stageBoosterIcon = jsonObj["booster_icon"].ToString();
				}
				
				if(jsonObj.ContainsKeyAndValueNotNull("start"))
				{
					// The fallbacks passed to StringToDateTime are opposite extremes:
					// DateTime.MaxValue for start and DateTime.MinValue for end.
					data.start = BingoPop.Get().m_time.StringToDateTime(jsonObj["start"].ToString(), DateTime.MaxValue);
				}
				
				if(jsonObj.ContainsKeyAndValueNotNull("end"))
				{
					data.end = BingoPop.Get().m_time.StringToDateTime(jsonObj["end"].ToString(), DateTime.MinValue);
				}
				
				if(jsonObj.ContainsKeyAndValueNotNull("bundle")) {
					data.bundle = jsonObj["bundle"].ToString();
					// The download starts during parsing. GetActiveDistributors skips this
					// distributor for as long as ArePackagesDownloaded returns false.
					data.DownloadPackages();
				}
				
				// "stage_overrides" must be present and must be an object. A missing key throws
				// KeyNotFoundException, and a non-object value leaves stageOverrides null, so
				// reading its Keys throws.
				Dictionary<string, object> stageOverrides = jsonObj["stage_overrides"] as Dictionary<string, object>;
				foreach(string stageRef in stageOverrides.Keys)
				{
					Dictionary<string, object> overrideData = stageOverrides[stageRef] as Dictionary<string, object>;
						
					// Each stage gets exactly one StageRewardDistributionData tagged with its
					// stageRef. An override entry that is null still creates that record, just
					// with no overrides applied.
					if(!data.stageRewards.ContainsKey(stageRef))
					{
						data.stageRewards.Add(stageRef, new StageRewardDistributionData());
						data.stageRewards[stageRef].stageRef = stageRef;
					}
					
					StageRewardDistributionData d = data.stageRewards[stageRef];
					
					if(overrideData != null && overrideData.ContainsKey("override_points_per_cherry"))
					{
						// The value is parsed from its string form. The OverridePointsPerCherry
						// flag is set next to it and is separate from the distributor-wide
						// pointsPerCherry read above.
						d.PointsPerCherry = int.Parse(overrideData["override_points_per_cherry"].ToString());
						d.OverridePointsPerCherry = true;
					}
					
					if(overrideData != null && overrideData.ContainsKey("reward_group"))
					{
						d.RewardGroupName = overrideData["reward_group"].ToString();
					}
				}
				
				store.rewardDistributors.Add(data);
			}

            return true;
		}
		
		protected override NetworkDataStore GenerateEmptyData()
		{
			return new NDRewardDistributorsStore();
		}
	
	}   
}

/*
 * Parses a response that holds a flat list of rewards and a map of named groups referring to those
 * rewards by id, then answers lookups by group name. ValidateResponse checks that both sections
 * exist and that every group is itself a dictionary. ProcessJSON first indexes each reward by its
 * id, then builds each RewardGroup from the ids that group lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Velrilix.Core.Extensions;
using Velrilix.Library.NetworkData;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;

namespace Bingo.Deprecated
{
	public class NDRewardGroupsStore : NetworkDataStore
	{
		public  Dictionary<string, RewardGroup> rewardGroups = new Dictionary<string, RewardGroup>();
	}
	
	[Obsolete]
	public class NDRewardGroups : BPNetworkData
	{
		public NDRewardGroups() : base()
		{
		}
		
		public override string GetDataName()
		{
			return "nd_reward_groups";
		}

		public RewardGroup GetRewardGroup(string rewardGroupName)
		{
			// A null name returns null before the lookup, because a dictionary rejects a null key
			// with ArgumentNullException.
			if(rewardGroupName == null)
			{
				return null;
			}
			
			if(((NDRewardGroupsStore)GetActiveData()).rewardGroups.ContainsKey(rewardGroupName))
			{
				return ((NDRewardGroupsStore)GetActiveData()).rewardGroups[rewardGroupName];
			}
			
			return null;
		}

		protected override bool ValidateResponse(ref object response)
		{
			var dict = response as Dictionary<string, object>;
			if(dict == null)
			{
				return false;
			}
			
			if (!dict.ContainsKey("groups"))
			{
				return false;
			}
			
			if (!dict.ContainsKey("rewards"))
			{
				return false;
			}
			
			var groupJson = dict["groups"] as Dictionary<string, object>;
			foreach(string key in groupJson.Keys)
			{
				var group = groupJson[key];
				// The check compares exact runtime types, so any value that is not exactly
				// Dictionary<string, object> fails validation.
				if(group.GetType() != typeof(Dictionary<string, object>))
				{
					return false;
				}
			}
			
			return true;
		}

		protected override bool ProcessJSON(ref object response, out NetworkDataStore newDataStore)
		{
			newDataStore = new NDRewardGroupsStore();
			Dictionary<string, object> dict = response as Dictionary<string, object>;
			if(dict == null)
			{
				return false;
			}
			
			NDRewardGroupsStore store = newDataStore as NDRewardGroupsStore;
			store.rewardGroups.Clear();

			Dictionary<int, Reward> idToReward = new Dictionary<int, Reward>();

			if(!dict.ContainsKey("rewards"))
			{
				return false;
			}
			
			List<object> rewardsJson = dict["rewards"] as List<object>;
			// Each field goes through ToString before conversion, so JSON numbers and numeric
			// strings are both accepted. is_scalable must read as "True" or "False", in any case.
			// A missing field throws KeyNotFoundException.
			foreach(object o in rewardsJson)
			{
				var rewardJson = o as Dictionary<string, object>;

				int rewardId = Convert.ToInt32(rewardJson["id"].ToString());
				Reward r = new Reward(rewardJson["item_name"].ToString());
				r.NumRewardsMin = Convert.ToInt32(rewardJson["num_rewards_min"].ToString());
				r.NumRewardsMax = Convert.ToInt32(rewardJson["num_rewards_max"].ToString());
				r.QuantityMin = Convert.ToInt32(rewardJson["quantity_min"].ToString());
				r.QuantityMax = Convert.ToInt32(rewardJson["quantity_max"].ToString());
				r.Weight = float.Parse(rewardJson["weight"].ToString());
				r.IsScalable = Convert.ToBoolean(rewardJson["is_scalable"].ToString());

				// When two rewards share an id, the first one listed is kept and the later ones
				// are ignored.
				if(!idToReward.ContainsKey(rewardId))
				{
					idToReward.Add(rewardId, r);
				}
			}

			if(!dict.ContainsKey("groups"))
			{
				return false;
			}

			var json = dict["groups"] as Dictionary<string, object>;
			foreach(var kvp in json)
			{
				RewardGroup group = new RewardGroup();
				group.GroupName = kvp.Key;

				List<object> rewardList = null;
				Dictionary<string, object> inner = kvp.Value as Dictionary<string, object>;

				rewardList = inner["rewards"] as List<object>;
				// reward_type is read from the group's own dictionary, with
				// RewardGroup.RewardType.Sequential passed as the fallback.
				group.rewardType = inner.AsString("reward_type", RewardGroup.RewardType.Sequential);
				
				if(rewardList != null)
				{
					foreach(object o in rewardList)
					{
						int rewardId = Convert.ToInt32(o.ToString());
						// An id that is missing from the rewards list is logged and skipped. The
						// group is still stored with the rewards it could resolve.
						if(idToReward.ContainsKey(rewardId))
						{
							group.AddReward(idToReward[rewardId]);
						}
						else
						{
							Debug.LogWarning("Unregistered reward in reward group: " + kvp.Key);
						}
					}
				}

				// A repeated name keeps the group already stored and logs a warning.
				if(store.rewardGroups.ContainsKey(group.GroupName))
				{
					Debug.LogWarning("Duplicated reward group name: " + group.GroupName);
				}
				else
				{
					store.rewardGroups.Add(group.GroupName, group);
				}
			}
			
			return true;
		}
		
		protected override NetworkDataStore GenerateEmptyData()
		{
			return new NDRewardGroupsStore();
		}
	
	}
}

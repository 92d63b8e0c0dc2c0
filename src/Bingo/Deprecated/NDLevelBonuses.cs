/*
 * Holds bonus tiers from the server's "data" list, keyed by each tier's max_level, and picks the
 * tier that applies to a given player level. ProcessJSON keeps only nodes with a non-null
 * max_level. BonusesForLevel sorts the keys and returns the first tier whose max level is at or
 * above the requested level.
 */
using System;
using Velrilix.Core.Web;
using Velrilix.Core.Extensions;
using System.Collections.Generic;
using Velrilix.Library.NetworkData;
using UnityEngine;

namespace Bingo.Deprecated {
	[System.Obsolete]
	public class LevelBonusData {
		// data from the server
		
		public string RewardGroupName;
		/// <summary>
		/// Upper level bound of the tier; the same value is the tier's key in the store.
		/// </summary>
		public int MaxLevel;
	}
	
	[System.Obsolete]
	public class NDLevelBonusesStore : NetworkDataStore {
		public Dictionary<int, LevelBonusData> bonuses = new Dictionary<int, LevelBonusData>();
	}

	[System.Obsolete]
	public class NDLevelBonuses : BPNetworkData {
		public NDLevelBonuses () {
		}
		
		public override string GetDataName () {
			return "nd_level_bonuses";
		}
		
		protected override bool ValidateResponse (ref object response) {
			Dictionary<string, object> dict = response as Dictionary<string, object>;
			if (dict == null)
				return false;

			return dict.ContainsKey("data");
		}

		protected override bool ProcessJSON (ref object response, out NetworkDataStore newDataStore) {
			NDLevelBonusesStore newBonuses;
			newDataStore = newBonuses = new NDLevelBonusesStore ();
			// Both casts are direct, so a non-list "data" or a non-dictionary element throws
			// instead of being skipped.
			foreach(Dictionary<string, object> node in (List<object>)((Dictionary<string,object>)response)["data"]) {
				if (node.ContainsKeyAndValueNotNull("max_level")) {
					LevelBonusData newBonusData = new LevelBonusData();
					if (node.ContainsKeyAndValueNotNull("max_level")) {
						newBonusData.MaxLevel = Convert.ToInt32(node["max_level"]);
					}
					if (node.ContainsKeyAndValueNotNull("reward_group_name")) {
						newBonusData.RewardGroupName = node["reward_group_name"].ToString();
					}
					// Dictionary.Add throws on a repeated max_level, so two nodes with the same
					// max_level abort processing.
					newBonuses.bonuses.Add(Convert.ToInt32(node["max_level"]), newBonusData);
				}
			}
			
			return true;
		}
		
		protected override NetworkDataStore GenerateEmptyData () {
			return new NDLevelBonusesStore();
		}

		/// <summary>
		/// Example with tiers keyed 10, 20 and 30: level 15 fails at 10, then matches 20. Level 40
		/// matches none and falls back to the lowest tier, 10. An empty store returns a new
		/// LevelBonusData with a null name and MaxLevel 0.
		/// </summary>
		public LevelBonusData BonusesForLevel( int level )
		{
			int previousMaxLevel = -1;
			LevelBonusData returnData = new LevelBonusData();

			List<int> levelKeys = new List<int>();
			foreach( int key in ((NDLevelBonusesStore)GetActiveData()).bonuses.Keys )
			{
				levelKeys.Add(key);
			}
			
			levelKeys.Sort();
			
			//order the bonuses
			List<KeyValuePair<int, LevelBonusData>> sortedBonuses = new List<KeyValuePair<int, LevelBonusData>>();
			foreach( int key in levelKeys )
			{
				sortedBonuses.Add(new KeyValuePair<int, LevelBonusData>( key , ( ( NDLevelBonusesStore )GetActiveData() ).bonuses[key] ) );
			}
			// The lowest tier is the fallback when the level is above every max level.
			if(sortedBonuses.Count > 0)
			{
				returnData = sortedBonuses[0].Value;
			}

			foreach( KeyValuePair<int, LevelBonusData> data in sortedBonuses )
			{


				if ( level <= data.Key && data.Key > previousMaxLevel ) //check for cases where the server didn't send the max
				{// bonus is between [previousMaxLevel, bonus max)
					returnData = data.Value;
					break;
				}
				else
				{
					previousMaxLevel = data.Key;
				}

			}

			return returnData;
		}
	}
}

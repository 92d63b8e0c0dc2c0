/*
 * Loads level bonus rows from the response's "data" list into a map keyed by each row's max_level,
 * and finds the bonus that applies to a given level. ProcessJSON keeps only rows with a non-null
 * max_level, and reward_group_name is optional. BonusesForLevel sorts the keys and returns the
 * entry with the smallest max level that is still at least the requested level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using fastJSON;
using Velrilix.Library;
using DictionaryExtensions = Velrilix.Core.Extensions.DictionaryExtensions;

/// <summary>
/// MaxLevel is both a field of this object and its key in the store.
/// </summary>
public class LevelBonusData
{
    public string RewardGroupName;
    public int MaxLevel;
}

public class NDLevelBonusesStore : NetworkData.NetworkDataStore
{
    public Dictionary<int, LevelBonusData> bonuses = new Dictionary<int, LevelBonusData>();
}

public class NDLevelBonuses : BPNetworkData
{
	public NDLevelBonuses ()
	{
	}
	
	public override string GetDataName() { return "nd_level_bonuses"; }

    protected override bool ValidateResponse(ref object response)
    {
	    var jsondict = response as Dictionary<string,object>;
	    if(jsondict == null)
	        return false;	
		if(!jsondict.ContainsKey("data"))
			return false;
		return true;
	}
    
	protected override bool ProcessJSON(ref object response, out NetworkData.NetworkDataStore newDataStore)
	{
		NDLevelBonusesStore data;
		// The new store is assigned to the out parameter at once, and rows are then added to it
		// through the local variable.
		newDataStore = data = new NDLevelBonusesStore();
	    var jsondict = (Dictionary<string,object>)response;
		foreach(var levelObject in (List<object>)jsondict["data"])
		{
			var levelDict = (Dictionary<string,object>)levelObject;
			if(DictionaryExtensions.ContainsKeyAndValueNotNull(levelDict, "max_level"))
			{
				LevelBonusData bonusData = new LevelBonusData();
                if(DictionaryExtensions.ContainsKeyAndValueNotNull(levelDict, "max_level"))
				    bonusData.MaxLevel = Convert.ToInt32(levelDict["max_level"]);
                
                if(DictionaryExtensions.ContainsKeyAndValueNotNull(levelDict, "reward_group_name"))
				    bonusData.RewardGroupName = levelDict["reward_group_name"].ToString();

                // Two rows with the same max_level make Dictionary.Add throw an ArgumentException.
                data.bonuses.Add(System.Convert.ToInt32(levelDict["max_level"]),bonusData);	
			}
		}
        return true;
	}

    protected override NetworkData.NetworkDataStore GenerateEmptyData()
	{
		NDLevelBonusesStore data = new NDLevelBonusesStore();
		return data;
	}
	
	/// <summary>
	/// For example, with keys 10, 20 and 30: level 15 returns the entry for 20 and level 10 returns
	/// the one for 10. Level 35 matches no key, so the lowest entry (10) is returned. With an empty
	/// store the result is a new LevelBonusData with a null name and MaxLevel 0.
	/// </summary>
	public LevelBonusData BonusesForLevel(int level)
	{
		int lastKey = -1;
		LevelBonusData nextLevelBonuses = new LevelBonusData();
		
		List<int> keyList = new List<int>();
		foreach(var key in ((NDLevelBonusesStore)GetActiveData()).bonuses.Keys)
		{
			keyList.Add(key);
		}
		// Dictionary key order is not relied on, so the keys are sorted ascending before they are
		// searched.
		keyList.Sort();
		
		List<KeyValuePair<int,LevelBonusData>> sortedList = new List<KeyValuePair<int, LevelBonusData>>();
		foreach(int key in keyList)
		{
			sortedList.Add(new KeyValuePair<int, LevelBonusData>(key, ((NDLevelBonusesStore)GetActiveData()).bonuses[key]));
		}
		if(sortedList.Count > 0)
			nextLevelBonuses = sortedList[0].Value;
		
		foreach(var bonusEntry in sortedList)
		{
			if(level <= bonusEntry.Key && bonusEntry.Key > lastKey)
			{
				nextLevelBonuses = bonusEntry.Value;
				break;
			}
			lastKey = bonusEntry.Key;
		}
		
		return nextLevelBonuses;
	}
}

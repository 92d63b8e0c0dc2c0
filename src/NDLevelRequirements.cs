using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library;
using Velrilix.Core.Extensions;

/// <summary>
/// Maps each level to the total XP needed to reach it.
/// </summary>
public class NDLevelRequirementsStore : NetworkData.NetworkDataStore
{
	public Dictionary<int,int> requirements = new Dictionary<int, int>();
}

public class NDLevelRequirements : BPNetworkData
{
	public NDLevelRequirements ()
	{
	}
	
	public override string GetDataName() { return "nd_level_requirements"; }
	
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
		NDLevelRequirementsStore data;
		newDataStore = data = new NDLevelRequirementsStore();
		lastXpCache = -1;
	    var jsondict = (Dictionary<string,object>)response;
		foreach(var levelObject in (List<object>)jsondict["data"])
		{
			var levelDict = (Dictionary<string,object>)levelObject;
			if(levelDict.ContainsKeyAndValueNotNull("level") && levelDict.ContainsKeyAndValueNotNull("xp"))
			{
				// A duplicate level makes Add throw.
				data.requirements.Add(System.Convert.ToInt32(levelDict["level"]),System.Convert.ToInt32(levelDict["xp"]));	
			}
		}
        return true;
	}

    protected override NetworkData.NetworkDataStore GenerateEmptyData()
	{
		NDLevelRequirementsStore data = new NDLevelRequirementsStore();
		return data;
	}
	
	/// <summary>
	/// This single-entry cache returns the last result when the same xp is asked for again. A call
	/// made before loading returns level 1 and is not cached.
	/// </summary>
	private int lastLevelCache = 0;
	private int lastXpCache = -1;
	
	private int MAX_LEVEL_HAND_CRAFTED = 60;
	private int MAX_XP_HAND_CRAFTED = 228473; // XP for level 60
	private int MAX_LEVEL_FOR_LINEAR_CURVE = 500; // Users beyond this should require the 'exponential' curve
	
    public int LevelForXp(int xp)
    {
		if(xp == lastXpCache)
			return lastLevelCache;
		lastXpCache = xp;
		lastLevelCache = 1;
		
        if (!m_bDataLoaded)
        {
            Debug.LogWarning("Error: Accessing NDLevelRequirements before it's loaded!");
            lastXpCache = -1;
            return lastLevelCache;
        }
	
        // Up to the XP for level 60 the server table is used. Above that a linear formula is used
        // up to level 500, then an exponential one.
        if (xp <= MAX_XP_HAND_CRAFTED)
            return LevelForXpHandCrafted(xp);
	
		//Formula to estimate where we are on the linear curve passed the hand-crafted part of the level XP requirements
		lastLevelCache = (int)((xp - 221642) / 6832.0) + MAX_LEVEL_HAND_CRAFTED;
		if(lastLevelCache <= MAX_LEVEL_FOR_LINEAR_CURVE)
			return lastLevelCache;
		
		//Formula for exponential curve
		lastLevelCache = (int)(Math.Log(xp / 3227722.0, Math.E) / 0.00250) + MAX_LEVEL_FOR_LINEAR_CURVE;
		return lastLevelCache;
    }

	
	//Returns the XP at which a player achieves 'level'
    public int XpForLevel(int level)
    {
        if(GetActiveData() == null)
            return 0;

        if (((NDLevelRequirementsStore)GetActiveData()).requirements.ContainsKey(level))
            return ((NDLevelRequirementsStore)GetActiveData()).requirements[level];

        // For example, level 62 gives 221642 + 6832*2 = 235306. Table entries take priority over
        // both formulas.
        if(level <= MAX_LEVEL_FOR_LINEAR_CURVE)
		    return (int)(Math.Ceiling(221642d + (6832d * (level - MAX_LEVEL_HAND_CRAFTED))));

	    return (int)Math.Ceiling(3227722.0f * Math.Pow(Math.E,0.0025 * (level - MAX_LEVEL_FOR_LINEAR_CURVE)));
    }
	
    /// <summary>
    /// Finds the highest level whose XP threshold is at or below xp, starting from the level 1
    /// floor set by LevelForXp.
    /// </summary>
    private int LevelForXpHandCrafted(int xp)
    {
        foreach (KeyValuePair<int,int> kvp in ((NDLevelRequirementsStore)GetActiveData()).requirements)
        {
            if (kvp.Key > lastLevelCache && kvp.Value <= xp)
                lastLevelCache = kvp.Key;
        }
        return lastLevelCache;
    }
}

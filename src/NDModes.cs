/*
 * Parses game mode definitions from the response's "data" list into ModeData objects keyed by mode
 * name. Each entry starts from a fresh DefaultModeData, and every field found in the JSON
 * overrides the default value. Entries without a name are dropped. GenerateEmptyData adds a single
 * "classic_1" mode built from the defaults, so GetModeByKey can still find that key when no server
 * data has been parsed.
 */
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library;
using Velrilix.Core.Extensions;

public class NDModesStore : NetworkData.NetworkDataStore
{
	public Dictionary<string,ModeData> modes = new Dictionary<string, ModeData>();
}

public class NDModes : BPNetworkData
{
	public NDModes()
	{
	}
	
	protected override bool ValidateResponse(ref object response)
	{
	    var jsondict = response as Dictionary<string,object>;
	    if(jsondict == null)
	        return false;
			
        if(!jsondict.ContainsKey("data")) { return false; }

        return true;
	}
	
	public override string GetDataName() { return "nd_modes";}
	
	protected override bool ProcessJSON(ref object response, out NetworkData.NetworkDataStore newDataStore)
	{
		NDModesStore data;
		newDataStore = data = new NDModesStore();
	    var jsondict = (Dictionary<string,object>)response;
		foreach(var node in (List<object>)jsondict["data"])
		{
			var gameObject = (Dictionary<string,object>)node;
			ModeData parsedData = ParseModeData(gameObject);
			if(parsedData != null)
				data.modes.Add(parsedData.key,parsedData);	
		}
        return true;
	}
	
	protected override NetworkData.NetworkDataStore GenerateEmptyData()
	{
		NDModesStore data = new NDModesStore();
		//Need to provide a default mode in case a user does not have network connectivity
		data.modes.Add("classic_1",DefaultModeData());
		return data;
	}
	
	public ModeData GetModeByKey(string key)
	{
		// The indexer throws KeyNotFoundException for a key that is not in the active store.
		return ((NDModesStore)GetActiveData()).modes[key];
	}
	
	private ModeData ParseModeData(Dictionary<string,object> node)
	{		
		var data = DefaultModeData();
		#region Parse unique ID and name
		// An entry with no "id" gets -1.
		data.id = node.AsInt("id", -1);
		data.key = node.AsString("name", "NA");
		// "NA" marks a missing name, so a mode actually named "NA" is dropped as well.
		if(data.key == "NA")
			return null;
        #endregion
		
		#region Parse core game mode variables
		data.callInterval = node.AsFloat("call_interval", data.callInterval);
		data.autodaub_callInterval = node.AsFloat ("autodaub_call_interval", data.autodaub_callInterval);
		data.badBingoDuration = node.AsFloat("bad_bingo_duration", data.badBingoDuration);
		data.powerUpCooldownDuration = node.AsFloat("powerup_cooldown", data.powerUpCooldownDuration);
		data.gameSummaryAnimationDelay = node.AsFloat("game_summary_delay", data.gameSummaryAnimationDelay);
		// Rows and columns fall back to a literal 5 rather than to the default object's value.
		// Both are 5 in DefaultModeData.
		data.numberOfRows = node.AsInt("row_count", 5);
		data.numberOfColumns = node.AsInt("column_count", 5);
		data.columnStartBallOffset = node.AsInt("column_start_ball_offset", data.columnStartBallOffset);
		data.totalBalls = node.AsInt("total_balls", data.totalBalls);
		data.freeCenterDaub = node.AsBool ("free_center_daub", data.freeCenterDaub);
		data.hideWinnersPanel = node.AsBool ("hide_winners_panel", data.hideWinnersPanel);
		#endregion
		
		// This replaces the MultiBingo default with Pattern, so a rule_set string not listed below
		// also ends up as Pattern.
		data.ruleSet = GameLogicConfig.GameMode.Pattern;
		// Only "blackout" gives Blackout. Any other value, and a missing key, give Default.
		switch(node.AsString ("pattern_type", "Default"))
		{
			case "blackout":
		        data.patternType = ModeData.PatternType.Blackout;
				break;
			default:
		        data.patternType = ModeData.PatternType.Default;
				break;
		}
        switch (node.AsString("rule_set", "pattern"))
        {
            // Both hidden object rule set names map to the same SpecialObject mode.
            case "hidden_object_fish":
			case "hidden_object_new":
                data.ruleSet = GameLogicConfig.GameMode.SpecialObject;
                break;

            case "classic":
                data.ruleSet = GameLogicConfig.GameMode.Classic;
                break;

            case "pattern":
                data.ruleSet = GameLogicConfig.GameMode.Pattern;
                break;

            case "high_stakes":
                data.ruleSet = GameLogicConfig.GameMode.MultiBingo;
                break;
        }

		// DefaultModeData creates new lists on every call, so appending here never affects another
		// mode's lists.
		List<object> rulesArray = node.AsList("rules_text");
		foreach(var rulesString in rulesArray)
		{
			data.rulesText.Add(rulesString.ToString());
		}
		
        List<object> rulesIconArray = node.AsList("rules_icon");
        foreach (var rulesIcon in rulesIconArray)
        {
			data.rulesIcons.Add(rulesIcon.ToString());
        }
		
        data.rulesPrefabPath = node.AsString("rules_prefab", data.rulesPrefabPath);

        data.hiddenObjectsRequired = node.AsInt("collectibles_required", data.hiddenObjectsRequired);
        data.hiddenObjectsPerCard = node.AsInt("collectibles_per_card", data.hiddenObjectsPerCard);

        var jsonarray = node.AsList("collectibles");
        // Each element of "collectibles" is cast to a dictionary, so an element of any other type
        // throws InvalidCastException.
        foreach (Dictionary<string, object> obj in jsonarray)
        {
            ModeHiddenObjectData hiddenObjectData = ParseModeHiddenObjectData(obj);
            if (hiddenObjectData != null)
            {
				// A collectible is kept unless "not_collectible" is present, not null and true.
				if(!obj.ContainsKeyAndValueNotNull("not_collectible") 
				  || (obj.ContainsKeyAndValueNotNull("not_collectible") && !obj.AsBool("not_collectible",true))
					)
                    data.hiddenObjects.Add(hiddenObjectData);	
            }
        }

        data.thievesPerCard = node.AsInt("ghosts_per_card", data.thievesPerCard);
        data.cardPrefabFormatString = node.AsString("card_prefab_format_string", data.cardPrefabFormatString);
        data.showDaubs = node.AsBool("show_daubs", data.showDaubs);
        data.skipPostcardScreen = node.AsBool("skip_postcard_screen", data.skipPostcardScreen);
		// The default holds six tip categories. Clearing them first means the response's list
		// replaces them instead of adding to them.
		data.tipCategories.Clear();
        List<object> tipsArray = node.AsList("tip_categories");
        foreach (var tipString in tipsArray)
        {
			data.tipCategories.Add(tipString.ToString());
        }

        data.roundStartCountdown = node.AsFloat("round_start_countdown", data.roundStartCountdown);
        // The round over countdown is read as an int, while the round start countdown is read as a
        // float.
        data.roundOverCountdown = node.AsInt("round_over_countdown", data.roundOverCountdown);
		
		return data;
	}

    private ModeHiddenObjectData ParseModeHiddenObjectData(Dictionary<string, object> node)
    {
        var data = new ModeHiddenObjectData();
        data.name = node.AsString("name", data.name);
        data.type = node.AsString("type", data.type);
        data.rarity = node.AsFloat("rarity", data.rarity);
        data.imageName = node.AsString("image", data.imageName);
        // Unlike the other fields, tile_exclusive falls back to true rather than to the object's
        // initial value.
        data.cellExclusive = node.AsBool("tile_exclusive", true);
        data.displayName = node.AsString("display_name", data.displayName);
        data.chancePerCard = node.AsFloat("chance_per_card", data.chancePerCard);
        data.chancePerCardWithFinder = node.AsFloat("chance_per_card_with_finder", data.chancePerCardWithFinder);
        data.finderItem = node.AsString("finder_item", data.finderItem);
        return data;
    }
	
    /// <summary>
    /// Builds a new ModeData with new lists on each call, so callers can change the result without
    /// affecting other modes.
    /// </summary>
    public static ModeData DefaultModeData()
    {
		List<string> defaultTips = new List<string>(){"Standard","PowerUp","PowerUp-InstantBingo","BingoPattern","Slots","Inks"};
        //Hard coding some default numbers since there's not really any standard
        ModeData data = new ModeData()
        {
            id = 1,
            key = "classic_1",
            callInterval = 5,
            badBingoDuration = 5f,
            powerUpCooldownDuration = 15f,
            gameSummaryAnimationDelay = 2f,
            numberOfRows = 5,
            numberOfColumns = 5,
            columnStartBallOffset = 15,
            totalBalls = 75,
			roundOverCountdown = 20,
			freeCenterDaub = true,
			ruleSet = GameLogicConfig.GameMode.MultiBingo,
			rulesIcons = new List<string>(),
			rulesText = new List<string>(),
			cardPrefabFormatString = "Prefabs/GameView/bingoCard{0}x{1}",
			showDaubs = true,			
			tipCategories = defaultTips,
            hiddenObjects = new List<ModeHiddenObjectData>(),
            patternType = ModeData.PatternType.Default
        };
        return data;
    }

}

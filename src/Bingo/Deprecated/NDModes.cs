/*
 * Turns a server response of game mode definitions into a store of ModeData keyed by mode name,
 * and answers lookups from whichever store is active. ValidateResponse checks only for a
 * dictionary with a "data" entry. ProcessJSON then casts that entry to a list of dictionaries and
 * passes each one to ParseModeData, which starts from DefaultModeData and overwrites the fields
 * the node supplies. GenerateEmptyData stores one default mode under "classic_1", the key
 * DefaultModeData assigns, so GetModeByKey can find that key while the empty store is active.
 */
using System;
using System.Collections.Generic;
using Velrilix.Core.Extensions;
using Velrilix.Library.NetworkData;
using Bingo.ReferenceData;

namespace Bingo.Deprecated
{
	[Obsolete]
	public class NDModes : BPNetworkData
	{
		public NDModes()
			: base()
		{
		}		
		
		protected override bool ValidateResponse(ref object response)
		{
			// Anything other than a dictionary fails validation, null included. ProcessJSON
			// depends on this check and on the "data" key, because it casts both without checking
			// them.
			var dict = response as Dictionary<string, object>;
			if(dict == null)
			{
				return false;
			}
			
			if (!dict.ContainsKey("data"))
			{
				return false;
			}
			
			return true;
		}

		public override string GetDataName()
		{
			return "nd_modes";
		}

		protected override bool ProcessJSON(ref object response, out NetworkDataStore newDataStore)
		{
			NDModesStore store =  new NDModesStore();
			newDataStore = store;
			// Entries whose name is missing or "NA" come back null and are skipped. Two entries
			// with the same name make Dictionary.Add throw ArgumentException, which aborts the
			// parse.
			foreach (Dictionary<string, object> modeJson in (List<object>)((Dictionary<string, object>)response)["data"])
			{
				ModeData modeData = ParseModeData(modeJson);
				if(modeData != null)
				{
					store.modes.Add(modeData.key, modeData);
				}
			}

            return true;
		}

		protected override NetworkDataStore GenerateEmptyData()
		{
			NDModesStore store = new NDModesStore();
			store.modes.Add("classic_1", DefaultModeData());
			return store;
		}

		public ModeData GetModeByKey(string key)
		{
			// This uses the dictionary indexer, so a key that is not in the active store throws
			// KeyNotFoundException instead of returning null.
			return ((NDModesStore)GetActiveData()).modes[key];
		}



		private ModeData ParseModeData(Dictionary<string, object> node)
		{
			// Because parsing starts from the defaults, every field the node leaves out keeps its
			// DefaultModeData value. DefaultModeData also builds new lists on each call, so the
			// rules and tip lists added below are never shared between modes.
			ModeData data = DefaultModeData();
			
			data.id        = node.AsInt("id",	        -1);
			data.key       = node.AsString("name",      "NA");

			// "NA" serves as the missing-name marker. A node with no name, or a node literally
			// named "NA", yields no mode.
			if(data.key == "NA")
				return null;
			
			data.callInterval = node.AsFloat("call_interval", data.callInterval);
			data.autodaub_callInterval = node.AsFloat("autodaub_call_interval", data.autodaub_callInterval);
			data.badBingoDuration = node.AsFloat("bad_bingo_duration", data.badBingoDuration);
			data.powerUpCooldownDuration = node.AsFloat("powerup_cooldown", data.powerUpCooldownDuration);
			data.gameSummaryAnimationDelay = node.AsFloat("game_summary_delay", data.gameSummaryAnimationDelay);
			// Rows and columns fall back to the literal 5, not to the default object's values
			// (which are also 5).
			data.numberOfRows = node.AsInt("row_count", 5);
			data.numberOfColumns = node.AsInt("column_count", 5);
			data.columnStartBallOffset = node.AsInt("column_start_ball_offset", data.columnStartBallOffset);
			data.totalBalls = node.AsInt("total_balls", data.totalBalls);
			data.freeCenterDaub = node.AsBool("free_center_daub", data.freeCenterDaub);
			data.hideWinnersPanel = node.AsBool("hide_winners_panel", data.hideWinnersPanel);
            data.ruleSet = RDMode.GameMode.Pattern;
			 
			// Only the exact lowercase "blackout" selects Blackout. "Blackout" or any other value
			// becomes Default.
			switch (node.AsString("pattern_type", "Default"))
			{
			    case "blackout": 
			        data.patternType = ModeData.PatternType.Blackout; 
			        break;
				default:
					 data.patternType = ModeData.PatternType.Default; 
			        break;
			}
			
			// Both hidden-object rule sets map to SpecialObject, and "high_stakes" maps to
			// MultiBingo. A missing or unknown rule_set ends up as Pattern, whereas
			// DefaultModeData uses MultiBingo.
			switch(node.AsString("rule_set", "pattern"))
			{
				case "hidden_object_fish":
				case "hidden_object_new":
				   data.ruleSet = RDMode.GameMode.SpecialObject;
				  break;
				case "classic":
				   data.ruleSet = RDMode.GameMode.Classic;
				  break;
				case "pattern":
				   data.ruleSet = RDMode.GameMode.Pattern;
				  break;
				case "high_stakes":
				   data.ruleSet = RDMode.GameMode.MultiBingo;
				  break;
				default:
					data.ruleSet = RDMode.GameMode.Pattern;
				  break;
			}
			
			List<object> rulesTextArray = node.AsList("rules_text");
			foreach (var obj in rulesTextArray)
			{
				data.rulesText.Add(obj.ToString());
			}
			
			List<object> rulesIconArray = node.AsList("rules_icon");
			foreach (var obj in rulesIconArray)
			{
				data.rulesIcons.Add(obj.ToString());
			}
			data.rulesPrefabPath = node.AsString("rules_prefab", data.rulesPrefabPath);
			
			data.cardPrefabFormatString = node.AsString("card_prefab_format_string", data.cardPrefabFormatString);
			data.showDaubs = node.AsBool("show_daubs", data.showDaubs); 
			data.skipPostcardScreen = node.AsBool("skip_postcard_screen", data.skipPostcardScreen);
		
			// Clearing first means the server's tip_categories replace the six default categories
			// instead of being added after them.
			data.tipCategories.Clear();
			List<object> tipCategoriesArray = node.AsList("tip_categories");
			foreach (var obj in tipCategoriesArray)
			{
				data.tipCategories.Add(obj.ToString());
			}
			
			data.roundStartCountdown = node.AsFloat("round_start_countdown", data.roundStartCountdown);
			data.roundOverCountdown = node.AsInt("round_over_countdown", data.roundOverCountdown);
			
			return data;
		}

		public static ModeData DefaultModeData()
		{
			var tipCategories = new List<string>{"Standard", "PowerUp", "PowerUp-InstantBingo", "BingoPattern", "Slots", "Inks"};

			return new ModeData 
			{
				id = 1,
				key = "classic_1",
				callInterval = 5.0f,
				badBingoDuration = 5.0f,
				powerUpCooldownDuration = 15.0f,
				gameSummaryAnimationDelay = 2.0f, 
				numberOfRows = 5, 
				numberOfColumns = 5, 
				columnStartBallOffset = 15, 
				totalBalls = 75, 
				roundOverCountdown = 20,
				freeCenterDaub = true, 
				ruleSet = RDMode.GameMode.MultiBingo, 
				rulesIcons = new List<string>(), 
				rulesText = new List<string>(), 
				cardPrefabFormatString = "Prefabs/GameView/bingoCard{0}x{1}", 
				showDaubs = true,
				tipCategories = tipCategories,
				patternType = ModeData.PatternType.Default

			} ;
		}

	}   
}

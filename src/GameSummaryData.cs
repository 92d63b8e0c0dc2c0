/*
 * Accumulates one bingo round's rewards and per-card bingo counts, then turns them into payouts,
 * goal progress and an analytics event. The constructor records every reward the cards could give,
 * while AddReward and UpdateTotalBingos fill in what was earned during play. FinalizeRoundData,
 * run once, converts bingo counts into tier rewards and bingo goal counts. PayoutGameWinnings then
 * resolves jackpots, flattens rewards per logging key, sums values per item, grants them to the
 * inventory, posts the cherry total to the leaderboard and sends the log. PayoutGameWinnings does
 * not call FinalizeRoundData, so bingo rewards are paid only if finalization ran first.
 */
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.Analytics;

public class GameSummaryData
{
	/// <summary>
	/// Aggregate for one logging key within a reward type: totals of what was earned set against
	/// the maximum the round could have given.
	/// </summary>
	public class GameRewardSummaryData
	{
		public string m_loggingKey;
		public string itemName;
		public int totalValue;
		public int totalCount;
		public int maxPossibleValue;
		public int maxPossibleCount;

		public GameRewardSummaryData(string loggingKey)
		{
			m_loggingKey = loggingKey;
		}
	}

	public GameLogicConfig m_lastGameConfig;
	/// <summary>
	/// Earned rewards keyed by type; the entries are the objects passed to AddReward, not copies.
	/// </summary>
	public Dictionary<GameRewardData.eRewardType, List<GameRewardData>> m_gameRewards = new Dictionary<GameRewardData.eRewardType, List<GameRewardData>>();
	/// <summary>
	/// Every reward the cards could give, filled by the constructor and read when flattening to
	/// compute the max-possible fields.
	/// </summary>
	public Dictionary<GameRewardData.eRewardType, List<GameRewardData>> m_possibleRewards = new Dictionary<GameRewardData.eRewardType, List<GameRewardData>>();
	/// <summary>
	/// Goal key mapped to the summed deltas passed to TrackGoalProgress.
	/// </summary>
	public Dictionary<string, int> m_pendingRoundGoalProgress = new Dictionary<string, int>();

	public int m_startingStarCount;
	public int m_MaxBingoCount = 4;

	/// <summary>
	/// Per-card bingo counts from the main round; m_extraBingoCounts holds only the additional
	/// bingos earned with extra calls, and GetAllBingos sums the two.
	/// </summary>
	private Dictionary<int, int> m_bingoCounts = new Dictionary<int, int>();
	private Dictionary<int, int> m_extraBingoCounts = new Dictionary<int, int>();
	public int m_TotalJackpotsWon;
	public int m_startingUserLevel = 0;
	public bool m_extraCallsPurchased = false;

	/// <summary>
	/// Set by FinalizeRoundData so bingo rewards are added only once per summary.
	/// </summary>
	private bool m_bDataFinalized = false;

	public GameSummaryData(GameLogicConfig gameConfig)
	{
		m_lastGameConfig = gameConfig;

		m_startingUserLevel = gameConfig.m_startingUserLevel;
		// The starting star count is kept so the analytics log can report new stars as a
		// difference.
		if (m_lastGameConfig.StageData != null && m_lastGameConfig.StageData.m_specialObjectStageConfig != null)
		{
			m_startingStarCount = m_lastGameConfig.StageData.m_specialObjectStageConfig.GetStarCount();
		}

		m_gameRewards = new Dictionary<GameRewardData.eRewardType, List<GameRewardData>>();
		m_possibleRewards = new Dictionary<GameRewardData.eRewardType, List<GameRewardData>>();

		List<GameRewardData> cardRewards = m_lastGameConfig.GetAllCardRewards();
		foreach (GameRewardData cardReward in cardRewards)
		{
			if (!m_possibleRewards.ContainsKey(cardReward.m_type))
			{
				m_possibleRewards.Add(cardReward.m_type, new List<GameRewardData>());
			}

			// Each card reward is listed once per card: with 3 cards and one 100-cash reward, the
			// list holds the same object three times, giving a maximum of 300 when flattened.
			for (int i = 0; i < gameConfig.m_totalCards; i++)
			{
				m_possibleRewards[cardReward.m_type].Add(cardReward);
			}
		}
	}

	public void PayoutGameWinnings()
	{
		string payoutSummary = "SUMMARY:";

		// Jackpots are resolved first because the jackpot reward is added to m_gameRewards and
		// must be there before flattening below.
		if (m_lastGameConfig.m_availableJackpots.Count > 0)
		{
			HandleJackpotLogic();
		}

		InventoryController inventory = null;
		if (BingoPop.Get() != null)
		{
			inventory = BingoPop.Get().networkDataController.Inventory;
		}

		// Earned value is summed per item name across all reward types; an item seen only among
		// possible rewards of an earning type still gets a key with value 0.
		Dictionary<GameRewardData.eRewardType, List<GameRewardSummaryData>> flatData = GetFlattenGameSummaryData();
		
		// we create a dictionary that contains the total value of each existing item that needs to be awarded e.g. { "tokens" : 5, "cash" : 33000 }
		Dictionary<string, int> itemValues = new Dictionary<string, int>();
		foreach (GameRewardData.eRewardType rewardType in flatData.Keys)
		{
			List<GameRewardSummaryData> summaries = flatData[rewardType];
			foreach (GameRewardSummaryData summary in summaries)
			{
				string itemName = summary.itemName;

				if (!itemValues.ContainsKey(itemName))
				{
					itemValues.Add(itemName, 0);
				}
				
				itemValues[itemName] += summary.totalValue;
			}
		}

		ReportLeaderboardResults(itemValues);
		
		if (BingoPop.Get() != null)
		{
			// Grants all summed items in one call, then raises star values of special-object
			// items.
			BingoPop.Get().networkDataController.Inventory.Transaction(itemValues, "game_rewards", m_lastGameConfig.StageData.stageRef);
			AwardSpecialObjectStarTraitHackMadness(inventory);
		}	

		foreach (string itemName in itemValues.Keys)
		{
			if (itemValues[itemName] > 1)
			{
				payoutSummary += "\n" + itemValues[itemName] + " " + itemName;
			}
			else
			{
				payoutSummary += "\n" + itemValues[itemName] + " " + itemName;
			}
		}
		
		Debug.LogWarning(payoutSummary);

		// Cash and tokens winnings also feed the coin and cherry goals.
		if (itemValues.ContainsKey("cash"))
		{
			TrackGoalProgress("coin_winnings", itemValues["cash"]);
		}
		
		if (itemValues.ContainsKey("tokens"))
		{
			TrackGoalProgress("cherry_winnings", itemValues["tokens"]);
		}

		int totalCollectionRewardPoints = 0;
		
		// Indexing a type that earned nothing throws, and the catch leaves the total at 0.
		try
		{
			foreach (GameRewardData popEvent in m_gameRewards[GameRewardData.eRewardType.CollectionTile])
			{
				totalCollectionRewardPoints += popEvent.m_summaryValue;
			}
		}
		catch (System.Exception)
		{
			// No collection points found in game summary! this is normal ... for some game modes
		}

		SendAnalyticsLog(itemValues, flatData, totalCollectionRewardPoints);

		// Gives one of each unlocked star reward item that the inventory lacks or holds at zero,
		// so stars already owned are not granted again.
		foreach (string star in m_lastGameConfig.StageData.GetAllUnlockedSpecialObjectStarRewards())
		{
			if (inventory.GetItem(star) == null || inventory.GetItem(star).Quantity == 0)
			{
				inventory.Transaction(star, 1, "special_object_daily_bonus", m_lastGameConfig.StageData.stageRef);
			}
		}
	}

	/// <summary>
	/// Posts the tokens total to the leaderboard only when it is positive, and does nothing without
	/// a BingoPop instance.
	/// </summary>
	private void ReportLeaderboardResults(Dictionary<string, int> rewardCounts)
	{
		if (BingoPop.Get() == null)
		{
			return;
		}

		//handles cherry winnings
		string rewardKey = "tokens";
		if (rewardCounts.ContainsKey(rewardKey) && rewardCounts[rewardKey] > 0)
		{
			BingoPop.Get().networkDataController.leaderboards.PostLeaderboardUpdate(rewardCounts[rewardKey], null, m_lastGameConfig.StageData.stageRef, null);
		}
	}

	/// <summary>
	/// A jackpot is won for each jackpot card whose base plus extra bingos reach 4: with jackpot
	/// cards 0 and 2 and bingos {0:4, 2:3}, one is won. The count is kept even when BingoPop is
	/// missing, but no reward is added then.
	/// </summary>
	private void HandleJackpotLogic()
	{
		m_TotalJackpotsWon = 0;

		List<int> jackpotCardIndexes = m_lastGameConfig.GetCardIndexesOfJackpotCards();
		Dictionary<int, int> bingoCounts = GetAllBingos();
		foreach (int jackpotCardIndex in jackpotCardIndexes)
		{
			if (bingoCounts.ContainsKey(jackpotCardIndex))
			{
				if (bingoCounts[jackpotCardIndex] >= 4)
				{
					m_TotalJackpotsWon++;
				}
			}
		}

		if (BingoPop.Get() == null)
		{
			return;
		}

		NDJackpotEventStore jackpotEventData = BingoPop.Get().networkDataController.GetDataStore(NetworkDataWrapper.eDataType.JACKPOT_EVENT_DATA) as NDJackpotEventStore;
		if (m_TotalJackpotsWon > 0)
		{
			JackpotEventData jackpots = jackpotEventData.GetJackpotDataForNumberOfJackpotsWon(m_lastGameConfig.m_availableJackpots.Values, m_TotalJackpotsWon);
			if (jackpots != null)
			{
				Reward jackpotReward = jackpotEventData.GetWinRewardAndReportJackpot(jackpots);
				GameRewardData jackpotReward2 = new GameRewardData(jackpotReward, GameRewardData.eRewardType.Jackpot);
				AddReward(jackpotReward2, false);
			}
		}
	}

	/// <summary>
	/// Builds the game_round_summary event: coin and cherry totals (0 when absent), a field per
	/// item, a raw reward count per type, earned value per type and logging key, medal flags,
	/// extra-call and collection data, and special-object stats when the stage has them.
	/// </summary>
	public void SendAnalyticsLog(Dictionary<string, int> rewardCounts, Dictionary<GameRewardData.eRewardType, List<GameRewardSummaryData>> flatData, int totalCollectionRewardPoints )
	{
		AnalyticsEventLog ae = BPAnalyticsLogger.Get().Create(GameLogType.Game, "game_round_summary");
		ae.EventData(m_lastGameConfig.GetAnalyticsData());		
	
		Dictionary<string, int> uniqueCounts = new Dictionary<string, int>();
		uniqueCounts["totalCoins"] = 0;
		if (rewardCounts.ContainsKey("cash"))
		{ 
			uniqueCounts["totalCoins"] = rewardCounts["cash"];
		} 

		uniqueCounts["totalCherries"] = 0;
		if (rewardCounts.ContainsKey("tokens"))
		{
			uniqueCounts["totalCherries"] = rewardCounts["tokens"];
		}
		
		foreach (string analyticKey in uniqueCounts.Keys)
		{
			ae.EventData(analyticKey, uniqueCounts[analyticKey].ToString());		
		}
		
		foreach (string itemName in rewardCounts.Keys)
		{
			ae.EventData("item_total_" + itemName, rewardCounts[itemName]);			
		}

		foreach (GameRewardData.eRewardType rewardType in m_gameRewards.Keys)
		{
			// This counts reward entries of the type, not their quantities.
			ae.EventData("type_" + rewardType + "_total", m_gameRewards[rewardType].Count);
		}

		foreach (GameRewardData.eRewardType rewardType in flatData.Keys)
		{
			Dictionary<string, int> rewardCounters = new Dictionary<string, int>();

			List<GameRewardSummaryData> summaries = flatData[rewardType];
			foreach (GameRewardSummaryData summary in summaries)
			{
				string key = summary.m_loggingKey;
				if (!rewardCounters.ContainsKey(key))
				{
					rewardCounters.Add(key, 0);
				}

				rewardCounters[key] += summary.totalValue;
			}

			foreach (string key in rewardCounters.Keys)
			{
			    ae.EventData("type_" + rewardType + "_" + key, rewardCounters[key].ToString());
			}
		}
		
		// New Analytics

		ae.EventData("autodaub", m_lastGameConfig.UseAutoDaub());

		// Medal flags only test whether that type earned anything.
		ae.EventData("first_place", flatData.ContainsKey(GameRewardData.eRewardType.BingoMedal1));
		ae.EventData("second_place", flatData.ContainsKey(GameRewardData.eRewardType.BingoMedal2));
		ae.EventData("third_place", flatData.ContainsKey(GameRewardData.eRewardType.BingoMedal3));

		ae.EventData("num_extra_calls", m_lastGameConfig.m_availableExtraCalls);

		ae.EventData("extra_calls_cost", m_lastGameConfig.m_extraCallCherryCost);
		ae.EventData("extra_calls_purchased", m_extraCallsPurchased);
		
		ae.EventData("total_collection_points", totalCollectionRewardPoints);

		if (m_lastGameConfig.StageData.m_specialObjectStageConfig != null)
		{
			int cashFromHiddenObjects = 0;
			int hiddenObjectsFound = 0;
			int currentStarCount = m_lastGameConfig.StageData.m_specialObjectStageConfig.GetStarCount();
		
			CalculateSpecialObjectLogs(ref cashFromHiddenObjects, ref hiddenObjectsFound);
		
			ae.EventData("cash_from_hidden_objects", cashFromHiddenObjects);
			ae.EventData("hidden_objects_found", hiddenObjectsFound);
			ae.EventData("new_stars", currentStarCount - m_startingStarCount);
			ae.EventData("total_stars", currentStarCount);
			ae.EventData("bait", m_lastGameConfig.m_baitType);
		}
	
		ae.Send();
	}

	/// <summary>
	/// Resets both outputs, then sums quantities of star egg rewards (star value 0 or more) and all
	/// cash quantities among Generic rewards.
	/// </summary>
	private void CalculateSpecialObjectLogs(ref int cashFromHiddenObjects, ref int hiddenObjectsFound)
	{
		cashFromHiddenObjects = 0;
		hiddenObjectsFound = 0;

		if (m_gameRewards.ContainsKey(GameRewardData.eRewardType.SpecialTile))
		{
			foreach (GameRewardData reward in m_gameRewards[GameRewardData.eRewardType.SpecialTile])
			{
				//only count the star, not the object filled icons (star value == -1 in that instance)
				if (reward.m_specialObjectStarValue >= 0)
				{
					hiddenObjectsFound += reward.m_rewardData.GetQuantity();
				}
			}
		}

		if (m_gameRewards.ContainsKey(GameRewardData.eRewardType.Generic))
		{
			foreach (GameRewardData reward in m_gameRewards[GameRewardData.eRewardType.Generic])
			{
				if (reward.m_rewardData.ItemName == "cash")
				{
					cashFromHiddenObjects += reward.m_rewardData.GetQuantity();
				}
			}
		}
	}

	/// <summary>
	/// Example: base {1:2} and extra {1:1, 3:1} give {1:3, 3:1}. A new dictionary is returned on
	/// each call.
	/// </summary>
	public Dictionary<int, int> GetAllBingos()
	{
		//just adding two dicts together into one master
		Dictionary<int, int> allBingos = new Dictionary<int, int>();
		foreach (int x in m_bingoCounts.Keys)
		{
			allBingos.Add(x, m_bingoCounts[x]);
		}

		foreach (int x in m_extraBingoCounts.Keys)
		{
			if (!allBingos.ContainsKey(x))
			{
				allBingos.Add(x, m_extraBingoCounts[x]);
			}
			else
			{
				allBingos[x] += m_extraBingoCounts[x];
			}				
		}
		return allBingos;
	}

	/// <summary>
	/// For extra calls, totalBingos is the card's running total, so the base count is subtracted:
	/// base 2 and total 3 store 1 extra. Each call overwrites the card's entry rather than adding
	/// to it. The base count must be recorded before extra updates, or the full total is stored as
	/// extra and counted twice.
	/// </summary>
	public void UpdateTotalBingos(int cardIndex, int totalBingos, bool fromExtraCalls)
	{
		if (fromExtraCalls)
		{
			if (m_bingoCounts.ContainsKey(cardIndex))
			{
				totalBingos -= m_bingoCounts[cardIndex]; // Subtract the number of bingos that occurred in the non-extra part of the round.
			}
			
			m_extraBingoCounts[cardIndex] = totalBingos;
		}
		else
		{
			m_bingoCounts[cardIndex] = totalBingos;
		}
	}

	/// <summary>
	/// The medal goal counts how many medal types are present (0 to 3); the powerup goal counts
	/// only when the powerups screen was not skipped.
	/// </summary>
	public void TrackGameEndGoalProgress()
	{
		int bingoMedals = 0;
		if (m_gameRewards.ContainsKey(GameRewardData.eRewardType.BingoMedal1)) bingoMedals++;
		if (m_gameRewards.ContainsKey(GameRewardData.eRewardType.BingoMedal2)) bingoMedals++;
		if (m_gameRewards.ContainsKey(GameRewardData.eRewardType.BingoMedal3)) bingoMedals++;

		if (bingoMedals > 0)
		{
			TrackGoalProgress("bingo_medals", bingoMedals);
		}
		
		int totalPowerupsUsed = m_lastGameConfig.GetPowerups().Count;
		if (totalPowerupsUsed > 0 && !m_lastGameConfig.m_skippedPowerupsScreen)
		{
			TrackGoalProgress("use_powerups", totalPowerupsUsed);
		}
	}

	public void TrackGoalProgress(string goalKey, int delta)
	{
		if (!m_pendingRoundGoalProgress.ContainsKey(goalKey))
		{
			m_pendingRoundGoalProgress.Add(goalKey, 0);
		}
		m_pendingRoundGoalProgress[goalKey] += delta;
	}
	
	public void AddRewards(List<GameRewardData> rewards, bool fromExtraCalls)
	{
		if (rewards == null)
		{
			Debug.LogWarning("WARNING: do not try to add a null reward. FIX IT!");
			return;
		}

		foreach (GameRewardData rewardData in rewards)
		{
			AddReward(rewardData, fromExtraCalls);
		}
	}

	/// <summary>
	/// Rewards without reward data are dropped with a warning. The extra-calls flag is ORed into
	/// the passed object, so once set it stays set.
	/// </summary>
	public void AddReward(GameRewardData reward, bool fromExtraCalls)
	{
		if (reward.m_rewardData == null)
		{
			Debug.LogWarning("Invalid GameRewardData provdied to game summary!");
			return;
		}

		if (!m_gameRewards.ContainsKey(reward.m_type))
		{
			m_gameRewards.Add(reward.m_type, new List<GameRewardData>());
		}
		reward.m_fromExtraCalls = reward.m_fromExtraCalls || fromExtraCalls;	// we explicitly cannot recompute this later on because of ordering operating, so we just build it out now
		m_gameRewards[reward.m_type].Add(reward);
	}

	/// <summary>
	/// Bingo rewards are added with fromExtraCalls false because CurrentBingoRewards already
	/// flagged the extra-call copies. The goal counts are reward entries stored under each bingo
	/// type, not cards.
	/// </summary>
	public void FinalizeRoundData()
	{
		if (m_bDataFinalized)
		{
			return;
		}
		m_bDataFinalized = true;

		List<GameRewardData> allBingoRewards = CurrentBingoRewards();
		AddRewards(allBingoRewards, false);

		//Add Any Tracking Goals that we missed
		foreach (GameRewardData.eRewardType rewardType in m_gameRewards.Keys)
		{
			List<GameRewardData> rewards = m_gameRewards[rewardType];

			switch (rewardType)
			{
			case GameRewardData.eRewardType.SingleBingo:
				TrackGoalProgress("single_bingos", rewards.Count);
				break;
			case GameRewardData.eRewardType.DoubleBingo:
				TrackGoalProgress("double_bingos", rewards.Count);
				break;
			case GameRewardData.eRewardType.TripleBingo:
				TrackGoalProgress("triple_bingos", rewards.Count);
				break;
			case GameRewardData.eRewardType.MegaBingo:
				TrackGoalProgress("mega_bingos", rewards.Count);
				break;
			}
		}
	}

	/// <summary>
	/// Builds global plus tier rewards for every card with at least one bingo; 1, 2 and 3 map to
	/// single, double and triple, and 4 or more to mega, so 5 bingos is mega. A card with any
	/// extra-call bingo has all its rewards cloned and flagged, including those from base bingos.
	/// </summary>
	public List<GameRewardData> CurrentBingoRewards()
	{
		List<GameRewardData> allBingoRewards = new List<GameRewardData>();

		Dictionary<int, int> allBingos = GetAllBingos();
		foreach (int index in allBingos.Keys)
		{
			int numBingosOnCard = allBingos[index];
			if (numBingosOnCard > 0)
			{
				GameRewardData.eRewardType bingoType = GameRewardData.eRewardType.SingleBingo;
				switch (numBingosOnCard)
				{
				case 1:
					bingoType = GameRewardData.eRewardType.SingleBingo;
					break;
				case 2:
					bingoType = GameRewardData.eRewardType.DoubleBingo;
					break;
				case 3:
					bingoType = GameRewardData.eRewardType.TripleBingo;
					break;
				case 4:
				default:
					bingoType = GameRewardData.eRewardType.MegaBingo;
					break;
				}
				int firstCardReward = allBingoRewards.Count;
				allBingoRewards.AddRange(m_lastGameConfig.GetGlobalBingoRewards());
				allBingoRewards.AddRange(m_lastGameConfig.GetTierBingoRewards(bingoType));
				
				// Marks copies of this card's rewards only; the config's reward objects are shared.
				if (m_extraBingoCounts.ContainsKey(index) && m_extraBingoCounts[index] > 0)
				{
					for (int i = firstCardReward; i < allBingoRewards.Count; i++)
					{ 
					    allBingoRewards[i] = allBingoRewards[i].Clone();
					    allBingoRewards[i].m_fromExtraCalls = true;
					}
				}
			}
		}

		return allBingoRewards;
	}

	/// <summary>
	/// Only types that earned something appear. Within a type, entries are grouped by logging key:
	/// 3 possible 100-cash entries and 2 earned give maxPossibleValue 300, maxPossibleCount 3,
	/// totalValue 200 and totalCount 2. itemName comes from the last entry seen for the key.
	/// </summary>
	public Dictionary<GameRewardData.eRewardType, List<GameRewardSummaryData>> GetFlattenGameSummaryData()
	{
		Dictionary<GameRewardData.eRewardType, List<GameRewardSummaryData>> flattenedSummaryData = new Dictionary<GameRewardData.eRewardType, List<GameRewardSummaryData>>();
		foreach (GameRewardData.eRewardType rewardType in m_gameRewards.Keys)
		{
			if (!flattenedSummaryData.ContainsKey(rewardType))
			{
				flattenedSummaryData.Add(rewardType, new List<GameRewardSummaryData>());
			}

			Dictionary<string, GameRewardSummaryData> flattenedData = new Dictionary<string, GameRewardSummaryData>();

			if (m_possibleRewards.ContainsKey(rewardType))
			{
				foreach (GameRewardData childSummary in m_possibleRewards[rewardType])
				{
					if (!flattenedData.ContainsKey(childSummary.GetLoggingKey()))
					{
						flattenedData.Add(childSummary.GetLoggingKey(), new GameRewardSummaryData(childSummary.GetLoggingKey()));
					}

					GameRewardSummaryData seriesData = flattenedData[childSummary.GetLoggingKey()];
					seriesData.itemName = childSummary.m_rewardData.ItemName;
					seriesData.maxPossibleValue += childSummary.m_rewardData.GetQuantity();
					++seriesData.maxPossibleCount;
				}
			}
			else
			{
				// Such types keep zero maximums; their earned totals are still filled below.
				Debug.LogWarning("Unknown source for reward type: " + rewardType.ToString());
			}

			foreach (GameRewardData childSummary in m_gameRewards[rewardType])
			{
				if (!flattenedData.ContainsKey(childSummary.GetLoggingKey()))
				{
					flattenedData.Add(childSummary.GetLoggingKey(), new GameRewardSummaryData(childSummary.GetLoggingKey()));
				}

				GameRewardSummaryData seriesData = flattenedData[childSummary.GetLoggingKey()];
				seriesData.itemName = childSummary.m_rewardData.ItemName;
				seriesData.totalValue += childSummary.m_rewardData.GetQuantity();
				++seriesData.totalCount;
			}

			foreach (string childKey in flattenedData.Keys)
			{
				flattenedSummaryData[rewardType].Add(flattenedData[childKey]);
			}
		}

		return flattenedSummaryData;
	}

	/// <summary>
	/// Skips stages without star tiers. For each item it keeps the highest star value among star
	/// egg rewards, but an item enters the map only if its first such reward beats the inventory's
	/// current value: inventory 2 with rewards 1 then 3 skips 1 and stores 3. Those values are then
	/// set on the inventory items once per item at the end.
	/// </summary>
	private void AwardSpecialObjectStarTraitHackMadness(InventoryController inventory)
	{
		//skip games with no special objects for tiers
		if (m_lastGameConfig.StageData.m_specialObjectStageConfig == null || m_lastGameConfig.StageData.m_specialObjectStageConfig.m_starTiers.Count == 0)
		{
			return;
		}

		//setup to check for stars needing to be set
		Dictionary<string, float> starItemValues = new Dictionary<string, float>();

		//just going through SpecialObjectRewards in the right order of rewardTypes better captures the "latest reward gain" logic for star leveling
		if (m_gameRewards.ContainsKey(GameRewardData.eRewardType.SpecialTile))
		{
			foreach (GameRewardData reward in m_gameRewards[GameRewardData.eRewardType.SpecialTile])
			{
				//if we have starValue recorded, it's a star egg, not an object egg
				if (reward.m_specialObjectStarValue >= 0)
				{
					if (!starItemValues.ContainsKey(reward.m_rewardData.ItemName))
					{
						//it takes a little extra legwork to make sure we don't cheapen our star value in the process
						SpecialObjectItem pedastalItem = inventory.GetItem(reward.m_rewardData.ItemName) as SpecialObjectItem;
						if (pedastalItem == null || pedastalItem.m_starValue < reward.m_specialObjectStarValue)
						{
							starItemValues.Add(reward.m_rewardData.ItemName, reward.m_specialObjectStarValue);
						}
					}
					else if (starItemValues[reward.m_rewardData.ItemName] < reward.m_specialObjectStarValue)
					{
						starItemValues[reward.m_rewardData.ItemName] = reward.m_specialObjectStarValue;
					}
				}
			}
			
			//do these changes for only the items rewarded at the finish.  Trick to avoid constant payout of tier rewards
			foreach (string itemName in starItemValues.Keys)
			{
				SpecialObjectItem pedastalItem = inventory.GetItem(itemName) as SpecialObjectItem;
				// Items missing from the inventory are skipped here even if they were collected
				// above.
				if (pedastalItem != null)
				{
					pedastalItem.SetStarValue(starItemValues[itemName], inventory);
				}
			}
		}
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;
using Bingo.ReferenceData;

namespace BingoPopGame {
	// class for storing all data related to the end of round summary
	// this will be filled out by GameConfig as the game goes on
	public class GameSummaryData {

		// this is used to make sure we don't accidentally double award rounds
		// turn this on after FinalizeRoundData has been called
		// if you try to call Finallize round and this is true, the function will return immediately
		bool m_bDataFinalized;
		
		public GameLogicConfig m_lastGameConfig;                                           // reference to the game config that this data is from

		// extra data for logging
		public int m_startingStarCount;
		public int m_TotalJackpotsWon;
		public int m_startingUserLevel;
		public bool m_extraCallsPurchased;
		public int m_nearBingoCount; // for log only
		public int m_missedDaubs; // for log only
		
		/// <summary>
		/// Holds the bingo count each card reached during the normal round, keyed by card index. A
		/// later call for the same card overwrites the earlier count.
		/// </summary>
		Dictionary<int,int> m_bingoCounts = new Dictionary<int, int>();                    // key: index of each card, checks to see if the card has won multiple times
		/// <summary>
		/// Holds only the bingos a card gained through extra calls, above its normal-round count.
		/// For example, if a card had 2 bingos and reaches 3 after extra calls, this stores 1.
		/// </summary>
		Dictionary<int,int> m_extraBingoCounts = new Dictionary<int, int>();               // extra bingos counted for this round (doubles or triples)
	
		public Dictionary<RDRewardGroup.eRewardType, List<GameRewardData>> m_gameRewards = new Dictionary<RDRewardGroup.eRewardType, List<GameRewardData>>();              // master list of all things earned during a round
		public Dictionary<RDRewardGroup.eRewardType, List<GameRewardData>> m_extraCallsLoggingRewards = new Dictionary<RDRewardGroup.eRewardType, List<GameRewardData>>(); // rewards won from extra calls, for logging
		public Dictionary<RDRewardGroup.eRewardType, List<GameRewardData>> m_possibleRewards = new Dictionary<RDRewardGroup.eRewardType, List<GameRewardData>>(); // master list of ALL rewards possible during this round

		public Dictionary<string, int> m_pendingRoundGoalProgress = new Dictionary<string, int>();

		public int m_MaxBingoCount = 4;

		#region Constructor

		public GameSummaryData( GameLogicConfig gameConfig ) {
			m_lastGameConfig = gameConfig;
            m_startingUserLevel = gameConfig.m_startingUserLevel;

			if (m_lastGameConfig.StageData != null && m_lastGameConfig.StageData.m_specialObjectStageConfig != null) {
				m_startingStarCount = m_lastGameConfig.StageData.m_specialObjectStageConfig.GetStarCount();
			}

			m_gameRewards = new Dictionary<RDRewardGroup.eRewardType, List<GameRewardData>>();
			m_possibleRewards = new Dictionary<RDRewardGroup.eRewardType, List<GameRewardData>>();
			m_extraCallsLoggingRewards = new Dictionary<RDRewardGroup.eRewardType, List<GameRewardData>>();
			m_possibleRewards = new Dictionary<RDRewardGroup.eRewardType, List<GameRewardData>>();

			// fill out all possible rewards
			List<GameRewardData> cardRewards = m_lastGameConfig.GetAllCardRewards();
			foreach( GameRewardData reward in cardRewards ) {
				if( !m_possibleRewards.ContainsKey(reward.m_type)) {
					m_possibleRewards.Add(reward.m_type, new List<GameRewardData>());
				}

				m_possibleRewards[reward.m_type].Add(reward);
			}
			
		}

		#endregion Constructor		

		#region Round Award

		public void PayoutGameWinnings() {
	
			// Jackpots must be added to m_gameRewards before the flattening below. Otherwise they
			// would not be paid or counted.
			HandleJackpotLogic();				

            // This captures the inventory controller before the transaction, so the special object
            // code below can read star values and quantities from it. It stays null when BingoPop
            // is absent, and every use of it is guarded by that same check.
            InventoryController inventoryRollback = null;

            if (BingoPop.Get() != null)
            {
				inventoryRollback = BingoPop.Get().networkDataController.Inventory;
			}

			Dictionary<RDRewardGroup.eRewardType, List<GameRewardSummaryData>> flatData = GetFlattenGameRewards();

			//Create a dictionary of item names and total values
			Dictionary<string, int> rewardCounts = new Dictionary<string, int>();

			//Iterate through the flat data and build the rewardCounts 

			foreach (RDRewardGroup.eRewardType type in flatData.Keys)
			{
				List<GameRewardSummaryData> summaryRewards = flatData[type];

				foreach(GameRewardSummaryData summaryReward in summaryRewards) {
					string itemName = summaryReward.itemName;
					
					//If the item isn't in the reward counts already, add it
					if(!rewardCounts.ContainsKey(itemName))
					{
						rewardCounts.Add(itemName, 0);
					}
					
					//Add the total value of the summary reward to the reward counts
					rewardCounts [itemName] += summaryReward.totalValue;
				}
			}

			ReportLeaderboardResults(rewardCounts);

			if( BingoPop.Get() != null ) {
                // All rewards go in one transaction keyed by item name, so the same item from
                // several reward types arrives as a single summed quantity.
                BingoPop.Get().networkDataController.Inventory.Transaction(rewardCounts, "game_rewards", m_lastGameConfig.StageData.stageRef);
				//Award Special Object Star Trait with a mind of it's own
				AwardSpecialObjectStarTraitHackMadness(inventoryRollback);
			}

			// track any goal progress with rewards we just got
			if( rewardCounts.ContainsKey("cash") ) {
				TrackGoalProgress("coin_winnings", rewardCounts["cash"]);
			}
            if (rewardCounts.ContainsKey("tokens"))
            {
				TrackGoalProgress("cherry_winnings", rewardCounts["tokens"]);
			}

			// track total points earned from game (includes card rewards, this logging is as of right now not used)
			int totalCollectionRewardPoints = 0;
			// The try block handles a round with no CollectionTile rewards. In that case the
			// dictionary lookup throws and the total stays 0.
			try {
				foreach( GameRewardData reward in m_gameRewards[RDRewardGroup.eRewardType.CollectionTile]) {
					totalCollectionRewardPoints += reward.m_summaryValue;
				}
			} catch( Exception ) {
			}

			if( BingoPop.Get() != null ) {
				SendAnalyticsLog(rewardCounts, flatData, totalCollectionRewardPoints);

				//Redeem all captured Special Objectsos
				foreach (string itemName in m_lastGameConfig.StageData.GetAllUnlockedSpecialObjectStarRewards())			
				{
					// A special object star reward is granted only while the player holds none of
					// it, so repeated rounds do not stack it past 1.
					if (inventoryRollback.GetItem(itemName) == null || inventoryRollback.GetItem(itemName).Quantity == 0)
					{
						inventoryRollback.Transaction(itemName, 1, "special_object_daily_bonus", m_lastGameConfig.StageData.stageRef);
					}
				}
			}

		}

		void ReportLeaderboardResults(Dictionary<string, int> rewardCounts) {

			if( BingoPop.Get() == null ) {
				return;
			}

			string tokens = "tokens";

			// Leaderboard points come only from the summed "tokens" total. A zero or missing total
			// posts nothing.
			if( rewardCounts.ContainsKey(tokens) && rewardCounts[tokens] > 0 ) {
				BingoPop.Get().networkDataController.leaderboards.PostLeaderboardUpdate(
					rewardCounts[tokens],
					null,
					m_lastGameConfig.StageData.stageRef,
					null);
			}
		}

		void HandleJackpotLogic() {

			//Check to see if the stage even has any jackpots
			List<int> jackpotIndexes = m_lastGameConfig.GetCardIndexesOfJackpotCards();
			if( jackpotIndexes.Count == 0 ) {
				return;
			}

			// This reset runs only when the stage has jackpot cards, so on stages without them the
			// previous value stays as it was.
			m_TotalJackpotsWon = 0;

			Dictionary<int,int> allBingos = GetAllBingos();

			//Loop through and check each jackpot card to see if it won anything
			foreach( var jackpotIndex in jackpotIndexes ) {
				//If the card won, add it to the list of won jackpots
				if( allBingos.ContainsKey( jackpotIndex ) && allBingos [jackpotIndex] >= 4) {
					++m_TotalJackpotsWon;
				}
			}

			if( BingoPop.Get() == null ) {
				return;
			}

			//Get the jackpot system
			Jackpots jackpots = BingoPop.Get().jackpots;

			//Check to see if we got a jackpot
			if( m_TotalJackpotsWon > 0 ) {
				Jackpot startedJackpot = jackpots.GetJackpotForNumberOfJackpotsWon( 
					m_lastGameConfig.StageData, 
					m_lastGameConfig.CalculateCurrentBetPerCard(), 
					m_lastGameConfig.m_totalCards,
					m_TotalJackpotsWon );

				if( startedJackpot != null ) {
					Reward winReward = jackpots.GetWinReward(startedJackpot);
					// Jackpot rewards are never flagged as extra-call rewards, so they never
					// appear in the extra-call logging totals.
					AddReward( new GameRewardData(winReward, RDRewardGroup.eRewardType.Jackpot), false );

					//Remove the jackpot we won from the server list
					jackpots.SetLocalWinner(startedJackpot);
				}
			}
		}

		public void SendAnalyticsLog(Dictionary<string, int> rewardCounts, Dictionary<RDRewardGroup.eRewardType, List<GameRewardSummaryData>> flatData, int totalCollectionRewardPoints) {

			Velrilix.Library.Analytics.AnalyticsEventLog eventLog = BPAnalyticsLogger.Get().Create(GameLogType.Game, "game_round_summary");

			// game config data
			eventLog.EventData(m_lastGameConfig.GetAnalyticsData());

			// log reward counts
			Dictionary<string, int> singleRewardCounts = new Dictionary<string, int>();
			singleRewardCounts["totalCoins"] = 0;
			if( rewardCounts.ContainsKey("cash") ) {
				singleRewardCounts["totalCoins"] = rewardCounts["cash"];
			}

			singleRewardCounts["totalCherries"] = 0;
			if( rewardCounts.ContainsKey("tokens") ) {
				singleRewardCounts["totalCherries"] = rewardCounts["tokens"];
			}

			foreach( var singleRewardCount in singleRewardCounts ) {
                eventLog.EventData(singleRewardCount.Key, singleRewardCount.Value.ToString());
			}
	
			// log raw rewards
			foreach( var rewardCount in rewardCounts ) {
                eventLog.EventData("item_total_" + rewardCount.Key, rewardCount.Value);
			}

			// log rewards by type count
			foreach( RDRewardGroup.eRewardType rewardType in m_gameRewards.Keys ) {
                eventLog.EventData("type_" + rewardType + "_total", m_gameRewards [rewardType].Count);
			}
	
			// log rewards by type (by item name)
			foreach( RDRewardGroup.eRewardType rewardType in flatData.Keys ) {
				
				Dictionary<string, int> itemTypeCount = new Dictionary<string, int>();

				// for each reward type, bin all by name
				foreach( GameRewardSummaryData reward in flatData[rewardType] ) {

					if( !itemTypeCount.ContainsKey(reward.m_loggingKey) ) {
						itemTypeCount.Add(reward.m_loggingKey, 0);
					}

					itemTypeCount[reward.m_loggingKey] += reward.totalValue;
				}

				foreach( var itemKey in itemTypeCount.Keys ) {					
					string loggKey = "type_" + rewardType + "_" + itemKey;
                    eventLog.EventData(loggKey, itemTypeCount[itemKey].ToString() );
				}
			}

			Dictionary<RDRewardGroup.eRewardType, List<GameRewardSummaryData>> flatDataExtraCalls = GetFlattenExtraCallsLoggingRewards();

			// log rewards by type (by item name)
			foreach( RDRewardGroup.eRewardType rewardType in flatDataExtraCalls.Keys ) {
				
				Dictionary<string, int> itemTypeCount = new Dictionary<string, int>();
				
				// for each reward type, bin all by name
				foreach( GameRewardSummaryData reward in flatDataExtraCalls[rewardType] ) {
					
					if( !itemTypeCount.ContainsKey(reward.m_loggingKey) ) {
						itemTypeCount.Add(reward.m_loggingKey, 0);
					}
					
					itemTypeCount[reward.m_loggingKey] += reward.totalValue;
				}

				foreach( var itemKey in itemTypeCount.Keys ) {					
					string loggKey = "type_" + rewardType + "_" + itemKey + "_extra_calls";
					eventLog.EventData(loggKey, itemTypeCount[itemKey].ToString() );
				}
			}

			// log some specific data from the round	
			eventLog.EventData("autodaub", m_lastGameConfig.UseAutoDaub());
			eventLog.EventData("first_place", flatData.ContainsKey(RDRewardGroup.eRewardType.BingoMedal1));
			eventLog.EventData("second_place", flatData.ContainsKey(RDRewardGroup.eRewardType.BingoMedal2));
			eventLog.EventData("third_place", flatData.ContainsKey(RDRewardGroup.eRewardType.BingoMedal3));
			eventLog.EventData("num_extra_calls", m_lastGameConfig.m_availableExtraCalls);
			eventLog.EventData("extra_calls_cost", m_lastGameConfig.m_extraCallCherryCost);
			eventLog.EventData("extra_calls_purchased", m_extraCallsPurchased);
			eventLog.EventData("total_collection_points", totalCollectionRewardPoints);

			eventLog.EventData("one_daub_away_bingos", m_nearBingoCount); 

			if (m_lastGameConfig.m_hintsEnabled) {
				eventLog.EventData("num_hints", m_lastGameConfig.m_numHints);
				// The hints used are taken as the configured hints minus the open cells whose
				// numbers were called. For example, 5 hints with 2 missed daubs logs 3.
				eventLog.EventData("hints_used", m_lastGameConfig.m_numHints - m_missedDaubs);
			}
			
			if (m_lastGameConfig.StageData.m_specialObjectStageConfig != null) {
				int cashFromHiddenObjects;
				int hiddenObjectsFound;
				int stars = m_lastGameConfig.StageData.m_specialObjectStageConfig.GetStarCount();
				
				CalculateSpecialObjectLogs(out cashFromHiddenObjects, out hiddenObjectsFound);
				eventLog.EventData("cash_from_hidden_objects", cashFromHiddenObjects);
				eventLog.EventData("hidden_objects_found", hiddenObjectsFound);
				// New stars compare the star count now with the count captured in the constructor.
				// If the stage had no special object config back then, the start value is 0.
				eventLog.EventData("new_stars", stars - m_startingStarCount);
				eventLog.EventData("total_stars", stars);
				eventLog.EventData("bait", m_lastGameConfig.m_baitType);
			}

			eventLog.Send();
		}

		private void CalculateSpecialObjectLogs(out int cashFromHiddenObjects, out int hiddenObjectsFound) {
			// log special object captures
			cashFromHiddenObjects = 0;
			hiddenObjectsFound = 0;
			
			if (m_gameRewards.ContainsKey(RDRewardGroup.eRewardType.SpecialTile)) {
				foreach (GameRewardData reward in m_gameRewards[RDRewardGroup.eRewardType.SpecialTile]) {
					// Only SpecialTile rewards with a star value of 0 or more count as found
					// objects. Negative values are skipped.
					if (reward.m_specialObjectStarValue >= 0f) {
						hiddenObjectsFound += reward.m_rewardData.GetQuantity();
					}
				}
			}
			if (m_gameRewards.ContainsKey(RDRewardGroup.eRewardType.Generic)) {
				foreach (GameRewardData reward in m_gameRewards[RDRewardGroup.eRewardType.Generic]) {
					if (reward.m_rewardData.ItemName == "cash") {
						cashFromHiddenObjects += reward.m_rewardData.GetQuantity();
					}
				}
			}
		}

		// this exists for card messages, since it needs bingos per card, but getTotalBingos is for an entire game
		public Dictionary<int,int> GetAllBingos() {
			Dictionary<int,int> allBingos = new Dictionary<int, int>();
			foreach( int index in m_bingoCounts.Keys ) {
				allBingos.Add(index, m_bingoCounts[index]);
			}
			foreach( int index in m_extraBingoCounts.Keys ) {
				if( !allBingos.ContainsKey(index) ) {
					allBingos.Add(index, m_extraBingoCounts[index]);
				} else {
					allBingos[index] += m_extraBingoCounts[index];
				}
			}
			return allBingos;
		}

		// used for extra daubs when a card is not completed
		public void SetNumberOfMissedDaubs(List<CardData> cards, List<int> calledNumbers) {
			m_missedDaubs = 0;
			
			foreach(CardData card in cards) {
				foreach (List<CardCellData> line in card.m_cells) {
					foreach (CardCellData cell in line) {
						// A missed daub is an open cell whose number was called. Cells in every
						// card passed in are counted, and the count restarts from 0 on each call.
						if (cell.m_cellState == DaubState.Open && calledNumbers.Contains(cell.m_callNumber)) {
							m_missedDaubs += 1;
						}
					}
				}
			}
		}

		public void UpdateTotalBingos(int cardIndex, int totalBingos, bool fromExtraCalls) {
			// if we are awarding for an extra call
			if( fromExtraCalls ) {
				// subtract the bingo count so that we only reward the new bingo
				if( m_bingoCounts.ContainsKey(cardIndex) ) {
					// For extra calls, the card's normal-round count is subtracted first. This
					// leaves only the bingos the extra calls added, which can be 0.
					totalBingos -= m_bingoCounts[cardIndex];
				}

				// set the extra bingo count
				m_extraBingoCounts[cardIndex] = totalBingos;
			} 
			// set the bingo count
			else {
				m_bingoCounts[cardIndex] = totalBingos;
			}      
		}
	

		#endregion Round Award

		#region Goal Tracking

		public void TrackGameEndGoalProgress() {

			int bingoMedalCount = 0;
						
			if( m_gameRewards.ContainsKey(RDRewardGroup.eRewardType.BingoMedal1) ) {
				++bingoMedalCount;
			}
			if( m_gameRewards.ContainsKey(RDRewardGroup.eRewardType.BingoMedal2) ) {
				++bingoMedalCount;
			}
			if( m_gameRewards.ContainsKey(RDRewardGroup.eRewardType.BingoMedal3) ) {
				++bingoMedalCount;
			}
			if( bingoMedalCount > 0 ) {
				TrackGoalProgress("bingo_medals", bingoMedalCount);
			}

			//Check to see if the stage has powerups
			int powerupCount = m_lastGameConfig.GetPowerups().Count;
			// Powerup use is not counted when the powerups screen was skipped, even if the stage
			// offers powerups.
			if( powerupCount > 0 && !m_lastGameConfig.m_skippedPowerupsScreen ) {
				//Now track the number of powerups used
				TrackGoalProgress("use_powerups", powerupCount);
			}
		}

		public void TrackGoalProgress(string goalKey, int delta) {
			if( !m_pendingRoundGoalProgress.ContainsKey(goalKey) ) {
				m_pendingRoundGoalProgress.Add( goalKey, 0 );
			}
			m_pendingRoundGoalProgress[goalKey] += delta;
		}

		#endregion Goal Tracking

		#region Candy Rewards

		public void AddRewards( List<GameRewardData> rewards, bool fromExtraCalls ) {
			if( rewards == null ) {
				Debug.LogWarning("WARNING: do not try to add a null reward. FIX IT!");
				return;
			}
			
			//Add each reward to the list
			foreach( var reward in rewards ) {
				AddReward(reward, fromExtraCalls);
			}
		}
		
		public void AddReward( GameRewardData reward, bool fromExtraCalls ) {
			if( reward.m_rewardData == null ) {
				Debug.LogWarning("Invalid GameRewardData provdied to game summary!");
				return;
			}

			// create the necessary key, if we need one
			if( !m_gameRewards.ContainsKey(reward.m_type) ) {
				m_gameRewards.Add(reward.m_type, new List<GameRewardData>());
			}

			// add rewards to the master list
			m_gameRewards[reward.m_type].Add(reward);

			// if it is from extra calls, add them to the extra calls list too
			if( fromExtraCalls ) {
				if( !m_extraCallsLoggingRewards.ContainsKey(reward.m_type) ) {
					m_extraCallsLoggingRewards.Add(reward.m_type, new List<GameRewardData>());
				}
				m_extraCallsLoggingRewards[reward.m_type].Add(reward);
			}
		}

		public void FinalizeRoundData() {
			
			// The guard makes repeat calls do nothing. A second call would add bingo rewards again
			// and double-count goal progress.
			if( m_bDataFinalized ) {
				return;
			}
			m_bDataFinalized = true;	

			// call this last so that all other rewards have been awarded
			List<GameRewardData> bingoRewards = CurrentBingoRewards();
			AddRewards( bingoRewards, false );
			// This only fills the extra-call logging lists. The payable bingo rewards were already
			// added through CurrentBingoRewards, which uses totals that include extra calls.
			AddExtraCallsBingoRewards();
			
			
			// now track bingo type goals
			foreach( RDRewardGroup.eRewardType tier in m_gameRewards.Keys) {
				List<GameRewardData> rewards = m_gameRewards[tier];
				switch( tier ) {
				case RDRewardGroup.eRewardType.SingleBingo:
					TrackGoalProgress("single_bingos", rewards.Count);
					break;
					
				case RDRewardGroup.eRewardType.DoubleBingo:
					TrackGoalProgress("double_bingos", rewards.Count);
					break;
					
				case RDRewardGroup.eRewardType.TripleBingo:
					TrackGoalProgress("triple_bingos", rewards.Count);
					break;
					
				case RDRewardGroup.eRewardType.MegaBingo:
					TrackGoalProgress("mega_bingos", rewards.Count);
					break;
				}
			}
				
		}

		RDRewardGroup.eRewardType GetBingoTier(int totalCardBingos) {

			switch( totalCardBingos ) {
				
			case 0:
				Debug.LogError("Error: trying to get the bingo tier with 0 bingos");
				// Generic is returned as a marker so callers can skip tier rewards. The 0 case
				// cannot be reached from callers that filter out counts of 0 or less.
				return RDRewardGroup.eRewardType.Generic;

			case 1:
				return RDRewardGroup.eRewardType.SingleBingo;

			case 2:
				return RDRewardGroup.eRewardType.DoubleBingo;

			case 3:
				return RDRewardGroup.eRewardType.TripleBingo;

			// Any count above 4 also maps to MegaBingo.
			case 4:
			default:
				return RDRewardGroup.eRewardType.MegaBingo;
			}
		}
		
		// gets all rewards for achieving bingos (bingo rewards)
		// includes both round rewards and extra call rewards
		public List<GameRewardData> CurrentBingoRewards() {

			List<GameRewardData> bingoRewards = new List<GameRewardData>();
			Dictionary<int,int> totalAllBingos = GetAllBingos();
			
			foreach( var bingoCount in totalAllBingos ) {

				int cardBingos = bingoCount.Value;
				if( cardBingos <= 0 ) {
					continue;
				}

				RDRewardGroup.eRewardType tier = GetBingoTier(cardBingos);

				// always have global bingo rewards
				bingoRewards.AddRange(m_lastGameConfig.GetGlobalBingoRewards());

				// only add bingo rewards for tiers that are bingos
				// generic reward is not a real tier
				if( tier != RDRewardGroup.eRewardType.Generic ) {
					bingoRewards.AddRange(m_lastGameConfig.GetTierBingoRewards(tier));
				}
			}

			return bingoRewards;
		}

		public void AddExtraCallsBingoRewards() {
			
			Dictionary<int,int> totalAllBingos = GetAllBingos();
			
			foreach (int cardIndex in m_extraBingoCounts.Keys)  {
				
				List<GameRewardData> bingoRewards = new List<GameRewardData>();

				int extraCardBingos = m_extraBingoCounts[cardIndex];
				if( extraCardBingos <= 0 ) {
					continue;
				}
				
				// Every key in m_extraBingoCounts is present in GetAllBingos, so this lookup
				// cannot miss.
				int totalCardBingos = totalAllBingos[cardIndex];
				RDRewardGroup.eRewardType tier = GetBingoTier(totalCardBingos);
				
				// always give local rewards
				// if all bingos for the card are from extra calls
				// only if global rewards is true
				if( extraCardBingos >= totalCardBingos && tier != RDRewardGroup.eRewardType.Generic ) {
					bingoRewards.AddRange(m_lastGameConfig.GetGlobalBingoRewards());
				}
				
				// only add bingo rewards for tiers that are bingos
				// generic reward is not a real tier
				if( tier != RDRewardGroup.eRewardType.Generic ) {
					bingoRewards.AddRange(m_lastGameConfig.GetTierBingoRewards(tier));
				}
				
				// put these in the logging data
				foreach( var bingoReward in bingoRewards ) {
					if( !m_extraCallsLoggingRewards.ContainsKey(bingoReward.m_type) ) {
						m_extraCallsLoggingRewards.Add(bingoReward.m_type, new List<GameRewardData>());
					}
					m_extraCallsLoggingRewards[bingoReward.m_type].Add( bingoReward );
				}

			}
		}

		Dictionary<RDRewardGroup.eRewardType, List<GameRewardSummaryData>> GetFlattenGameSummaryData(Dictionary<RDRewardGroup.eRewardType, List<GameRewardData>> gameRewards) {
			
			//Create a dictionary that indexes on reward type
			Dictionary<RDRewardGroup.eRewardType, List<GameRewardSummaryData>> flatData = new Dictionary<RDRewardGroup.eRewardType, List<GameRewardSummaryData>>();
			//Iterate over each reward type and aggregate the data
			foreach( RDRewardGroup.eRewardType rewardType in gameRewards.Keys ) {
				
				//Flattens the round rewards
				if( !flatData.ContainsKey(rewardType) ) {
					flatData.Add(rewardType, new List<GameRewardSummaryData>());
				}
				
				
				//Create a dictionary that will hold the totals for each type
				Dictionary<string, GameRewardSummaryData> totals = new Dictionary<string, GameRewardSummaryData>();
				
				//Setup the possible rewards
				if( m_possibleRewards.ContainsKey(rewardType) ) {
					
					// Possible rewards set the maximum possible value and count. Items that could
					// be won but were not still show up with totalValue 0.
					foreach( GameRewardData rewardData in m_possibleRewards[rewardType] ) {
						
						if( !totals.ContainsKey(rewardData.m_rewardData.ItemName ) ) {
							// The item name doubles as the logging key, so both stay the same for
							// every summary.
							totals.Add(rewardData.m_rewardData.ItemName, new GameRewardSummaryData(rewardData.m_rewardData.ItemName));
						}
						
						GameRewardSummaryData summaryData = totals [rewardData.m_rewardData.ItemName];
						summaryData.itemName = rewardData.m_rewardData.ItemName;
						summaryData.maxPossibleValue += rewardData.m_rewardData.GetQuantity();
						summaryData.maxPossibleCount++;
						
					}
				}
				else
				{
					Debug.LogWarning ("Unknown source for reward type: " + rewardType);
				}
				

				// Won rewards add to totalValue and totalCount. Items not in the possible list get
				// their own entry, with a maximum of 0.
				foreach( GameRewardData data in gameRewards[rewardType] ) {
					
						//Checks to see if the rewardData is already in the totals
						if (!totals.ContainsKey(data.m_rewardData.ItemName))
						{
							totals.Add(data.m_rewardData.ItemName, new GameRewardSummaryData(data.m_rewardData.ItemName));
						}

						GameRewardSummaryData summaryData = totals[data.m_rewardData.ItemName];
						summaryData.itemName = data.m_rewardData.ItemName;
						summaryData.totalValue += data.m_rewardData.GetQuantity();
						summaryData.totalCount++;
				}

				//Itterate through the dicitonary entries and append them to the rewards list
				foreach (string key in totals.Keys)
				{
					flatData[rewardType].Add (totals [key]);
				}

			}	

			return flatData;

		}

		// creates dictionary: key RewardType, value list of each type of reward awarded in this round (summed, not counted each time)
		public Dictionary<RDRewardGroup.eRewardType, List<GameRewardSummaryData>> GetFlattenGameRewards() {
			return GetFlattenGameSummaryData(m_gameRewards);
		}

		public Dictionary<RDRewardGroup.eRewardType, List<GameRewardSummaryData>> GetFlattenExtraCallsLoggingRewards() {
			return GetFlattenGameSummaryData(m_extraCallsLoggingRewards);
		}

		/// <summary>
		/// Awards the Special Object's Special Trait
		/// </summary>
		private void AwardSpecialObjectStarTraitHackMadness(InventoryController inventory)
		{
			//check if the special object exists
			if (m_lastGameConfig.StageData.m_specialObjectStageConfig == null || m_lastGameConfig.StageData.m_specialObjectStageConfig.m_starTiers.Count == 0)
			{
				return;
			}

			Dictionary<string, float> highestStarValuePerSpecialObject = new Dictionary<string, float>();

			// calculate the max number of stars and keep track of the collected star values
			if (m_gameRewards.ContainsKey(RDRewardGroup.eRewardType.SpecialTile))
			{
				foreach (GameRewardData reward in m_gameRewards[RDRewardGroup.eRewardType.SpecialTile])
				{
					// Each item keeps only its highest star value this round. The first sighting
					// is kept only when it beats the star value already in the inventory.
					if (reward.m_specialObjectStarValue >= 0f)
					{
						//update highestStarValuePerSpecialObject if its not in there already
						if (!highestStarValuePerSpecialObject.ContainsKey(reward.m_rewardData.ItemName))
						{
							SpecialObjectItem specialObjectItem = inventory.GetItem(reward.m_rewardData.ItemName) as SpecialObjectItem;
							if (specialObjectItem == null || specialObjectItem.m_starValue < reward.m_specialObjectStarValue)
							{
								highestStarValuePerSpecialObject.Add(reward.m_rewardData.ItemName, reward.m_specialObjectStarValue);
							}
							// When an item's first reward does not beat the inventory value, the
							// item stays out of the map. A later, higher reward for the same item
							// is then judged against the inventory again.
							continue;
						}

						//update highestStarValuePerSpecialObject if this reward is the higher amount
						if (highestStarValuePerSpecialObject[reward.m_rewardData.ItemName] < reward.m_specialObjectStarValue)
						{
							highestStarValuePerSpecialObject[reward.m_rewardData.ItemName] = reward.m_specialObjectStarValue;
						}
					}
				}

				// apply the star value to all the collected special objects
				foreach (string itemName in highestStarValuePerSpecialObject.Keys)
				{
					SpecialObjectItem specialObjectItem = inventory.GetItem(itemName) as SpecialObjectItem;
					if (specialObjectItem != null)
					{
						// This runs after the round's transaction, so items first gained this
						// round already exist in the inventory and can receive their star value.
						specialObjectItem.SetStarValue(highestStarValuePerSpecialObject[itemName], inventory);
					}
				}
			}
		}


		#region GameRewardSummaryData

		public class GameRewardSummaryData
		{
			public GameRewardSummaryData(string loggingKey) {
				m_loggingKey = loggingKey;
			}

			public string m_loggingKey;
			
			public string itemName;
			
			public int totalValue;
			
			public int totalCount;
			
			public int maxPossibleValue;
			public int maxPossibleCount;
		}
		#endregion GameRewardSummaryData
	}

	#endregion Candy Rewards

}

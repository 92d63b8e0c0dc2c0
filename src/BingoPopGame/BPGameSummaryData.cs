/*
 * Collects one bingo round's results and turns them into payouts, scoreboard progress and
 * analytics. During the round, callers record bingo counts through UpdateTotalBingos, quick daubs
 * through AddQuickDaubToTotals, and won cells through AddReward or AddRewards, all into shared
 * dictionaries. FinalizeRoundData then runs once, turning the combined bingo counts into tier
 * rewards and quick-daub bonus xp. PayoutGameWinnings must come after it: it adds any jackpot,
 * flattens m_gameRewards into per-item totals, grants them through the inventory, updates lifetime
 * traits, leaderboards and event tickets, and sends the match-end log. Scoreboard deltas pile up
 * in a pending dictionary that callers read with GetPendingScoreboardEvents and empty with
 * ClearPendingScoreboardEvents.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Bingo;
using Velrilix.Framework;
using Velrilix.Library.Inventory;

namespace BingoPopGame
{
    public class BPGameSummaryData : GameSummaryData
    {
        /// <summary>
        /// One flattened summary row for one item name within one reward type, pairing what was won
        /// this round with what the stage's cards could have given.
        /// </summary>
        public class GameRewardSummaryData
        {
            public string itemName;

            /// <summary>
            /// The flattening code passes the item name here, so analytics rows are grouped by item
            /// name.
            /// </summary>
            public string m_loggingKey;
            /// <summary>
            /// Sum of won quantities for this item; PayoutGameWinnings adds these up into the
            /// amounts granted.
            /// </summary>
            public int totalValue;
            public int totalCount;
            /// <summary>
            /// Filled from m_possibleRewards, so a row can show a maximum even when nothing of that
            /// item was won.
            /// </summary>
            public int maxPossibleValue;
            public int maxPossibleCount;

            public GameRewardSummaryData(string loggingKey)
            {
                m_loggingKey = loggingKey;
            }
        }

        /// <summary>
        /// Stays 0 unless the stage is special; SendAnalyticsLog subtracts it from the current star
        /// count to get new_stars.
        /// </summary>
        public int m_startingStarCount;
        /// <summary>
        /// Number of jackpot cards that reached four or more bingos, counting regular and
        /// extra-call bingos together.
        /// </summary>
        public int m_TotalJackpotsWon;
        public int m_startingUserLevel;
        public bool m_extraCallsPurchased;
        /// <summary>
        /// Only read to fill the one_daub_away_bingos analytics field.
        /// </summary>
        public int m_nearBingoCount;
        /// <summary>
        /// Number of called numbers left undaubed on the cards; the hints_used analytics field is
        /// the hint count minus this.
        /// </summary>
        public int m_missedDaubs;

        /// <summary>
        /// Inventory amounts read just before the round's rewards are granted, so a caller can
        /// compare them with the amounts afterwards.
        /// </summary>
        public int previousXp, previousCash, previousTokens;
        /// <summary>
        /// Every reward accepted this round, grouped by type; payout and most analytics are built
        /// from this dictionary only.
        /// </summary>
        public Dictionary<EBPRewardType, List<BPCardCellReward>> m_gameRewards = new Dictionary<EBPRewardType, List<BPCardCellReward>>();
        /// <summary>
        /// Rewards credited to extra calls, used for logging only; entries placed here by
        /// AddExtraCallsBingoRewards are logged but never paid, because payout reads m_gameRewards
        /// alone.
        /// </summary>
        public Dictionary<EBPRewardType, List<BPCardCellReward>> m_extraCallsLoggingRewards = new Dictionary<EBPRewardType, List<BPCardCellReward>>();
        /// <summary>
        /// Every reward the configured cards could hold, grouped by type; used only for the
        /// max-possible fields of the flattened rows.
        /// </summary>
        public Dictionary<EBPRewardType, List<BPCardCellReward>> m_possibleRewards = new Dictionary<EBPRewardType, List<BPCardCellReward>>();

        /// <summary>
        /// Scoreboard progress for this round, keyed by event type; TrackScoreboardEventProgress
        /// adds to it and callers read and clear it.
        /// </summary>
        public Dictionary<BPScoreboardEvents.EventType, int> m_pendingRoundScoreboardEventProgress = new Dictionary<BPScoreboardEvents.EventType, int>();

        public int m_MaxBingoCount = 4;

        /// <summary>
        /// Per card index, the bingos earned during extra calls beyond the regular count kept in
        /// m_bingoCounts; GetAllBingos adds the two together.
        /// </summary>
        private Dictionary<int, int> m_extraBingoCounts = new Dictionary<int, int>();
        public int numManualDaubs;

        /// <summary>
        /// Per quick-daub tier, how many quick daubs happened; it drives the bonus xp in
        /// AddQuickDaubRewards and the daub counts in analytics.
        /// </summary>
        public Dictionary<Bingo.ReferenceData.QuickDaubType, int> quickDaubTotals = new Dictionary<Bingo.ReferenceData.QuickDaubType, int>();

		public BPGameSummaryData(BPGameLogicConfig gameConfig) : base(gameConfig)
        {
            m_startingUserLevel = gameConfig.m_startingUserLevel;
            // The star count is read only for special stages, because only those log star changes.
            if (gameConfig.StageData != null && gameConfig.StageData.IsSpecialStage())
            {
                m_startingStarCount = gameConfig.StageData.GetStarCount();
            }

            // These assignments replace the field initializers with new empty dictionaries at
            // construction.
            m_gameRewards = new Dictionary<EBPRewardType, List<BPCardCellReward>>();
            m_possibleRewards = new Dictionary<EBPRewardType, List<BPCardCellReward>>();
            m_extraCallsLoggingRewards = new Dictionary<EBPRewardType, List<BPCardCellReward>>();

            m_possibleRewards = new Dictionary<EBPRewardType, List<BPCardCellReward>>();
            // Group every reward on the cards by its type, keeping duplicates; two cells that each
            // give 50 cash both count, later giving a maxPossibleValue of 100 for cash.
            List<BPCardCellReward> allRewards = gameConfig.GetAllCardRewards();
            foreach (BPCardCellReward reward in allRewards)
            {
                if (!m_possibleRewards.ContainsKey((EBPRewardType)reward.RewardType))
                {
                    m_possibleRewards.Add((EBPRewardType)reward.RewardType, new List<BPCardCellReward>());
                }

                m_possibleRewards[(EBPRewardType)reward.RewardType].Add(reward);
            }
		}

        /// <summary>
        /// Returns a copy, so a later ClearPendingScoreboardEvents or more tracking does not change
        /// what the caller holds; returns null only if the dictionary itself is null.
        /// </summary>
        public Dictionary<BPScoreboardEvents.EventType, int> GetPendingScoreboardEvents()
        {
            if (m_pendingRoundScoreboardEventProgress == null)
            {
                return null;
            }

            Dictionary<BPScoreboardEvents.EventType, int> returnValue = new Dictionary<BPScoreboardEvents.EventType, int>();

            foreach (KeyValuePair<BPScoreboardEvents.EventType, int> pair in m_pendingRoundScoreboardEventProgress)
            {
                returnValue.Add(pair.Key, pair.Value);
            }

            return returnValue;
        }

        /// <summary>
        /// Empties the dictionary in place rather than replacing it, so the same instance keeps
        /// collecting progress.
        /// </summary>
        public void ClearPendingScoreboardEvents()
        {
            if (m_pendingRoundScoreboardEventProgress == null)
            {
                return;
            }

            m_pendingRoundScoreboardEventProgress.Clear();
        }
        
		/// <summary>
		/// Pays out the finished round. It expects FinalizeRoundData to have run already, since the
		/// bingo tier rewards only reach m_gameRewards there.
		/// </summary>
		public void PayoutGameWinnings()
        {
            // Runs first so that a jackpot reward is already in m_gameRewards when the totals
            // below are flattened and granted.
            HandleJackpotLogic();

            // The inventory stays null when there is no app instance; the later uses of this local
            // sit inside the same non-null checks.
            Velrilix.Library.Inventory.InventoryController inventory = null;
            if (BingoPop.Get() != null)
            {
                inventory = BingoPop.Get().Inventory;
            }

            // Sum totalValue per item name across every reward type; 100 cash from SingleBingo
            // plus 50 cash from Jackpot gives cash = 150.
            Dictionary<EBPRewardType, List<GameRewardSummaryData>> flatData = GetFlattenGameRewards();
            Dictionary<string, int> rewardCounts = new Dictionary<string, int>();
            foreach (EBPRewardType rewardType in flatData.Keys)
            {
                List<GameRewardSummaryData> rewards = flatData[rewardType];
                foreach (GameRewardSummaryData rewardData in rewards)
                {
                    // Rows that were only possible and never won add 0 but still create the key,
                    // so an item can appear here with a total of 0.
                    string itemName = rewardData.itemName;
                    if (!rewardCounts.ContainsKey(itemName))
                    {
                        rewardCounts.Add(itemName, 0);
                    }

                    rewardCounts[itemName] += rewardData.totalValue;
                }
            }

            // Reported before the grant; a tokens total of 0 makes the leaderboard post skip.
            ReportLeaderboardResults(rewardCounts);

            if (BingoPop.Get() != null)
            {
                // Snapshot taken immediately before the single Transaction below, which grants
                // every item total at once with source "game_rewards" and the stage reference.
                previousXp = BingoPop.Get().Inventory.QuantityOfItem("xp");
                previousCash = BingoPop.Get().Inventory.QuantityOfItem("cash");
                previousTokens = BingoPop.Get().Inventory.QuantityOfItem("tokens");

                BingoPop.Get().Inventory.Transaction(rewardCounts, "game_rewards", ((BPGameLogicConfig)m_lastGameConfig).StageData.stageRef);

                // Runs after the Transaction, so special-object items granted by it can already be
                // found in the inventory.
                AwardSpecialObjectStarTraitHackMadness(inventory);
            } 
            
            // Posts the player's current xp to the platform leaderboard only when signed in to the
            // Google game service.
            if (BingoPop.Get().googlePlayController.IsAuthenticatedWithGoogleGameService())
            {
                Social.ReportScore(BingoPop.Get().userController.Xp, "YOUR_LEADERBOARD_ID", null);
            }

            // The lifetime_winnings metadata item keeps running cash and tokens totals in item
            // traits of the same names.
            Velrilix.Framework.Casual.MetadataItem m = BingoPop.Get().Inventory.GetItem<MetadataItem>("lifetime_winnings");

            if (rewardCounts.ContainsKey("cash"))
            {
                TrackScoreboardEventProgress(BPScoreboardEvents.EventType.CoinWinnings, rewardCounts["cash"]);

                // stage summary tracking
                int lifetimeCash = m.GetTraitInt("cash", 0);
                int updatedCash = lifetimeCash + rewardCounts["cash"];
                m.SetItemTrait("cash", updatedCash);
            }

            if (rewardCounts.ContainsKey("tokens"))
            {
                TrackScoreboardEventProgress(BPScoreboardEvents.EventType.CherryWinnings, rewardCounts["tokens"]);

                // stage summary tracking
                int lifetimeTokens = m.GetTraitInt("tokens", 0);
                int updatedTokens = lifetimeTokens + rewardCounts["tokens"];
                m.SetItemTrait("tokens", updatedTokens);

                if (BingoPop.Get().features.GetValue("enable_conditional_stage_events"))
                {
                    int cherryThreshold = BingoPop.Get().gameSettings.GetInt("conditional_stage_cherry_milestone", int.MaxValue);
                    // Integer division counts completed milestones: with a threshold of 1000,
                    // lifetime 950 gives 0 and updated 1020 gives 1, so one ticket is awarded.
                    // Crossing two milestones in one round still awards one ticket, and the
                    // int.MaxValue default keeps both quotients at 0 for non-negative totals.
                    if (Mathf.FloorToInt(lifetimeTokens / cherryThreshold) < Mathf.FloorToInt(updatedTokens / cherryThreshold)) // increase the event ticket if we reached the threshold
                    {
                        Velrilix.Framework.Casual.Events.EventTicket ticket = BingoPop.Get().m_eventTickets.GetTicket("conditional_stage_ticket");
                        BingoPop.Get().m_eventTickets.AwardTicket(ticket, "conditional_stage_unlock");
                    }
                }
            }
            
            if (rewardCounts.ContainsKey("xp"))
            {
                TrackScoreboardEventProgress(BPScoreboardEvents.EventType.EarnXp, rewardCounts["xp"]);
            }

            // Sums the quantities of CollectionTile rewards. When none were won, the dictionary
            // lookup throws, the empty catch swallows it, and the total stays 0.
            int totalCollectionRewardPoints = 0;
            try
            {
                foreach (BPCardCellReward reward in m_gameRewards[EBPRewardType.CollectionTile])
                {
                    totalCollectionRewardPoints += reward.GetReward().GetQuantity();
                }
            }
            catch (System.Exception)
            {
            }

            if (BingoPop.Get() != null)
            {
                SendAnalyticsLog(rewardCounts, flatData, totalCollectionRewardPoints);

                // Grants one of each unlocked special-object star reward the player does not own
                // yet, tagged as a daily bonus for this stage.
                List<string> allSpecialObjectKeys = ((BPGameLogicConfig)m_lastGameConfig).StageData.GetAllUnlockedSpecialObjectStarRewards();
                foreach (string key in allSpecialObjectKeys)
                {
                    if (inventory.QuantityOfItem(key) == 0)
                    {
                        inventory.Transaction(key, 1, 
                            "special_object_daily_bonus", 
                            ((BPGameLogicConfig)m_lastGameConfig).StageData.stageRef
                        );
                    }
                }
            }
		}

        /// <summary>
        /// Posts the round's tokens total to the stage leaderboard under the signed-in user id. It
        /// skips totals of 0 or less and logs an error when tokens are missing from the totals.
        /// </summary>
        void ReportLeaderboardResults(Dictionary<string, int> rewardCounts)
        {
            if (BingoPop.Get() == null)
            {
                return;
            }

            string key = "tokens";

            if (rewardCounts.ContainsKey(key))
            {
                string username = BingoPop.Get().authenticator.credential.UserId;
                int score = rewardCounts[key];
    
                if (score <= 0)
                {
                    return;
                }

                ((BPGameLogicConfig)m_lastGameConfig).StageData.PostLeaderboardEvent(username, score); 
            }
            else
            {
                Debug.LogError("leaderboard key: " + key + " not found");
            }
        }

        /// <summary>
        /// Counts jackpot cards that reached four or more bingos; with two jackpot cards holding 4
        /// and 2 bingos, one jackpot is won. The jackpot reward is added as a regular reward, so it
        /// goes into m_gameRewards and is paid.
        /// </summary>
        void HandleJackpotLogic()
        {
            List<int> jackpotCardIndices = ((BPGameLogicConfig)m_lastGameConfig).GetCardIndexesOfJackpotCards();
            // With no jackpot cards, it returns before resetting m_TotalJackpotsWon, so the count
            // keeps whatever value it had.
            if (jackpotCardIndices.Count == 0)
            {
                return;
            }

            m_TotalJackpotsWon = 0;

            Dictionary<int, int> bingosByIndex = GetAllBingos();
            foreach (int index in jackpotCardIndices)
            {
                if (bingosByIndex.ContainsKey(index) && bingosByIndex[index] >= 4)
                {
                    m_TotalJackpotsWon++;
                }
            }

            if (m_TotalJackpotsWon > 0)
            {
                // The jackpot is looked up from the per-card bet, the number of cards and how many
                // jackpots were won; a null result adds no reward but the scoreboard progress is
                // still tracked.
                int betSize = m_lastGameConfig.CalculateCurrentBetPerCard();
                Jackpot jackpot = ((BPGameLogicConfig)m_lastGameConfig).StageData.GetJackpotForNumberOfJackpotsWon(betSize, m_lastGameConfig.m_totalCards, m_TotalJackpotsWon);
                if (jackpot != null)
                {
                    Reward jackpotReward = jackpot.GetWinReward();
                    AddReward(new BPCardCellReward(jackpotReward, EBPRewardType.Jackpot), false);
                    jackpot.SetLocalWinner();
                }

                TrackScoreboardEventProgress(BPScoreboardEvents.EventType.WinJackpots, m_TotalJackpotsWon);

            }
        }

        /// <summary>
        /// Builds the match-end analytics payload on top of the config's own analytics data and
        /// sends it with the round id. It adds won item totals, reward counts by type, per-item
        /// totals split into regular and extra-call rows, medal flags, daub and hint counts, and
        /// extra fields for special stages.
        /// </summary>
        public void SendAnalyticsLog(Dictionary<string, int> rewardCounts, Dictionary<EBPRewardType, List<GameRewardSummaryData>> flatData, int totalCollectionRewardPoints)
        {
            Dictionary<string, object> bpLogData = m_lastGameConfig.GetAnalyticsData();


            // total_coins, total_cherries
            Dictionary<string, int> coinAndCherryTotals = new Dictionary<string, int>();

            coinAndCherryTotals["totalCoins"] = 0;
            if (rewardCounts.ContainsKey("cash"))
            {
                coinAndCherryTotals["totalCoins"] = rewardCounts["cash"];
            }

            coinAndCherryTotals["totalCherries"] = 0;
            if (rewardCounts.ContainsKey("tokens"))
            {
                coinAndCherryTotals["totalCherries"] = rewardCounts["tokens"];
            }

            foreach (string key in coinAndCherryTotals.Keys)
            {
                // The coin and cherry totals are stored as strings, while the other numeric fields
                // are stored as ints.
                bpLogData.Add(key, coinAndCherryTotals[key].ToString());
            }

            foreach (string key in rewardCounts.Keys)
            {
                // Keys look like item_total_cash and hold the summed amount of that item.
                bpLogData.Add("item_total_" + key, rewardCounts[key]);
            }

            foreach (EBPRewardType key in m_gameRewards.Keys)
            {
                // Counts reward entries of each type, not their quantities.
                bpLogData.Add("type_" + key + "_total", m_gameRewards[key].Count);
            }

            // Per reward type, the amounts are summed by logging key, giving keys such as
            // type_SingleBingo_cash.
            foreach (EBPRewardType key in flatData.Keys)
            {
                Dictionary<string, int> logData = new Dictionary<string, int>();
                foreach (GameRewardSummaryData summaryData in flatData[key])
                {
                    if (!logData.ContainsKey(summaryData.m_loggingKey))
                    {
                        logData.Add(summaryData.m_loggingKey, 0);
                    }

                    logData[summaryData.m_loggingKey] += summaryData.totalValue;
                }

                foreach (string k in logData.Keys)
                {
                    bpLogData.Add("type_" + key + "_" + k, logData[k]);
                }
            }
            
            // Same grouping for extra-call rewards, with an _extra_calls suffix, so extra-call
            // amounts are logged separately from the paid totals.
            Dictionary<EBPRewardType, List<GameRewardSummaryData>> extraCallsFlatData = GetFlattenExtraCallsLoggingRewards();
            foreach (EBPRewardType key in extraCallsFlatData.Keys)
            {
                Dictionary<string, int> logData = new Dictionary<string, int>();
                foreach (GameRewardSummaryData summaryData in extraCallsFlatData[key])
                {
                    if (!logData.ContainsKey(summaryData.m_loggingKey))
                    {
                        logData.Add(summaryData.m_loggingKey, 0);
                    }

                    logData[summaryData.m_loggingKey] += summaryData.totalValue;
                }

                foreach (string k in logData.Keys)
                {
                    bpLogData.Add("type_" + key+ "_" + k + "_extra_calls", logData[k]);
                }
            }

            // Medal flags only record whether any reward of that medal type was won.
            bpLogData.Add("first_place", flatData.ContainsKey(EBPRewardType.BingoMedal1));
            bpLogData.Add("second_place", flatData.ContainsKey(EBPRewardType.BingoMedal2));
            bpLogData.Add("third_place", flatData.ContainsKey(EBPRewardType.BingoMedal3));

            bpLogData.Add("extra_calls_purchased", m_extraCallsPurchased);

            bpLogData.Add("total_collection_points", totalCollectionRewardPoints);

            bpLogData.Add("one_daub_away_bingos", m_nearBingoCount);
            
            // Active tile booster references are joined with a trailing comma after each one; the
            // field is only set when at least one event is active.
            string tileEventActiveString = string.Empty;
            foreach (Bingo.ReferenceData.TileBoosterEvent boosterEvent in BingoPop.Get().tileBoosterEvents.GetActiveBoosterEvents())
            {
                tileEventActiveString += boosterEvent.reference + ",";
            }
            
            if (!string.IsNullOrEmpty(tileEventActiveString))
            {
                bpLogData["tile_events"] = tileEventActiveString;
            }

            // Tiers that never occurred are logged as 0.
            bpLogData["num_excellent_daubs"] = (quickDaubTotals.ContainsKey(Bingo.ReferenceData.QuickDaubType.Excellent) ? quickDaubTotals[Bingo.ReferenceData.QuickDaubType.Excellent] : 0);
            bpLogData["num_great_daubs"] = (quickDaubTotals.ContainsKey(Bingo.ReferenceData.QuickDaubType.Great) ? quickDaubTotals[Bingo.ReferenceData.QuickDaubType.Great] : 0);
            bpLogData["num_good_daubs"] = (quickDaubTotals.ContainsKey(Bingo.ReferenceData.QuickDaubType.Good) ? quickDaubTotals[Bingo.ReferenceData.QuickDaubType.Good] : 0);

            // The special-stage and extra-call fields are only added when the config is a
            // BPGameLogicConfig.
            BPGameLogicConfig bpGame = (m_lastGameConfig as BPGameLogicConfig);
            if (bpGame != null)
            {
                bpLogData.Add("num_extra_calls", bpGame.m_availableExtraCalls);
                bpLogData.Add("extra_calls_cost",   bpGame.m_extraCallCherryCost);

                if (bpGame.m_hintsEnabled)
                {
                    bpLogData.Add("num_hints", bpGame.m_numHints);
                    // Every called number left undaubed counts against the hints, so 5 hints and 2
                    // missed daubs log 3 hints used.
                    bpLogData.Add("hints_used", bpGame.m_numHints - m_missedDaubs);
                }

                if (bpGame.StageData.IsSpecialStage())
                {
                    int cashFromHiddenObjects = 0;
                    int hiddenObjectsFound = 0;
                    int newStarTotal = bpGame.StageData.GetStarCount();
                    CalculateSpecialObjectLogs(ref cashFromHiddenObjects, ref hiddenObjectsFound);

                    bpLogData.Add("cash_from_hidden_objects", cashFromHiddenObjects);
                    bpLogData.Add("hidden_objects_found", hiddenObjectsFound);
                    // new_stars is the current star count minus the count taken when this summary
                    // was constructed.
                    bpLogData.Add("new_stars", newStarTotal - m_startingStarCount);
                    bpLogData.Add("total_stars", newStarTotal);
                    bpLogData.Add("bait", bpGame.m_baitType);
                    bpLogData["m_rngFeatureEnabled"] = bpGame.m_rngFeatureEnabled;
                    bpLogData["RNGBingoShiftWeight"] = bpGame.StageData.RNGBingoShiftWeight;
                    bpLogData["RNGDaubShiftWeight"] = bpGame.StageData.RNGDaubShiftWeight;
                    bpLogData["cellDaubRate"] = bpGame.StageData.cellDaubRate;
                    bpLogData["singleBingoRate"] = bpGame.StageData.singleBingoRate;
                    bpLogData["doubleBingoRate"] = bpGame.StageData.doubleBingoRate;
                    bpLogData["tripleBingoRate"] = bpGame.StageData.tripleBingoRate;
                    bpLogData["megaBingoRate"] = bpGame.StageData.megaBingoRate;

                }
            }
    
            BingoPop.Get().analytics.LogMatchEnd(m_lastGameConfig.GetRoundID(), bpLogData);
        }

        /// <summary>
        /// hiddenObjectsFound sums quantities of SpecialTile rewards with a star value of 0 or
        /// more, leaving out negative values. cashFromHiddenObjects sums only the cash quantities
        /// of SpecialObjectPayout rewards.
        /// </summary>
        private void CalculateSpecialObjectLogs(ref int cashFromHiddenObjects, ref int hiddenObjectsFound)
        {
            cashFromHiddenObjects = 0;
            hiddenObjectsFound = 0;
            if (m_gameRewards.ContainsKey(EBPRewardType.SpecialTile))
            {
                foreach (BPCardCellReward reward in m_gameRewards[EBPRewardType.SpecialTile])
                {
                    if (reward.m_specialObjectStarValue >= 0)
                    {
                        hiddenObjectsFound += reward.GetReward().GetQuantity();
                    }
                }
            }

            if (m_gameRewards.ContainsKey(EBPRewardType.SpecialObjectPayout))
            {
                foreach (BPCardCellReward reward in m_gameRewards[EBPRewardType.SpecialObjectPayout])
                {
                    if (reward.GetReward().ItemName == "cash")
                    {
                        cashFromHiddenObjects += reward.GetReward().GetQuantity();
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new dictionary each call that combines the regular and extra-call counts per
        /// card; regular {0:2} and extra {0:1, 3:1} give {0:3, 3:1}.
        /// </summary>
        public Dictionary<int, int> GetAllBingos()
        {
            Dictionary<int, int> fullBingoCounts = new Dictionary<int, int>();

            // add in all the regular winnings
            foreach (int key in m_bingoCounts.Keys)
            {
                fullBingoCounts.Add(key, m_bingoCounts[key]);
            }

            // add in all the extra bingos
            foreach (int key in m_extraBingoCounts.Keys)
            {
                if (!fullBingoCounts.ContainsKey(key))
                {
                    fullBingoCounts.Add(key, m_extraBingoCounts[key]);
                }
                else
                {
                    fullBingoCounts[key] += m_extraBingoCounts[key];
                }
            }

            return fullBingoCounts;
        }

        /// <summary>
        /// Resets the count, then counts every blank cell on every card whose number was called.
        /// </summary>
        public void SetNumberOfMissedDaubs(List<CardData> cards, List<int> calledNumbers)
        {
            m_missedDaubs = 0;

            // loop over all the undaubed numbers
            foreach (CardData card in cards)
            {
                foreach (List<CardCellData> row in card.m_cells)
                {
                    foreach (CardCellData cell in row)
                    {
                        if (cell.m_cellState == Velrilix.Framework.Casual.Bingo.CardCellData.CellState.Blank
                            && calledNumbers.Contains(cell.m_callNumber))
                        {
                            m_missedDaubs++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This function is basically just for the analytics. calling it twice for the same cardIndex 
        /// indicates the player cleared one card, but kept going past bingo completion and earned more
        /// bingos than get_all_bingos normally returns. this cutsom handler tracks those extra bingos
        /// </summary>
        public void UpdateTotalBingos(int cardIndex, int totalBingos, bool fromExtraCalls)
        {
            // For extra calls, totalBingos is the card's cumulative count, so the regular count is
            // subtracted: regular 2 and cumulative 3 store 1 extra. The value is overwritten, not
            // added, and without a regular entry the whole total is stored as extra.
            if (fromExtraCalls)
            {
                if (m_bingoCounts.ContainsKey(cardIndex))
                {
                    totalBingos -= m_bingoCounts[cardIndex];
                }

                m_extraBingoCounts[cardIndex] = totalBingos;
            }
            else
            {
                m_bingoCounts[cardIndex] = totalBingos;
            }
        }

        /// <summary>
        /// Adds end-of-round scoreboard progress: one unit per medal type won (at most three,
        /// whatever the quantities), the number of powerups used unless the powerup screen was
        /// skipped, and one round played.
        /// </summary>
        public void TrackGameEndGoalProgress()
        {
            int medalCount = 0;
            if (m_gameRewards.ContainsKey(EBPRewardType.BingoMedal1))
            {
                medalCount++; 
            }

            if (m_gameRewards.ContainsKey(EBPRewardType.BingoMedal2))
            {
                medalCount++;
            }

            if (m_gameRewards.ContainsKey(EBPRewardType.BingoMedal3))
            {
                medalCount++;
            }

            if (medalCount > 0)
            {
                TrackScoreboardEventProgress(BPScoreboardEvents.EventType.BingoMedals, medalCount);
            }

            int powerupCount = m_lastGameConfig.GetPowerups().Count;
            if (powerupCount > 0 && !((BPGameLogicConfig)m_lastGameConfig).m_skippedPowerupsScreen)
            {
                TrackScoreboardEventProgress(BPScoreboardEvents.EventType.UsePowerups, powerupCount);
            }

            TrackScoreboardEventProgress(BPScoreboardEvents.EventType.PlayBingoRounds, 1);
        }

        public void TrackScoreboardEventProgress(BPScoreboardEvents.EventType eventType, int delta)
        {
            // A missing event starts at 0 before the delta is added.
            if (!m_pendingRoundScoreboardEventProgress.ContainsKey(eventType))
            {
                m_pendingRoundScoreboardEventProgress.Add(eventType, 0);
            }

            m_pendingRoundScoreboardEventProgress[eventType] += delta;
        }
        
        /// <summary>
        /// A null list is logged and ignored; each element goes through AddReward with the same
        /// extra-call flag.
        /// </summary>
        public void AddRewards(List<BPCardCellReward> rewards, bool fromExtraCalls)
        {
            if (rewards == null)
            {
                Debug.Log("WARNING: do not try to add a null reward. FIX IT!");
                return;
            }

            foreach (BPCardCellReward reward in rewards)
            {
                AddReward(reward, fromExtraCalls);
            }
        }

        /// <summary>
        /// Rewards with no inner reward are dropped. Every accepted reward goes to m_gameRewards
        /// and is paid; extra-call rewards are also copied to the logging dictionary.
        /// </summary>
        public void AddReward(BPCardCellReward reward, bool fromExtraCalls)
        {
            if (reward.GetReward() == null)
            {
                Debug.Log("Invalid GameRewardData provdied to game summary!");
                return;
            }

            if (!m_gameRewards.ContainsKey((EBPRewardType)reward.RewardType))
            {
                m_gameRewards.Add((EBPRewardType)reward.RewardType, new List<BPCardCellReward>());
            }

            m_gameRewards[(EBPRewardType)reward.RewardType].Add(reward);

            if (fromExtraCalls)
            {
                if (!m_extraCallsLoggingRewards.ContainsKey((EBPRewardType)reward.RewardType))
                {
                    m_extraCallsLoggingRewards.Add((EBPRewardType)reward.RewardType, new List<BPCardCellReward>());
                }

                m_extraCallsLoggingRewards[(EBPRewardType)reward.RewardType].Add(reward);
            }
        }

        public override void FinalizeRoundData()
        {
            // The flag makes this run once, since calling it again would add the tier and
            // quick-daub rewards a second time.
            if (m_bDataFinalized)
            {
                return;
            }

            m_bDataFinalized = true;

            // Tier rewards come from the combined bingo counts and are added as regular, paid
            // rewards.
            List<BPCardCellReward> rewards = CurrentBingoRewards();
            AddRewards(rewards, false);
            // Extra-call tier rewards only reach the logging dictionary, not m_gameRewards.
            AddExtraCallsBingoRewards();

            AddQuickDaubRewards();

            // Bingo scoreboard progress counts reward entries per tier, which equals the number of
            // cards at that tier only when a tier gives one entry per card.
            foreach (EBPRewardType type in m_gameRewards.Keys)
            {
                List<BPCardCellReward> rewardList = m_gameRewards[type];
                switch (type)
                {
                    case EBPRewardType.SingleBingo: TrackScoreboardEventProgress(BPScoreboardEvents.EventType.SingleBingos, rewardList.Count); break;
                    case EBPRewardType.DoubleBingo: TrackScoreboardEventProgress(BPScoreboardEvents.EventType.DoubleBingos, rewardList.Count); break;
                    case EBPRewardType.TripleBingo: TrackScoreboardEventProgress(BPScoreboardEvents.EventType.TripleBingos, rewardList.Count); break;
                    case EBPRewardType.MegaBingo: TrackScoreboardEventProgress(BPScoreboardEvents.EventType.MegaBingos, rewardList.Count); break;
                }
            }
        }

        /// <summary>
        /// Bonus xp equals count × base daub xp × (multiplier − 1) per tier; 5 Excellent daubs with
        /// a base of 10 and a multiplier of 1.5 give 25 xp. Tiers missing from the config are
        /// skipped, multipliers below 1 subtract, and a reward is added only when the sum is
        /// positive.
        /// </summary>
        private void AddQuickDaubRewards()
        {
            float modifier = 0;

            Bingo.ReferenceData.RDQuickDaubConfig quickDaubConfig = ((BPGameLogicConfig)m_lastGameConfig).StageData.quickDaubConfig;
            foreach (Bingo.ReferenceData.QuickDaubType tier in quickDaubTotals.Keys)
            {
                int total = quickDaubTotals[tier];
                Bingo.ReferenceData.QuickDaubTier tierData = quickDaubConfig.GetTierByType(tier);
                if (tierData != null)
                {
                    modifier += total * ((BPGameLogicConfig)m_lastGameConfig).StageData.m_baseDaubXpReward * (tierData.xpMultiplier - 1.0f);
                }
            }

            if (modifier > 0)
            {
                Reward reward = new Reward("xp", 0, 0, 1, 1, 1f);
                reward.SetQuantity(modifier);

                BPCardCellReward quickDaubReward = new BPCardCellReward(reward, EBPRewardType.QuickDaub);
                AddReward(quickDaubReward, false);
            }
        }

        /// <summary>
        /// Maps a card's bingo count to a tier: 1 to 3 map to Single, Double and Triple, 4 or more
        /// to Mega, and 0 logs an error and returns Generic, which callers treat as "no tier
        /// rewards".
        /// </summary>
        private EBPRewardType GetBingoTier(int totalCardBingos)
        {
            switch (totalCardBingos)
            {
                case 0:
                    BPLog.LogError("Error: trying to get the bingo tier with 0 bingos");
                    return EBPRewardType.Generic;

                case 1: 
                    return EBPRewardType.SingleBingo;

                case 2:
                    return EBPRewardType.DoubleBingo;

                case 3:
                    return EBPRewardType.TripleBingo;

                case 4:
                default:
                    return EBPRewardType.MegaBingo;
            }
        }

        /// <summary>
        /// Each card with at least one bingo gets the global bingo rewards once, plus the rewards
        /// for its tier; a card with 3 bingos gets the global and TripleBingo rewards.
        /// </summary>
        public List<BPCardCellReward> CurrentBingoRewards()
        {
            List<BPCardCellReward> rewards = new List<BPCardCellReward>();

            Dictionary<int, int> bingosByIndex = GetAllBingos();

            foreach (int index in bingosByIndex.Keys)
            {
                int totalCardBingos = bingosByIndex[index];
                if (totalCardBingos <= 0)
                {
                    continue; // no bingos this time
                }
                
                EBPRewardType tier = GetBingoTier(totalCardBingos);

                rewards.AddRange(((BPGameLogicConfig)m_lastGameConfig).GetGlobalBingoRewards());

                if (tier != EBPRewardType.Generic)
                {
                    rewards.AddRange(((BPGameLogicConfig)m_lastGameConfig).GetTierBingoRewards(tier));
                }
            }

            return rewards;
        }


        /// <summary>
        /// This function is used specifically to add max bingo rewards when 
        /// a session of extra calls surpases the maximum bingos achieved
        /// </summary>
        public void AddExtraCallsBingoRewards()
        {
            // Every index in m_extraBingoCounts is also a key in this combined dictionary, so the
            // lookup below always finds it.
            Dictionary<int, int> bingosByIndex = GetAllBingos();

            foreach (int index in m_extraBingoCounts.Keys)
            {
                List<BPCardCellReward> rewards = new List<BPCardCellReward>();
                int totalExtraBingos = m_extraBingoCounts[index];

                
                if (totalExtraBingos <= 0)
                {
                    continue; // no bingos this time
                }

                int totalCardBingos = bingosByIndex[index];
                EBPRewardType tier = GetBingoTier(totalCardBingos);

                // Since the combined count is regular plus extra, this holds only when no regular
                // bingos were recorded. Regular 0 and extra 2 log the global and DoubleBingo
                // rewards; regular 1 and extra 2 log only TripleBingo.
                if (totalExtraBingos >= totalCardBingos && tier != EBPRewardType.Generic)
                {
                    rewards.AddRange(((BPGameLogicConfig)m_lastGameConfig).GetGlobalBingoRewards());
                }

                if (tier != EBPRewardType.Generic)
                {
                    rewards.AddRange(((BPGameLogicConfig)m_lastGameConfig).GetTierBingoRewards(tier));
                }

                foreach (BPCardCellReward reward in rewards)
                {
                    if (!m_extraCallsLoggingRewards.ContainsKey((EBPRewardType)reward.RewardType))
                    {
                        m_extraCallsLoggingRewards.Add((EBPRewardType)reward.RewardType, new List<BPCardCellReward>());
                    }

                    m_extraCallsLoggingRewards[(EBPRewardType)reward.RewardType].Add(reward);
                }
            }
        }

        /// <summary>
        /// For each reward type, builds one row per item name that merges the max possible from
        /// m_possibleRewards with what was won. If two possible 50-cash cells had one won, the cash
        /// row has max 100 from 2 cells and total 50 from 1.
        /// </summary>
        private Dictionary<EBPRewardType, List<GameRewardSummaryData>> GetFlattenGameSummaryData(Dictionary<EBPRewardType, List<BPCardCellReward>> gameRewards)
        {
            Dictionary<EBPRewardType, List<GameRewardSummaryData>> flattenedGameRewards = new Dictionary<EBPRewardType, List<GameRewardSummaryData>>();

            foreach (EBPRewardType rewardType in gameRewards.Keys)
            {
                if (!flattenedGameRewards.ContainsKey(rewardType))
                {
                    flattenedGameRewards.Add(rewardType, new List<GameRewardSummaryData>());
                }

                Dictionary<string, GameRewardSummaryData> summaryByReward = new Dictionary<string, GameRewardSummaryData>();

                if (m_possibleRewards.ContainsKey(rewardType))
                {
                    foreach (BPCardCellReward reward in m_possibleRewards[rewardType])
                    {
                        if (!summaryByReward.ContainsKey(reward.GetReward().ItemName))
                        {
                            summaryByReward.Add(reward.GetReward().ItemName, new GameRewardSummaryData(reward.GetReward().ItemName));
                        }

                        GameRewardSummaryData summary = summaryByReward[reward.GetReward().ItemName];
                        summary.itemName = reward.GetReward().ItemName;
                        summary.maxPossibleValue += reward.GetReward().GetQuantity();
                        summary.maxPossibleCount += 1;
                    }
                }
                else
                {
                    // Types with no possible entries, such as rewards added at the end of a round,
                    // are logged here but still summarized from what was won.
                    Debug.Log("Unknown source for reward type: " + rewardType);
                }

                foreach (BPCardCellReward reward in gameRewards[rewardType])
                {
                    if (!summaryByReward.ContainsKey(reward.GetReward().ItemName))
                    {
                        summaryByReward.Add(reward.GetReward().ItemName, new GameRewardSummaryData(reward.GetReward().ItemName));
                    }

                    GameRewardSummaryData summary = summaryByReward[reward.GetReward().ItemName];
                    summary.itemName = reward.GetReward().ItemName;
                    summary.totalValue += reward.GetReward().GetQuantity();
                    summary.totalCount++;
                }

                // Rows include items that were possible but not won, with totalValue 0.
                foreach (string key in summaryByReward.Keys)
                {
                    flattenedGameRewards[rewardType].Add(summaryByReward[key]);
                }
            }

            return flattenedGameRewards;
        }

        public Dictionary<EBPRewardType, List<GameRewardSummaryData>> GetFlattenGameRewards()
        {
            return GetFlattenGameSummaryData(m_gameRewards);
        }

        public Dictionary<EBPRewardType, List<GameRewardSummaryData>> GetFlattenExtraCallsLoggingRewards()
        {
            return GetFlattenGameSummaryData(m_extraCallsLoggingRewards);
        }

        private void AwardSpecialObjectStarTraitHackMadness(InventoryController inventory)
        {
            if (((BPGameLogicConfig)m_lastGameConfig).StageData.GetStarTiers().Count == 0)
            {
                // Keeps, per special-object item, the highest star value from this round's
                // SpecialTile rewards with a value of 0 or more. A first value is kept only if the
                // item is missing or stores a lower value; the star value is then set only on
                // items present in the inventory.
                return; // If there are no star tiers, this stage DOES NOT do SOs the "newer" way and we don't want to set these gratuitously.
            }

            //  this is pure hack madness, because trying to add these values into the cash reward system didnt seem
            //  the right way to go, and would have required checking the inventory for the existence of all the SOs
            //  to make sure the manager was triggering for unfound star counts. We already have the SO daily bonus rewards
            //  kind-of doing this so we just need to ensure the SOs is found before adding the reward in the
            //  _SOs_ values we generated for this playthroug
            Dictionary<string, float> specialObjectValueByReward = new Dictionary<string, float>();

            if (m_gameRewards.ContainsKey(EBPRewardType.SpecialTile))
            {
                foreach (BPCardCellReward reward in m_gameRewards[EBPRewardType.SpecialTile])
                {
                    if (reward.m_specialObjectStarValue >= 0)
                    {
                        if (!specialObjectValueByReward.ContainsKey(reward.GetReward().ItemName))
                        {
                            SpecialObjectItem item = inventory.GetItem<SpecialObjectItem>(reward.GetReward().ItemName);
                            if (item==null || item.m_starValue<reward.m_specialObjectStarValue)
                            {
                                specialObjectValueByReward.Add(reward.GetReward().ItemName, reward.m_specialObjectStarValue);
                            }
                        }
                        else
                        {
                            if (specialObjectValueByReward[reward.GetReward().ItemName] < reward.m_specialObjectStarValue)
                            {
                                specialObjectValueByReward[reward.GetReward().ItemName] = reward.m_specialObjectStarValue;
                            }
                        }
                    }
                }

                foreach (string key in specialObjectValueByReward.Keys)
                {
                    SpecialObjectItem item = inventory.GetItem<SpecialObjectItem>(key);
                
                    if (item != null)
                    {
                        item.SetStarValue(specialObjectValueByReward[key], inventory);
                    }
                }
            }
        }

        /// <summary>
        /// Called once per quick daub; the counts feed AddQuickDaubRewards and the daub fields in
        /// analytics.
        /// </summary>
        public void AddQuickDaubToTotals(Bingo.ReferenceData.QuickDaubType quickDaubType)
        {
            if (!quickDaubTotals.ContainsKey(quickDaubType))
            {
                quickDaubTotals.Add(quickDaubType, 0);
            }

            quickDaubTotals[quickDaubType]++;
        }

        /// <summary>
        /// Returns null when the stored config is not a BPGameLogicConfig.
        /// </summary>
        public BPGameLogicConfig GetBPGameLogicConfig()
        {
            return m_lastGameConfig as BPGameLogicConfig;
        }
    }
}

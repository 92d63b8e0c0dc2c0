/*
 * Holds the settings and per-round state for one bingo round: call timing, card count, bet tier,
 * extra-call pricing, dauber styles, purchased powerups and the rewards placed on cards.
 * SetStageData must run first, because Initialize, CalculateCurrentBetPerCard, IsMaxBet,
 * GetAnalyticsData and the jackpot lookup read the stage without a null check. SetBetInterval and
 * SetNumberOfCards each save the player's choice in PlayerPrefs under stage-specific keys and then
 * call UpdateExtraCallCost, so the cherry cost and the offered store item follow every bet or card
 * change. Reward lists are filled through the Add methods and read back by type.
 */
namespace BingoPopGame
{
    using System;
    using System.Collections.Generic;
    using Bingo.ReferenceData;
    using UnityEngine;

    public class GameLogicConfig
    {
        /// <summary>
        /// String constants for the bait tiers; m_baitType starts as the standard one and is
        /// reported unchanged in GetAnalyticsData.
        /// </summary>
        public class BaitType
        {
            public static string standard = "standard";
            public static string better = "better";
            public static string super = "super";
        }
        /// <summary>
        /// Decides which stage call interval SetAutoDaub and SetStageData copy into m_callInterval;
        /// only SetAutoDaub changes it.
        /// </summary>
        protected bool m_bEnableAutoDaub = false;

        // Call Settings
        public float m_InitialCallInterval = 3f; // time between start and first call
        /// <summary>
        /// SetStageData and SetAutoDaub overwrite this from the stage, so this default applies only
        /// until a stage is set.
        /// </summary>
        public float m_callInterval = 5f; // time between subsequent calls
        /// <summary>
        /// SetStageData replaces this with the stage's call count; GetAnalyticsData reports it as
        /// total_called.
        /// </summary>
        public int m_totalBalls = 29; // number of calls per round

        /// <summary>
        /// Set by SetNumberOfCards and multiplied into both the cherry cost and the extra-call
        /// cost.
        /// </summary>
        public int m_totalCards = 4; // number of cards the round uses
        public int m_maxBingosPerRound = 33; // data driven
        /// <summary>
        /// SetBetInterval sets this to 3 or 4 in Normal stages, depending on the bet, and to 1 for
        /// every other rule set.
        /// </summary>
        public int m_maxBingosPerCard = 4;

        public bool m_extraCallsByIAP = false; // true means we can show iap options
        /// <summary>
        /// Copied from the stage in UpdateExtraCallCost.
        /// </summary>
        public int m_availableExtraCalls = 0;
        /// <summary>
        /// Recomputed from the stage multiplier, the bet per card and the card count whenever
        /// UpdateExtraCallCost runs with a stage set.
        /// </summary>
        public int m_extraCallCherryCost = 240;
        public StoreItem m_extraCallStoreItem;

        // Custom Gameplay Features
        public bool m_rngFeatureEnabled = false;

        public bool m_skippedPowerupsScreen = false;

        public bool m_hintsEnabled = false;
        public int m_numHints = 0;

        /// <summary>
        /// Maps a minimum total cherry spend to the IAP price offered for extra calls;
        /// GetExtraCallStoreItem picks the price of the highest threshold the spend reaches.
        /// </summary>
        readonly Dictionary<int, float> ExtraCallsPricePoints = new Dictionary<int, float>
        {
            // cherry cost - IAP price
            // cherry cost may not be exact due to perCardStep, so use the next tier up instead
            { 0,    0.99f },
            { 51,   1.99f },
            { 84,   2.99f },
            { 134,  4.99f },
            { 217,  7.99f },
            { 301,  9.99f },
            { 417,  14.99f },
            { 584,  19.99f },
            { 834,  29.99f },
            { 1334, 49.99f },
            { 2167, 79.99f },
            { 3001, 99.99f }
        };

        public float m_fRoundEndTime = 60.0f;

        // Current user state
        public string m_userFacebookID = string.Empty;
        public string m_userID = string.Empty;

        public DauberStyle m_gameDauber;
        public DauberStyle m_userDauber;

        public System.Guid m_roundIdentifier = System.Guid.NewGuid();
        public int m_totalPowerupCost = 0; // powerup total cost in coins
        /// <summary>
        /// Initialize replaces this with the stage's powerup call interval.
        /// </summary>
        public int m_callsPerPowerup = 7; // number of consecutive calls before a powerup has been guaranteed
        public RDRiggedGame m_riggedGameData = null;

        /// <summary>
        /// Holds the rewards placed on cards and on their cells; Initialize sizes it from the card
        /// count and the stage grid.
        /// </summary>
        protected CardRewardDistributionLogic m_rewardsForCardDistribution = new CardRewardDistributionLogic();
        protected List<PowerupData> m_purchasedPowerups = new List<PowerupData>();

        public List<double> m_botTimingData = new List<double>();

        public int m_startingUserLevel = -1;

        public bool isResumedGame = false;

        public int randomSeed;

        List<GameRewardData> m_GlobalBingoRewards = new List<GameRewardData>(); //per card bingos 'blackout rewards'
        Dictionary<RDRewardGroup.eRewardType, List<GameRewardData>> m_bingoTierRewards = new Dictionary<RDRewardGroup.eRewardType, List<GameRewardData>>(); //per card tier bingos (ie 3x 'triple bingos')
        Dictionary<RDRewardGroup.eRewardType, List<GameRewardData>> m_bingoRankRewards = new Dictionary<RDRewardGroup.eRewardType, List<GameRewardData>>(); //per card bingos

        private Stage m_stageData = null;
        public Stage StageData
        {
            get { return m_stageData; }
            protected set { m_stageData = value; }
        }

        public RDMode.GameMode m_gameMode = RDMode.GameMode.Normal;

        /// <summary>
        /// Reported in the analytics data together with m_baitCost.
        /// </summary>
        public string m_baitType = BaitType.standard;
        public int m_baitCost = 0;

        ///---stage specific, defined in the stage
        public int m_currentBetInterval { get; protected set; }
        public int m_currentBetPerCard { get; protected set; }
        /// <summary>
        /// Stays 0 unless SetBetInterval is told that puzzle tiles are needed; it then holds the
        /// stage's postcard count for the current tier.
        /// </summary>
        public int m_currentPuzzleTilesPerCard { get; protected set; }

        public bool bGameIsActive = false;

        /// <summary>
        /// m_totalCards must already hold the round's count. The distribution logic receives the
        /// card count, the cells per card (rows times columns, so a 5 by 5 grid gives 25) and
        /// whether the rule set is SpecialObject.
        /// </summary>
        public void Initialize()
        {
            m_rewardsForCardDistribution.Initialize(m_totalCards, StageData.numberOfRows * StageData.numberOfColumns, StageData.ruleSet == RDMode.GameMode.SpecialObject);
            m_callsPerPowerup = m_stageData.m_powerupCallInterval;
        }

        public string GetRoundID()
        {
            return m_roundIdentifier.ToString();
        }

        /// <summary>
        /// Asks the stage for the per-card cost at the current bet tier; this needs a stage to be
        /// set.
        /// </summary>
        public int CalculateCurrentBetPerCard()
        {
            return m_stageData.CostPerCard(m_currentBetInterval);
        }

        /// <summary>
        /// The tier is stored even when there is no stage. Only with a stage does this derive the
        /// bet per card, the bingo cap and the puzzle tiles, and save the tier under the stage ref
        /// plus "_bet_per_card". UpdateExtraCallCost runs last so that the cost uses the new bet.
        /// </summary>
        public void SetBetInterval(int betInterval, bool needsPuzzleTiles)
        {
            m_currentBetInterval = betInterval;
            if (m_stageData != null)
            {
                m_currentBetPerCard = CalculateCurrentBetPerCard();

                // set fixed bonus values
                if (m_stageData.ruleSet == RDMode.GameMode.Normal)
                {
                    // Example: with an unlock cost of 500, a bet of 400 per card gives 3 bingos
                    // per card, and a bet of 500 or more gives 4.
                    if (m_currentBetPerCard < m_stageData.quadrupleBingoUnlockCost)
                    {
                        m_maxBingosPerCard = 3;
                    }
                    else
                    {
                        m_maxBingosPerCard = 4;
                    }
                }
                else
                {
                    m_maxBingosPerCard = 1;
                }

                m_currentPuzzleTilesPerCard = 0;
                if(needsPuzzleTiles)
                {
                    m_currentPuzzleTilesPerCard = m_stageData.GetPostcardCount(m_currentBetInterval);
                }

                // Saved so that GetLastBetInterval can restore this tier the next time this stage
                // is played.
                PlayerPrefs.SetInt(GetPlayerPrefsBetIntervalKey(), m_currentBetInterval);
            }

            UpdateExtraCallCost();
        }

        /// <summary>
        /// Decided by m_gameMode, which SetStageData copies from the stage's rule set; only Normal
        /// rounds get the free center daub.
        /// </summary>
        public bool HasFreeCenterDaub()
        {
            if(m_gameMode == RDMode.GameMode.Normal)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Without a stage nothing changes. Example: a multiplier of 0.5, a bet of 100 per card and
        /// 4 cards give a cost of 200 cherries. The store item is then chosen from the total spend,
        /// which also includes the bait cost.
        /// </summary>
        public void UpdateExtraCallCost()
        {
            if (m_stageData != null)
            {
                m_availableExtraCalls = m_stageData.availableExtraCalls;
                m_extraCallsByIAP = m_stageData.extraCallsByIAP;

                // round the cherry cost to match % available in shop
                m_extraCallCherryCost = Mathf.RoundToInt(m_stageData.extraCallCherryMultiplier * m_currentBetPerCard * m_totalCards);

                // refresh the iap amount we would offer (given CPS offer, something new might appear)
                m_extraCallStoreItem = GetExtraCallStoreItem();
            }
        }

        /// <summary>
        /// Walks the price table, keeping the price of each threshold the spend reaches and
        /// stopping at the first one it does not. With the table as written, a spend of 100 passes
        /// 0, 51 and 84, stops at 134 and requests the 2.99 offer; a spend of 0 gives 0.99.
        /// </summary>
        protected StoreItem GetExtraCallStoreItem()
        {
            int totalSpend = TotalCherryCost();

            // choose a price point based on total spend using the lookup tables above
            float priceForMinSpend = 0;
            foreach (int minSpend in ExtraCallsPricePoints.Keys)
            {
                if (totalSpend < minSpend)
                {
                    break;
                }

                priceForMinSpend = ExtraCallsPricePoints[minSpend];
            };

            return BingoPop.Get().stores.GetSpecialOfferStoreItem(priceForMinSpend);
        }

        /// <summary>
        /// Returns tier 2 when no stage is set or the stage does not scale bets. Otherwise it reads
        /// the saved tier; when nothing is saved, the fallback is 0 for stages with at most two
        /// increments and 2 for all others.
        /// </summary>
        public int GetLastBetInterval()
        {
            if (m_stageData == null || !m_stageData.DoesStageUseBetScaling())
            {
                return 2;
            }

            int lastBet;
            if (m_stageData.betPerCardIncrements <= 2)
            {   // default to the lowest tier for all games with only two tiers
                lastBet = PlayerPrefs.GetInt(GetPlayerPrefsBetIntervalKey());
            }
            else
            {   // default to the 3rd tier for all games with more than two tiers
                lastBet = PlayerPrefs.GetInt(GetPlayerPrefsBetIntervalKey(), 2);
            }

            return lastBet;
        }

        /// <summary>
        /// Example: 50 per card, 4 cards and a bait cost of 20 give 220.
        /// </summary>
        public int TotalCherryCost()
        {
            // calculate current cost
            return (m_currentBetPerCard * m_totalCards) + m_baitCost;
        }

        /// <summary>
        /// Returns 2 when there is no stage or when nothing was saved for this stage.
        /// </summary>
        public int GetLastNumberOfCards()
        {
            if (m_stageData == null)
            {
                return 2;
            }

            int lastSelectedNumberOfCards = PlayerPrefs.GetInt(GetPlayerPrefsSelectedCardKey(), 2);

            return lastSelectedNumberOfCards;
        }

        /// <summary>
        /// The count is stored even without a stage, but only with a stage is it saved and
        /// auto-daub looked up; otherwise auto-daub is turned off. The extra-call cost is refreshed
        /// last because it scales with the card count.
        /// </summary>
        public void SetNumberOfCards(int numberOfCards)
        {
            m_totalCards = numberOfCards;
            bool autoDaub = false;
            if (m_stageData != null)
            {
                PlayerPrefs.SetInt(GetPlayerPrefsSelectedCardKey(), numberOfCards);
                autoDaub = m_stageData.IsAutoDaub(m_totalCards);
            }

            SetAutoDaub(autoDaub);

            // changing the number of cards changes the extra call cost
            UpdateExtraCallCost();
        }

        /// <summary>
        /// With a stage, this switches m_callInterval to the stage's auto-daub or normal interval;
        /// without one, only the flag changes.
        /// </summary>
        public void SetAutoDaub(bool enabled)
        {
            m_bEnableAutoDaub = enabled;
            if (StageData != null)
            {
                if (m_bEnableAutoDaub)
                {
                    m_callInterval = StageData.autodaub_callInterval;
                }
                else
                {
                    m_callInterval = StageData.callInterval;
                }
            }
        }

        public bool UseAutoDaub()
        {
            return m_bEnableAutoDaub;
        }

        /// <summary>
        /// Takes the largest JackpotCardsUnlocked among the jackpots available for this stage,
        /// max-bet state and card count, and returns that many indexes in steps of 4. Example: a
        /// largest value of 3 gives 0, 4 and 8; with no jackpots the list is empty.
        /// </summary>
        public List<int> GetCardIndexesOfJackpotCards()
        {
            List<int> cards = new List<int>();

            int totalRequested = 0;
            Jackpots jackpots = BingoPop.Get().jackpots;
            List<Jackpot> applicableJackpots = jackpots.GetAvailableJackpots(m_stageData.stageRef, m_currentBetPerCard >= m_stageData.MaxBetPerCard(), m_totalCards);
            foreach (Jackpot jackpot in applicableJackpots)
            {
                totalRequested = Mathf.Max(totalRequested, jackpot.JackpotCardsUnlocked);
            }

            for (int ii = 0; ii < totalRequested; ++ii)
            {
                cards.Add(ii * 4);
            }

            return cards;
        }

        /// <summary>
        /// Both key helpers return null when there is no stage; callers in this class use them only
        /// once a stage is set.
        /// </summary>
        private string GetPlayerPrefsBetIntervalKey()
        {
            if (m_stageData == null) { return null; }

            string key = m_stageData.stageRef + "_bet_per_card";

            return key;
        }

        private string GetPlayerPrefsSelectedCardKey()
        {
            if (m_stageData == null) { return null; }

            string key = m_stageData.stageRef + "_selected_cards";

            return key;
        }

        /// <summary>
        /// A null stage is ignored, and the previous stage stays in place. This copies the rule
        /// set, call count, bingo cap, call interval and round-over countdown, then sets both
        /// daubers.
        /// </summary>
        public void SetStageData(Stage stageData)
        {
            if (stageData == null)
            {
                return;
            }

            m_stageData = stageData;
            m_gameMode = stageData.ruleSet;

            m_totalBalls = m_stageData.m_numberOfCalls;
            m_maxBingosPerRound = m_stageData.m_numberOfBingos;

            if (m_bEnableAutoDaub)
            {
                m_callInterval = stageData.autodaub_callInterval;
            }
            else
            {
                m_callInterval = StageData.callInterval;
            }

            m_fRoundEndTime = StageData.roundOverCountdown;

            if (BingoPop.Get() != null)
            {
                // Default dauber styles
                m_userDauber = BingoPop.Get().userController.GetActiveDauber().Clone();
                m_gameDauber = BingoPop.Get().userController.GetActiveDauber().Clone();
            }
            else
            {
                m_userDauber = new DauberStyle(string.Empty, null, string.Empty);
                m_gameDauber = new DauberStyle(string.Empty, null, string.Empty);
            }

            // The stage with ref stage33 replaces the game dauber with a sliding-door style that
            // has a base image and a cover image; the user dauber is left as it is.
            if (StageData.stageRef == "stage33")
            {
                string doorImagePath = @"Sprites/GameView/GameArea/daubTreasureTemple";
                string doorCoverPath = @"Sprites/GameView/GameArea/daubTreasureTempleCover";
                m_gameDauber = new DauberStyle(doorImagePath, null, string.Empty);
                m_gameDauber.m_DauberImagePaths.Add(DauberViewSlidingDoor.cover_image_key, doorCoverPath);
                m_gameDauber.m_DauberPrefab = DauberViewSlidingDoor.DauberViewPrefab;
            }
            else if (m_gameMode == RDMode.GameMode.SpecialObject)
            {   // no default daubs for special object stages
                // Only the game dauber is hidden here.
                m_gameDauber.IsVisible = false;
            }
        }

        /// <summary>
        /// Covers only the powerup total; the cherry spend comes from TotalCherryCost.
        /// </summary>
        public int TotalCoinCost()
        {
            return m_totalPowerupCost;
        }

        /// <summary>
        /// Joins the global bingo rewards with every reward held by the card distribution logic;
        /// the tier and rank reward lists are not included.
        /// </summary>
        public List<GameRewardData> GetAllCardRewards()
        {
            List<GameRewardData> allRewards = new List<GameRewardData>();

            allRewards.AddRange(m_GlobalBingoRewards);
            allRewards.AddRange(m_rewardsForCardDistribution.GetAllRewards());

            return allRewards;
        }

        /// <summary>
        /// Overwrites the type of the object passed in with GlobalBingo, so the caller's instance
        /// changes too.
        /// </summary>
        public void AddGlobalBingoReward(GameRewardData reward)
        {
            reward.m_type = RDRewardGroup.eRewardType.GlobalBingo;
            m_GlobalBingoRewards.Add(reward);
        }

        /// <summary>
        /// Returns the live list, so changes made by callers affect this config.
        /// </summary>
        public List<GameRewardData> GetGlobalBingoRewards()
        {
            return m_GlobalBingoRewards;
        }

        /// <summary>
        /// Creates the list for a medal on first use; rewards for the same medal build up in the
        /// order they are added.
        /// </summary>
        public void AddBingoRankReward(RDRewardGroup.eRewardType bingoMedal, GameRewardData reward)
        {
            if (!m_bingoRankRewards.ContainsKey(bingoMedal))
            {
                m_bingoRankRewards.Add(bingoMedal, new List<GameRewardData>());
            }

            m_bingoRankRewards[bingoMedal].Add(reward);
        }

        /// <summary>
        /// Returns null for a medal with no rewards, unlike GetTierBingoRewards.
        /// </summary>
        public List<GameRewardData> GetBingoMedalReward(RDRewardGroup.eRewardType bingoMedal)
        {
            if(m_bingoRankRewards.ContainsKey(bingoMedal))
            {
                return m_bingoRankRewards[bingoMedal];
            }
            return null;
        }

        public void AddTierBingoReward(RDRewardGroup.eRewardType bingoTier, GameRewardData reward)
        {
            if (!m_bingoTierRewards.ContainsKey(bingoTier))
            {
                m_bingoTierRewards.Add(bingoTier, new List<GameRewardData>());
            }

            m_bingoTierRewards[bingoTier].Add(reward);
        }

        /// <summary>
        /// For an unknown tier this returns a new empty list that is not stored, so adding to it
        /// registers nothing.
        /// </summary>
        public List<GameRewardData> GetTierBingoRewards(RDRewardGroup.eRewardType bingoTier)
        {
            if(!m_bingoTierRewards.ContainsKey(bingoTier))
            {
                return new List<GameRewardData>();
            }
            return m_bingoTierRewards[bingoTier];
        }

        ///////////////////////////////////
        //Distributed card rewards
        public List<GameRewardData> GetCellReward(int cardIndex)
        {
            return m_rewardsForCardDistribution.GetCellReward(cardIndex);
        }

        public void AddRewardsToAllCards(List<GameRewardData> rewards)
        {
            m_rewardsForCardDistribution.AddRewardsToAllCards(rewards);
        }

        public void AddRewardsToCell(int cardIndex, List<GameRewardData> rewards)
        {
            m_rewardsForCardDistribution.AddRewardsToCell(cardIndex, rewards);
        }

        public void AddRewardsToAllCells(List<GameRewardData> rewards)
        {
            m_rewardsForCardDistribution.AddRewardsToAllCells(rewards);
        }

        /////////////////////////////////
        // Logic for power up rewards
        public void AddPowerup(PowerupData powerup)
        {
            // Duplicates are kept; the analytics data lists powerups in this order as powerup_0,
            // powerup_1 and so on.
            m_purchasedPowerups.Add(powerup);
        }

        public List<PowerupData> GetPowerups()
        {
            return m_purchasedPowerups;
        }

        /// <summary>
        /// Clears only the list; m_totalPowerupCost is left as it is.
        /// </summary>
        public void ClearPowerups()
        {
            m_purchasedPowerups.Clear();
        }

        /////////////////////////////////
        //HELPER Methods

        public bool IsMaxBet()
        {
            // Exact match against the stage's top bet; this needs a stage to be set.
            if (this.m_currentBetPerCard == StageData.MaxBetPerCard())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a new dictionary on each call. Powerups are added as powerup_0, powerup_1 and so
        /// on in purchase order, so every key is unique and Add does not collide.
        /// </summary>
        public Dictionary<string, object> GetAnalyticsData()
        {
            Dictionary<string, object> analyticsData = new Dictionary<string, object>();
            analyticsData.Add(GameLogConstants.RoundID, GetRoundID());
            analyticsData.Add("stage_ref", StageData.stageRef);
            analyticsData.Add("stage_type", StageData.ruleSet.ToString());
            analyticsData.Add("number_of_cards", m_totalCards);
            analyticsData.Add("bet_per_card", m_currentBetPerCard);
            analyticsData.Add("bet_tier", m_currentBetInterval);
            analyticsData.Add("total_called", m_totalBalls);
            analyticsData.Add("bait_type", m_baitType);
            analyticsData.Add("bait_cost", m_baitCost);
            analyticsData.Add("total_powerup_cost", m_totalPowerupCost);
            analyticsData.Add("game_mode", m_gameMode.ToString());
            analyticsData.Add("call_interval", m_callInterval);
            analyticsData.Add("autodaub", m_bEnableAutoDaub);
            analyticsData.Add("resumed_game", isResumedGame);

            List<PowerupData> powerups = GetPowerups();
            int counter = 0;
            foreach (PowerupData data in powerups)
            {
                analyticsData.Add("powerup_" + counter++, data.m_powerupItemName);
            }

            return analyticsData;
        }
    }
}

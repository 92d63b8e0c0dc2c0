/*
 * Wraps one game mode record (RDMode) and one stage record (RDStage) behind a single object, so
 * callers read mode-wide settings and per-stage settings through the same properties. A few
 * properties prefer the stage value and fall back to the mode value when the stage leaves it
 * empty. The methods combine these values with the player's inventory and with global registries
 * reached through the singleton returned by BingoPop.Get(). From that data they work out card
 * costs, reward lists, unlock state and puzzle or map progress. A bet interval drives CostPerCard
 * and GetPostcardCount, while a bet per card drives the scaling of reward tiles. The class also
 * builds sound and music paths, including a three-step caller-voice lookup that passes the last
 * ball through two fields between asynchronous callbacks, and it implements the HUD icon contract
 * so a stage can show as an event icon.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Velrilix.Library.AssetBundles;
using UnityEngine;

namespace Bingo.ReferenceData
{
    /// <summary>
    /// Convenient wrapper around RDMode & RDStage.
    /// </summary>
    public class Stage : IHudable
    {
        /// <summary>
        /// IsFastCall compares the active call interval against this value with a strict less-than,
        /// so an interval of exactly 2.0 does not count as fast.
        /// </summary>
        public const float FAST_CALL_THRESHOLD = 2.0f;
        public const int DEFAULT_NUMBER_OF_CALLS = 33;

        #region Private Vars
        /// <summary>
        /// Mode-level record behind the first property region, and the fallback for the rules
        /// fields. Properties read it without a null check, so the constructor must receive a
        /// non-null record.
        /// </summary>
        private RDMode m_modeData;
        /// <summary>
        /// Stage-level record behind most properties and methods. It is dereferenced without a null
        /// check, so it must also be non-null.
        /// </summary>
        private RDStage m_stageData;
        /// <summary>
        /// Column letter of the ball most recently passed to PlayCallerSoundForBall. The load
        /// callbacks receive only a success flag and a clip, so they rebuild their fallback keys
        /// from this field. It holds only the latest ball, so a fallback always uses the most
        /// recent request.
        /// </summary>
        private string lastBallTitleSoundHack = string.Empty;
        /// <summary>
        /// Ball number, as text, that pairs with the letter above to rebuild the fallback voice
        /// keys and the resource path.
        /// </summary>
        private string lastBallNumberSoundHack = string.Empty;
        #endregion

        public Stage(RDMode modeData, RDStage stageData)
        {
            m_modeData = modeData;
            m_stageData = stageData;
        }

        #region RDMode Properties
        public float callInterval { get { return m_modeData.callInterval; } }
        public float autodaub_callInterval { get { return m_modeData.autodaub_callInterval; } }
        public float badBingoDuration { get { return m_modeData.badBingoDuration; } }
        public float powerUpCooldownDuration { get { return m_modeData.powerUpCooldownDuration; } }
        public float gameSummaryAnimationDelay { get { return m_modeData.gameSummaryAnimationDelay; } }
        public int numberOfRows { get { return m_modeData.numberOfRows; } }
        public int numberOfColumns { get { return m_modeData.numberOfColumns; } }
        public int columnStartBallOffset { get { return m_modeData.columnStartBallOffset; } }
        public int totalBalls { get { return m_modeData.totalBalls; } }
        public float roundStartCountdown { get { return m_modeData.roundStartCountdown; } }
        public int roundOverCountdown { get { return m_modeData.roundOverCountdown; } }
        public bool freeCenterDaub { get { return m_modeData.freeCenterDaub; } }
        public bool showDaubs { get { return m_modeData.showDaubs; } }
        public bool hideWinnersPanel { get { return m_modeData.hideWinnersPanel; } }
        public bool skipPostcardScreen { get { return m_modeData.skipPostcardScreen; } }
        public RDMode.GameMode ruleSet { get { return m_modeData.ruleSet; } }
        public String cardPrefabFormatString { get { return m_modeData.cardPrefabFormatString; } }
        public RDMode.PatternType patternType { get { return m_modeData.patternType; } }
        public List<string> tipCategories { get { return m_modeData.tipCategories; } }

        #endregion
        #region RDStage Properties
        /// <summary>
        /// The stage path wins only when it is non-empty. A null or empty stage path returns the
        /// mode's path instead.
        /// </summary>
        public string rulesPrefabPath { get { return string.IsNullOrEmpty(m_stageData.rulesPrefabPath) ? m_modeData.rulesPrefabPath : m_stageData.rulesPrefabPath; } }
        /// <summary>
        /// A null or empty stage list falls back to the mode list, so an empty stage list cannot
        /// hide the mode's rules. rulesIcons below follows the same rule.
        /// </summary>
        public List<String> rulesText { get { return (m_stageData.rulesText != null && m_stageData.rulesText.Count > 0) ? m_stageData.rulesText : m_modeData.rulesText; } }
        public List<String> rulesIcons { get { return (m_stageData.rulesIcons != null && m_stageData.rulesIcons.Count > 0) ? m_stageData.rulesIcons : m_modeData.rulesIcons; } }

        public bool showInEventHud { get { return m_stageData.showInEventHud; } }
        public bool showInEventHudWhenLocked { get { return m_stageData.showInEventHudWhenLocked; } }
        public string eventHudIcon { get { return m_stageData.eventHudIcon; } }
        public string eventHudTextLocked { get { return m_stageData.eventHudTextLocked; } }
        public string eventHudTextUnlocked { get { return m_stageData.eventHudTextUnlocked; } }
        public int m_numberOfCalls { get { return m_stageData.m_numberOfCalls; } }
        public int m_numberOfBingos { get { return m_stageData.m_numberOfBingos; } }
        public int m_minNumberOfCards { get { return m_stageData.m_minNumberOfCards; } }
        public int m_powerupCallInterval { get { return m_stageData.m_powerupCallInterval; } }
        public string eventID { get { return m_stageData.eventID; } }
        public string stageRef { get { return m_stageData.stageRef; } }
        public string modeKey { get { return m_stageData.modeKey; } }
        /// <summary>
        /// Looks up the pattern set named by the stage in the data store on every read, rather than
        /// caching it, so each access reflects the store's current contents.
        /// </summary>
        public List<string> bingoPatterns { get { return BingoPop.Get().dataStoreController.Data.BingoPatterns.Get(m_stageData.bingoPatternSet).pattern; } }
        public string botType { get { return m_stageData.botType; } }
        public int availableExtraCalls { get { return m_stageData.availableExtraCalls; } }
        public float extraCallCherryMultiplier { get { return m_stageData.extraCallCherryMultiplier; } }
        public bool extraCallsByIAP { get { return m_stageData.extraCallsByIAP; } }
        public RDStage.CollectionMode m_collectionMode { get { return m_stageData.m_collectionMode; } }
        public float singleBingoRate { get { return m_stageData.singleBingoRate; } }
        public float doubleBingoRate { get { return m_stageData.doubleBingoRate; } }
        public float tripleBingoRate { get { return m_stageData.tripleBingoRate; } }
        public float megaBingoRate { get { return m_stageData.megaBingoRate; } }
        public float m_singleBingoMultiplier { get { return m_stageData.m_singleBingoMultiplier; } }
        public float m_doubleBingoMultiplier { get { return m_stageData.m_doubleBingoMultiplier; } }
        public float m_tripleBingoMultiplier { get { return m_stageData.m_tripleBingoMultiplier; } }
        public float m_quadrupleBingoMultiplier { get { return m_stageData.m_quadrupleBingoMultiplier; } }
        public int m_cost { get { return m_stageData.m_cost; } }
        public int m_sortOrder { get { return m_stageData.m_sortOrder; } }
        public int m_baseDaubXpReward { get { return m_stageData.m_baseDaubXpReward; } }
        public int m_unlockValue { get { return m_stageData.m_unlockValue; } }
        public int quadrupleBingoUnlockCost { get { return m_stageData.quadrupleBingoUnlockCost; } }
        public int puzzleTilesToSpawn { get { return m_stageData.puzzleTilesToSpawn; } }
        public int rewardBingoCoinMultiplier { get { return m_stageData.rewardBingoCoinMultiplier; } }
        public int bingosRemainingWarningCount { get { return m_stageData.bingosRemainingWarningCount; } }
        public bool hasLeaderboardRewards { get { return m_stageData.hasLeaderboardRewards; } }
        public List<RDStage.TopBingoReward> bingoMedalRewards { get { return m_stageData.bingoMedalRewards; } }
        public float coinTileMultiplierPerCardCost { get { return m_stageData.coinTileMultiplierPerCardCost; } }
        public float cherryTileMultiplierPerCardCost { get { return m_stageData.cherryTileMultiplierPerCardCost; } }
        public string rewardTileGroup { get { return m_stageData.rewardTileGroup; } }
        public int m_totalPuzzleCount { get { return m_stageData.m_totalPuzzleCount; } }
        public List<RDStage.PuzzleRewardData> puzzleRewards { get { return m_stageData.puzzleRewards; } }
        public int puzzleRepeatTier { get { return m_stageData.puzzleRepeatTier; } }
        public List<RDStage.MapTierData> mapTiers { get { return m_stageData.mapTiers; } }
        public int defaultMapSize { get { return m_stageData.defaultMapSize; } }
        public string defaultMapRewardGroup { get { return m_stageData.defaultMapRewardGroup; } }
        public string pirateObjectRewardGroup { get { return m_stageData.pirateObjectRewardGroup; } }
        public int betPerCardIncrements { get { return m_stageData.betPerCardIncrements; } }
        public int betPerCardMin { get { return m_stageData.betPerCardMin; } }
        public int betPerCardIncrementValue { get { return m_stageData.betPerCardIncrementValue; } }
        public int puzzleTilesPerBetMin { get { return m_stageData.puzzleTilesPerBetMin; } }
        public float puzzlePerBetIncrementValue { get { return m_stageData.puzzlePerBetIncrementValue; } }
        public int cherryPerBetMin { get { return m_stageData.cherryPerBetMin; } }
        public float cherryPerBetIncrementValue { get { return m_stageData.cherryPerBetIncrementValue; } }
        public int m_standardBaitCost { get { return m_stageData.m_standardBaitCost; } }
        public int m_betterBaitCost { get { return m_stageData.m_betterBaitCost; } }
        public int m_superBaitCost { get { return m_stageData.m_superBaitCost; } }
        public string m_baitScreenTitle { get { return m_stageData.m_baitScreenTitle; } }
        public List<string> m_dailyBonusReward { get { return m_stageData.m_dailyBonusReward; } }
        public string m_cardSelectRulesTitle { get { return m_stageData.m_cardSelectRulesTitle; } }
        public string cardBackground { get { return m_stageData.cardBackground; } }
        public string cardOverlay { get { return m_stageData.cardOverlay; } }
        public string stageTheme { get { return m_stageData.stageTheme; } }
        public bool showCardSelectWhileLocked { get { return m_stageData.showCardSelectWhileLocked; } }
        public List<string> additonalBundles { get { return m_stageData.additonalBundles; } }
        public string voicePrefix { get { return m_stageData.voicePrefix; } }
        public String name { get { return m_stageData.name; } }
        public List<string> musicTracks { get { return m_stageData.musicTracks; } }
        public List<string> countdownSounds { get { return m_stageData.countdownSounds; } }
        public List<string> daubSounds { get { return m_stageData.daubSounds; } }
        public List<string> bingoGoodSounds { get { return m_stageData.bingoGoodSounds; } }
        public List<string> bingoBadSounds { get { return m_stageData.bingoBadSounds; } }
        public string notificationIconPrefabPath { get { return m_stageData.notificationIconPrefabPath; } }
        public string collectionGroupName { get { return m_stageData.collectionGroupName; } }
        public string collectionButtonTitle { get { return m_stageData.collectionButtonTitle; } }
        public bool collectionButtonTitleLocalized { get { return m_stageData.collectionButtonTitleLocalized; } }
        public string collectionButtonImage { get { return m_stageData.collectionButtonImage; } }
        public string mainFrameColor { get { return m_stageData.mainFrameColor; } }
        public List<string> cellCoverSoundPaths { get { return m_stageData.cellCoverSoundPaths; } }
        public List<string> daubSelectHitSoundPaths { get { return m_stageData.daubSelectHitSoundPaths; } }
        public List<string> daubSelectAnimateSoundPaths { get { return m_stageData.daubSelectAnimateSoundPaths; } }
        public List<string> daubSelectSpecialSoundPaths { get { return m_stageData.daubSelectSpecialSoundPaths; } }
        public List<string> daubSelectMissSoundPaths { get { return m_stageData.daubSelectMissSoundPaths; } }
        public List<string> daubSelectLandSoundPaths { get { return m_stageData.daubSelectLandSoundPaths; } }
        public string cellRevealSoundPath { get { return m_stageData.cellRevealSoundPath; } }
        public string rewardPrefabPath { get { return m_stageData.rewardPrefabPath; } }
        public string genericGameSummaryIcon { get { return m_stageData.genericGameSummaryIcon; } }
        public string genericGameSummaryName { get { return m_stageData.genericGameSummaryName; } }
        public bool genericGameSummaryNameLocalized { get { return m_stageData.genericGameSummaryNameLocalized; } }
        public string genericGameSummaryNamePlural { get { return m_stageData.genericGameSummaryNamePlural; } }
        public bool genericGameSummaryNamePluralLocalized { get { return m_stageData.genericGameSummaryNamePluralLocalized; } }
        public string genericGameSummaryParticle { get { return m_stageData.genericGameSummaryParticle; } }
        public string powerupCardSlotMachineRef { get { return m_stageData.powerupCardSlotMachineRef; } }
        public List<string> daubTransformSounds { get { return m_stageData.daubTransformSounds; } }
        public List<string> doubleBingoSounds { get { return m_stageData.doubleBingoSounds; } }
        public List<string> tripleBingoSounds { get { return m_stageData.tripleBingoSounds; } }
        public List<string> megaBingoSounds { get { return m_stageData.megaBingoSounds; } }
        public string achievementID { get { return m_stageData.achievementID; } }
        public string leaderboard { get { return m_stageData.leaderboard; } }
        public string leaderboardCategory { get { return m_stageData.leaderboardCategory; } }
        public List<string> leaderboardBoards { get { return m_stageData.leaderboardBoards; } }
        public RDStage.UnlockType unlockType { get { return m_stageData.unlockType; } }
        public RDStage.LobbyKey lobbyKey { get { return m_stageData.lobbyKey; } }
        public bool unlocksLobby { get { return m_stageData.unlocksLobby; } }
        public int autoDaubThreshold { get { return m_stageData.autoDaubThreshold; } }
        public SpecialObjectStageConfig m_specialObjectStageConfig { get { return m_stageData.m_specialObjectStageConfig; } }
        public List<string> assetBundles { get { return m_stageData.assetBundles; } }

        #endregion

        /// <summary>
        /// Chooses a text key from the mode key and returns the result of LM.Text for it. Four mode
        /// keys share one key, and any key not listed falls to the generic rules key.
        /// </summary>
        public string ReadableName()
        {
            switch (m_modeData.key)
            {
                case "no_powerups":
                    return LM.Text("BP#No Powerups");
                case "standard":
                case "slower_bots":
                case "first_game":
                case "classic_1":
                    return LM.Text("BP#Classic Bingo");
                default:
                    return LM.Text("BP#Rules"); 
            }
        }

        /// <summary>
        /// Reports whether the puzzle reward's group contains at least one item whose name includes
        /// "puzzle_reward". It stops at the first match.
        /// </summary>
        public bool IsDailyBonus(RDStage.PuzzleRewardData puzzleReward)
        {
            bool isDailyBonus = false;
            var rewardGroup = GetRewards(puzzleReward);
            // An unknown reward group name yields false rather than an exception.
            if(rewardGroup == null)
            {
                return false;
            }
            foreach (var reward in rewardGroup.Rewards)
            {
                // This is a substring test, so any item name containing the text counts, not only
                // an exact match.
                if (reward.ItemName.Contains("puzzle_reward"))
                {
                    isDailyBonus = true;
                    break;
                }
            }
            return isDailyBonus;
        }

        /// <summary>
        /// Resolves the puzzle reward's group by name through the global reward-group registry. The
        /// other methods here treat a null result as "no rewards".
        /// </summary>
        public RewardGroup GetRewards(RDStage.PuzzleRewardData puzzleReward)
        {
            return BingoPop.Get().rewardGroups.GetRewardGroup(puzzleReward.rewardGroupName);
        }

        /// <summary>
        /// Returns the quantity of the first reward whose item name matches exactly. It returns 0
        /// when the group is missing or the item is absent.
        /// </summary>
        public int GetRewardAmount(RDStage.PuzzleRewardData puzzleReward, string itemName)
        {
            var rewardGroup = GetRewards(puzzleReward);
            if (rewardGroup == null)
            {
                return 0;
            }
            foreach (var reward in rewardGroup.Rewards)
            {
                if (reward.ItemName == itemName)
                {
                    return reward.GetQuantity();
                }
            }
            return 0;
        }

        /// <summary>
        /// Follows two levels of reward groups. Each "puzzle_reward" item in the stage group names
        /// a daily bonus catalog item, whose own reward group is scanned for "tokens". Every tokens
        /// quantity found across all such items is summed.
        /// </summary>
        public int GetDailyBonusTokenQuantity(RDStage.PuzzleRewardData puzzleReward)
        {
            int dailyBonusCherryQuantity = 0;
            var rewardGroup = GetRewards(puzzleReward);
            if (rewardGroup == null)
            {
                return 0;
            }
            foreach (var reward in rewardGroup.Rewards)
            {
                if (reward.ItemName.Contains("puzzle_reward"))
                {
                    RDDailyBonusItem dailyBonusItem = null;
                    if(BingoPop.Get() != null)
                    {
                        dailyBonusItem = BingoPop.Get().Catalogs.GetDailyBonusItem(reward.ItemName);
                    }
                    // A reward with no matching catalog entry is skipped, and the scan continues
                    // with the next reward.
                    if(dailyBonusItem == null)
                    {
                        continue;
                    }
                    RewardGroup dailyBonusRewardGroup = BingoPop.Get().rewardGroups.GetRewardGroup(dailyBonusItem.rewardGroupName);
                    // A catalog item whose reward group cannot be found ends the whole method with
                    // 0 instead of skipping, even when earlier entries had already added tokens.
                    if(dailyBonusRewardGroup == null)
                    {
                        return 0;
                    }
                    foreach (var dailyBonusReward in dailyBonusRewardGroup.Rewards)
                    {
                        if(dailyBonusReward.ItemName == "tokens")
                        {
                            // The sum accumulates: two tokens entries of 10 and 5 under one bonus
                            // item give 15.
                            dailyBonusCherryQuantity += dailyBonusReward.GetQuantity();
                        }
                    }
                }
            }
            return dailyBonusCherryQuantity;
        }

        /// <summary>
        /// Builds up to two fixed-quantity rewards, cash first and then tokens, from a medal tier.
        /// A kind is added only when its base amount or its per-card multiplier is positive, so a
        /// tier with all four values at zero gives an empty list.
        /// </summary>
        public List<Reward> GetRewards(RDStage.TopBingoReward topBingoReward, int cherryInvestment)
        {
            List<Reward> prizeMedalRewards = new List<Reward>();

            if (topBingoReward.coinBaseReward > 0 || topBingoReward.coinCostPerCardMultiplierReward > 0)
            {
                Reward coinReward = new Reward("cash");
                coinReward.SetNumRewards(1);
                // A positive base amount takes precedence. The multiplier is used only when the
                // base is zero or negative.
                if(topBingoReward.coinBaseReward > 0)
                {
                    coinReward.SetQuantity(topBingoReward.coinBaseReward);
                }
                else
                {
                    // For example, a base of 0, a multiplier of 3 and a cherryInvestment of 20
                    // give a cash quantity of 60.
                    coinReward.SetQuantity(cherryInvestment * topBingoReward.coinCostPerCardMultiplierReward);
                }
                prizeMedalRewards.Add(coinReward);
            }

            if (topBingoReward.cherryBaseReward > 0 || topBingoReward.cherryCostPerCardMultiplierReward > 0)
            {
                Reward cherryReward = new Reward("tokens");
                cherryReward.SetNumRewards(1);
                if(topBingoReward.cherryBaseReward > 0)
                {
                    cherryReward.SetQuantity(topBingoReward.cherryBaseReward);
                }
                else
                {
                    cherryReward.SetQuantity(cherryInvestment * topBingoReward.cherryCostPerCardMultiplierReward);
                }
                prizeMedalRewards.Add(cherryReward);
            }

            return prizeMedalRewards;
        }

        //expect only cherry rewards so rewards are just an integer
        public List<Reward> GetMultibingoRewards(int tier, int totalCherryInvestment)
        {
            List<Reward> rewards = new List<Reward>();
            Reward cherryReward = new Reward("tokens");
            // The tier is passed as the bingo count, so tier 2 uses the double-bingo multiplier.
            // Setting min and max to the same value makes the quantity fixed.
            cherryReward.QuantityMin = cherryReward.QuantityMax = GetBingoCherryAmount(tier, totalCherryInvestment);

            cherryReward.NumRewardsMax = cherryReward.NumRewardsMin = 1;
            rewards.Add(cherryReward);
            return rewards;
        }

        /// <summary>
        /// A debug environment flag replaces the stage's card limit with the environment's
        /// MaxCards. Otherwise the stage record's maximum is used.
        /// </summary>
        public int GetMaxCards()
        {
            if (BingoPop.Get().environment.DebugOverrideNumberOfCalls)
            {
                return BingoPop.Get().environment.MaxCards;
            }
            return m_stageData.m_maxNumberOfCards;
        }

        /// <summary>
        /// Scales the investment by the multiplier for the number of bingos and floors the result.
        /// The projected flag lets four or more bingos use the quadruple multiplier even when the
        /// investment is below the unlock cost.
        /// </summary>
        public int GetBingoCherryAmount(int numBingos, int investment, bool projected = false)
        {
            float additionalCherryAmount = (float)investment;
            switch (numBingos)
            {
                // Zero bingos pays nothing, whatever the investment. Negative counts fall to the
                // default branch.
                case 0:
                    additionalCherryAmount = 0;
                    break;
                case 1:
                    additionalCherryAmount *= m_singleBingoMultiplier;
                    break;
                case 2:
                    additionalCherryAmount *= m_doubleBingoMultiplier;
                    break;
                case 3:
                    additionalCherryAmount *= m_tripleBingoMultiplier;
                    break;
                default:
                    // 4 or more
                    if (investment >= quadrupleBingoUnlockCost || projected)
                    {
                        // For example, 5 bingos with an investment of 60 and an unlock cost of 50
                        // use the quadruple multiplier. With an investment of 40 and projected
                        // false, they drop to the triple multiplier.
                        additionalCherryAmount *= m_quadrupleBingoMultiplier;
                    }
                    else
                    {
                        additionalCherryAmount *= m_tripleBingoMultiplier;
                    }
                    break;
                    }
            // Flooring truncates fractions: an investment of 10 with a multiplier of 1.25 gives
            // 12.5, which becomes 12.
            return (int)Mathf.Floor(additionalCherryAmount);
        }

        /// <summary>
        /// Returns the number of puzzle tiles for a bet interval. It returns 0 whenever
        /// ShouldShowPostcards says postcards are hidden.
        /// </summary>
        public int GetPostcardCount(int currentBetInterval)
        {
            if (ShouldShowPostcards())
            {
                // For example, a minimum of 2 tiles, bet interval 3 and an increment value of 0.5
                // give CeilToInt(1.5) = 2, for 4 tiles in total.
                return puzzleTilesPerBetMin + Mathf.CeilToInt(currentBetInterval * puzzlePerBetIncrementValue);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Classic stages always scale with the bet. SpecialObject stages scale only when at least
        /// one bet increment is configured, and every other rule set uses the flat cost.
        /// </summary>
        public bool DoesStageUseBetScaling()
        {
            if (m_modeData.ruleSet == RDMode.GameMode.Classic || (m_modeData.ruleSet == RDMode.GameMode.SpecialObject && betPerCardIncrements > 0))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// With scaling, a minimum of 5, interval 2 and an increment value of 5 give 5 + 10 = 15.
        /// Without scaling, the stage's flat m_cost is returned whatever the interval.
        /// </summary>
        protected int GetCherryCost(int currentBetInterval)
        {
            if (DoesStageUseBetScaling())
            {
                return (betPerCardMin + (currentBetInterval * betPerCardIncrementValue));
            }
            else
            {
                return m_cost;
            }
        }

        /// <summary>
        /// Produces one single-quantity reward per requested piece, each for the unmerged puzzle
        /// item of this stage. A requestedAmount of zero or less gives an empty list.
        /// </summary>
        public List<Reward> GetPostcardRewards(int requestedAmount)
        {
            Reward puzzleRewardData = new Reward(ItemConstants.Puzzle.Unmerged(stageRef));
            puzzleRewardData.NumRewardsMax = 1;
            puzzleRewardData.NumRewardsMin = 1;
            puzzleRewardData.QuantityMax = 1;
            puzzleRewardData.QuantityMin = 1;
            List<Reward> rewards = new List<Reward>();
            for (int i = 0; i < requestedAmount; i++)
            {
                rewards.Add(puzzleRewardData.Clone());
            }
            return rewards;
        }
        //reward for any bingos above the first tier of bingos, just matches reward per card purchased
        public List<Reward> GetRewardForSingleSpecialBingo(int cherriesInvested)
        {
            List<Reward> rewards = new List<Reward>();
            // A multiplier of zero turns the reward off entirely and returns an empty list.
            if (rewardBingoCoinMultiplier != 0)
            {
                Reward reward = new Reward("cash");
                reward.SetQuantity(rewardBingoCoinMultiplier * cherriesInvested);

                if(BingoPop.Get() != null)
                {
                    string maxSingleBingoCoinReward = BingoPop.Get().gameSettings.GetString("MaxSingleBingoCoinReward");
                    if(!string.IsNullOrEmpty(maxSingleBingoCoinReward))
                    {
                        // The game setting is text and is parsed here. Convert.ToInt32 throws a
                        // FormatException if it is set to something non-numeric.
                        int maxCoinReward = Convert.ToInt32(maxSingleBingoCoinReward);
                        // For example, a multiplier of 5 and 30 cherries give 150, and a
                        // configured cap of 100 lowers it to 100. A missing or empty setting
                        // leaves the quantity uncapped.
                        if(reward.QuantityMin > maxCoinReward)
                        {
                            reward.SetQuantity(maxCoinReward);
                        }
                    }
                }
                reward.NumRewardsMax = reward.NumRewardsMin = 1;
                rewards.Add(reward);
            }
            return rewards;
        }


        /// <summary>
        /// Uses the count of completed puzzles as an index into the puzzle rewards, so the result
        /// is the piece count of the puzzle now in progress. Two completed puzzles read entry 2,
        /// and an index past the list reads the unlimited entry.
        /// </summary>
        public int CurrentPostcardPieceCount()
        {
            var postcardPieces = BingoPop.Get().networkDataController.Inventory.QuantityOfItem(ItemConstants.Puzzle.Complete(stageRef));
            var puzzleReward = GetCurrentPuzzleRewardForIndex(postcardPieces);
            int currentReward = 0;
            // A missing entry, or one with zero or negative pieces, reports 0.
            if (puzzleReward != null && puzzleReward.numPieces > 0)
            {
                currentReward = puzzleReward.numPieces;
            }
            return currentReward;
        }

        /// <summary>
        /// Tries the stage path, then the mode path, then a fixed default prefab. Resources.Load
        /// returns null when a chosen non-empty path names no asset, and no further fallback is
        /// tried.
        /// </summary>
        public GameObject RulesScreenPrefab()
        {
            if (!string.IsNullOrEmpty(m_stageData.rulesPrefabPath))
            {
                return Resources.Load<GameObject>(m_stageData.rulesPrefabPath);
            }
            else if (!string.IsNullOrEmpty(m_modeData.rulesPrefabPath))
            {
                return Resources.Load<GameObject>(m_modeData.rulesPrefabPath);
            }
            return Resources.Load<GameObject>("Prefabs/LobbyView/Rules/GameRulesState");
        }

        /// <summary>
        /// Returns the first N daily bonus reward names, where N is the reward level reached by the
        /// current star count. A stage without a special-object config gets an empty list.
        /// </summary>
        public List<string> GetAllUnlockedSpecialObjectStarRewards()
        {
            List<string> rewardList = new List<string>();
            if (m_specialObjectStageConfig == null)
            {
                return rewardList;
            }
            else
            {
                // For example, a level of 3 with only two configured names yields both names and
                // no more.
                var unlockedLevel = m_specialObjectStageConfig.GetRewardLevelForStarCount(m_specialObjectStageConfig.GetStarCount());
                for (int i = 0; i < unlockedLevel; i++)
                {
                    //this check is b/c rewards returned from server may not equal # of levels defined here, which will crash the game
                    if (m_dailyBonusReward.Count > i)
                    {
                        rewardList.Add(m_dailyBonusReward[i]);
                    }
                }
                return rewardList;
            }
        }

        /// <summary>
        /// Fills the mode's format string with rows as {0} and columns as {1}. A format
        /// "Card{0}x{1}" with a 5 by 5 grid would give "Card5x5".
        /// </summary>
        public string CardPrefab()
        {
            return string.Format(m_modeData.cardPrefabFormatString, m_modeData.numberOfRows, m_modeData.numberOfColumns);
        }

        /// <summary>
        /// Public entry point for the per-card cost; it returns GetCherryCost unchanged.
        /// </summary>
        public int CostPerCard(int currentBetInterval)
        {
            int interval = GetCherryCost(currentBetInterval);
            return interval;
        }

        public List<Reward> GetBingoTierRewards(int bingoTier, int cherryInvestment)
        {
            List<Reward> rewards = new List<Reward>();
            rewards = GetMultibingoRewards(bingoTier, cherryInvestment);
            return rewards;
        }

        /// <summary>
        /// XP-level stages compare the player's inventory level with the unlock value, inclusively.
        /// Postcard-star stages compare the star total for this stage's lobby key.
        /// </summary>
        public bool IsStageUnlocked()
        {
            if (unlockType == RDStage.UnlockType.XPLevel)
            {
                return BingoPop.Get().networkDataController.Inventory.Level >= m_stageData.m_unlockValue;
            }
            else if (unlockType == RDStage.UnlockType.PostcardStarCount)
            {
                // The star total is summed per lobby key through the stage registry, so stars
                // earned on other stages of the same lobby count too.
                var posctardTotal = BingoPop.Get().stages.GetPostcardStarCountForLobbyKey(m_stageData.lobbyKey);
                return posctardTotal >= m_unlockValue;
            }
            else
            {
                // Any other unlock type logs a warning and treats the stage as locked.
                Debug.LogWarning("Warning: invalid unlockType of " + unlockType + " on " + stageRef);
                return false;
            }
        }

        /// <summary>
        /// Always returns a single xp reward whose quantity is the stage's base daub XP. The bet
        /// per card does not change it.
        /// </summary>
        public List<Reward> GetCellRewardTiles(int currentBetPerCard)
        {
            List<Reward> rewards = new List<Reward>();
            
            Reward xpReward = new Reward("xp");
            xpReward.SetQuantity(m_baseDaubXpReward);
            xpReward.SetNumRewards(1);
            rewards.Add(xpReward);

            return rewards;
        }

        /// <summary>
        /// Returns the bet-scaled reward tiles. Outside powerup use, entries whose NumRewardsMax is
        /// zero or less are dropped first. A stage with no tile group gets a new empty list.
        /// </summary>
        public List<Reward> GetRewardTiles(int currentBetPerCard, bool forPowerups)
        {
            var rewardGroup = GetModifiedStageRewardGroup(currentBetPerCard);
            if (rewardGroup != null)
            {
                // When rewards are stored in DynamoDb the qty remains on empty rewards so we need to check
                if (!forPowerups)
                {
                    // The loop walks backwards so that RemoveAt shifts only entries that have
                    // already been checked.
                    for (int i = rewardGroup.Rewards.Count-1; i >= 0; i--)
                    {
                        if (rewardGroup.Rewards[i].NumRewardsMax <= 0)
                        {
                            rewardGroup.Rewards.RemoveAt(i);
                        }
                    }
                }
                return rewardGroup.Rewards;
            }

            return new List<Reward>();
        }

        /// <summary>
        /// Maps the three bonus powerups to the tokens, cash and xp tiles, and returns null for any
        /// other name. The powerup flag keeps tiles with NumRewardsMax of zero in the search.
        /// </summary>
        public Reward GetRewardTileForPowerup(string powerupName, int currentBetPerCard)
        {
            switch (powerupName)
            {
                case "bonus_cherry_tile":
                    return GetRewardTileForItem("tokens", currentBetPerCard, true);
                case "bonus_coin_tile":
                    return GetRewardTileForItem("cash", currentBetPerCard, true);
                case "bonus_xp_tile":
                    return GetRewardTileForItem("xp", currentBetPerCard, true);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the first tile whose item name matches exactly, or null if none matches.
        /// </summary>
        public Reward GetRewardTileForItem(string item, int currentBetPerCard, bool forPowerup)
        {
            
            List<Reward> rewards = GetRewardTiles(currentBetPerCard, forPowerup);
            foreach (Reward reward in rewards)
            {
                if (item == reward.ItemName)
                {
                    return reward;
                }
            }
            return null;
        }

        // Get an updated version of a rewardGroup using a bet per card to increase the value of the reward
        public RewardGroup GetModifiedStageRewardGroup(int currentBetPerCard)
        {
            // A stage without a tile group name returns null, which GetRewardTiles turns into an
            // empty list.
            if (string.IsNullOrEmpty(m_stageData.rewardTileGroup))
            {
                return null;
            }

           
            RewardGroup rewardGroup = BingoPop.Get().rewardGroups.GetRewardGroup(m_stageData.rewardTileGroup);

            // Scratcher lobby stages return the group as it was looked up, without bet scaling.
            if(m_stageData.lobbyKey == RDStage.LobbyKey.Scratcher)
            {
                return rewardGroup;
            }

            // Each tokens and cash tile gains the ceiling of the cost multiplier times its
            // per-card-cost factor. Other items gain nothing.
            float costMultiplier = GetStageCostMultiplier(currentBetPerCard);
            for (int i = rewardGroup.Rewards.Count - 1; i >= 0; i--)
            {
                int cottonCandyToAdd = 0;
                if (rewardGroup.Rewards[i].ItemName == "tokens")
                {
                    // For example, a Classic bet of 20 with a factor of 0.25 adds Ceil(5.0) = 5. A
                    // factor of 0.3 adds Ceil(6.0) = 6.
                    cottonCandyToAdd = (int)Mathf.Ceil(costMultiplier * cherryTileMultiplierPerCardCost);
                }
                else if (rewardGroup.Rewards[i].ItemName == "cash")
                {
                    cottonCandyToAdd = (int)Mathf.Ceil(costMultiplier * coinTileMultiplierPerCardCost);
                }

                // The same amount is added to both bounds, so the width of the quantity range
                // stays the same.
                rewardGroup.Rewards[i].QuantityMax += cottonCandyToAdd;
                rewardGroup.Rewards[i].QuantityMin += cottonCandyToAdd;
            }

            return rewardGroup;
        }

        /// <summary>
        /// Classic stages scale by the current bet per card, and all other rule sets use the
        /// stage's flat m_cost. For example, a Classic bet of 20 gives 20 even when m_cost is 5.
        /// </summary>
        public float GetStageCostMultiplier(int currentBetPerCard)
        {
            float costMultiplier = m_stageData.m_cost;
            if (m_modeData.ruleSet == RDMode.GameMode.Classic)
            {
                costMultiplier = currentBetPerCard;
            }
            return costMultiplier;
        }

        [Obsolete] // This function is no good against multiple daubers.
        public DauberStyle GetDauberStyle() {
			// Returns the single active dauber from the user controller.
			return BingoPop.Get ().userController.GetActiveDauber();
		}

        /// <summary>
        /// Returns the configured entry for the tier when one exists. Otherwise it makes a new
        /// entry on the fly whose piece count is defaultMapSize.
        /// </summary>
        public RDStage.MapTierData GetMapTierData(int tier)
        {
            foreach(RDStage.MapTierData mapTierData in mapTiers)
            {
                if(mapTierData.tier == tier)
                {
                    return mapTierData;
                }
            }
            // The synthesized entry has no reward name, so GetMapRewardTransaction treats such
            // tiers as using the default reward group.
            RDStage.MapTierData defaultMapTier = new RDStage.MapTierData { tier = tier, numPieces = defaultMapSize };
            return defaultMapTier;
        }
        /// <summary>
        /// Builds an item-to-quantity map for finishing a map tier. A configured tier with a reward
        /// name yields that name with quantity 1. Any other case copies every item of the default
        /// map reward group.
        /// </summary>
        public Dictionary<string, int> GetMapRewardTransaction(int tier)
        {
            Dictionary<string, int> transaction = new Dictionary<string, int>();
            RewardGroup defaultRewardGroup = BingoPop.Get().rewardGroups.GetRewardGroup(defaultMapRewardGroup);
            foreach (RDStage.MapTierData mapTierData in mapTiers)
            {
                if (mapTierData.tier == tier)
                {
                    if (string.IsNullOrEmpty(mapTierData.rewardName))
                    {
                        var defaultReward = defaultRewardGroup.GetRewards();
                        if(defaultReward != null)
                        {
                            foreach (Reward reward in defaultReward)
                            {
                                // Dictionary.Add throws on a repeated key, so each item name in
                                // the default group must appear only once.
                                transaction.Add(reward.ItemName, reward.GetQuantity());
                            }
                        }
                    }
                    else
                    {
                        // A named tier reward always counts as a single item.
                        transaction.Add(mapTierData.rewardName, 1);
                    }
                    return transaction;
                }
            }
            // No configured entry matched the tier, so the default group is used, just as for a
            // configured tier without a reward name.
            var defaultRewardSingleItem = defaultRewardGroup.GetRewards();
            if (defaultRewardSingleItem != null)
            {
                foreach (Reward reward in defaultRewardSingleItem)
                {
                    transaction.Add(reward.ItemName, reward.GetQuantity());
                }
            }
            return transaction;
        }

        /// <summary>
        /// Adds up the pieces required by tiers 0 through completedMaps and subtracts the merged
        /// pieces the player holds.
        /// </summary>
        public int GetCurrentMapProgress()
        {
            var completedMaps = BingoPop.Get().networkDataController.Inventory.QuantityOfItem(ItemConstants.TreasureMap.Complete(stageRef));
            var totalMapPieces = BingoPop.Get().networkDataController.Inventory.QuantityOfItem(ItemConstants.TreasureMap.Merged(stageRef));
            int totalPiecesForCompletedMaps = 0;
            // The loop includes completedMaps itself, so the sum also covers the map now being
            // collected.
            for(int tier = 0; tier <= completedMaps; tier++)
            {
                RDStage.MapTierData mapTierData = GetMapTierData(tier);
                totalPiecesForCompletedMaps += mapTierData.numPieces;
            }
            // For example, one completed map with tiers needing 10 and 12 pieces gives 22. Holding
            // 15 merged pieces leaves a progress of 7.
            int progress = totalPiecesForCompletedMaps - totalMapPieces;
            return progress;
        }

        /// <summary>
        /// Picks a daub sound in priority order: a random stage daub sound, then the user's own
        /// daub sound, then a random asset from the default daub folder.
        /// </summary>
        public string GetDaubSound()
        {
			if (daubSounds.Count > 0)
            {
                // Integer Random.Range excludes its upper bound, so the index always falls within
                // the list.
                return "Audio/Game/Daubers/" + daubSounds[UnityEngine.Random.Range(0, daubSounds.Count)];
            }
            else
            {
				string path = BingoPop.Get().userController.GetDaubSoundPath();
				// A user path that points into a "/Default" folder is not used directly, so
				// default sounds are chosen at random instead of always playing the same file.
				if ( path != null && !path.Contains("/Default") )
                    return path;
                else
                {
					// The random pick from the default folder needs at least one asset there.
					List<string> assets = BingoPop.Get().Resources.GetAssetPathsMatching("Audio/Game/Daubers/Default/");
					return assets[UnityEngine.Random.Range(0, assets.Count)];
                }
				
            }
        }

        /// <summary>
        /// Returns a random transform sound exactly as stored, with no folder prefix, or an empty
        /// string when the stage has none.
        /// </summary>
        public string GetDaubTransformSoundPath()
        {
            if (m_stageData.daubTransformSounds.Count > 0)
            {
                return m_stageData.daubTransformSounds[UnityEngine.Random.Range(0, m_stageData.daubTransformSounds.Count)];
            }
            return String.Empty;
        }


        [Obsolete]
        public string GetCountDownSoundPath()
        {
           // Adds the countdown folder prefix to a random stage countdown sound. The stage must
           // list at least one.
           return "Audio/Game/Countdown/" + m_stageData.countdownSounds[UnityEngine.Random.Range(0, m_stageData.countdownSounds.Count)];
        }

        [Obsolete]
        public string GetRoundStartSound()
        {
            // Builds the path from stageRef only. It does not check that the asset exists.
            return "Audio/Game/Stages/Themes/" + m_stageData.stageRef + "/onEnterGame";
        }

        [Obsolete]
        public string GetGoodBingoSoundPath(int cardIndex)
        {
            return "Audio/Game/BingoGood/" + m_stageData.bingoGoodSounds[UnityEngine.Random.Range(0, m_stageData.bingoGoodSounds.Count)];
        }

        [Obsolete]
        public string GetBadBingoSoundPath(int cardIndex)
        {
            return "Audio/Game/BingoBad/" + m_stageData.bingoBadSounds[UnityEngine.Random.Range(0, m_stageData.bingoBadSounds.Count)];
        }

        [Obsolete]
        public string LocalizedVoiceKey
        {
            get
            {
                // Each known voice prefix maps to a caller key, and any other prefix, including
                // null, uses the default caller key.
                switch (m_stageData.voicePrefix)
                {
                    case "zenMan1":
                        return "Caller.ZenMan1";
                    case "man1":
                        return "Caller.Man1";
                    case "man2":
                        return "Caller.Man2";
                    case "man3":
                        return "Caller.Man3";
                    case "woman1":
                        return "Caller.Woman1";
                    case "woman2":
                        return "Caller.Woman2";
                    default:
                        return "Caller.Default";
                }
            }
        }

        [Obsolete]
        public string FallbackLocalizedVoiceKey
        { get { return "Caller.Default"; } }

        [Obsolete]
        public float VoiceFlavourProbability()
        {
            return 0.05f;
        }

        [Obsolete]
        //These voices are different for different local
        public void PlayCallerSoundForBall(int column, int number)
        {
            // Column 0 and any column outside 0 to 4 both keep "B".
            string letter = "B";
            switch(column)
            {
                case 0:
                    letter = "B";
                    break;
                case 1:
                    letter = "I";
                    break;
                case 2:
                    letter = "N";
                    break;
                case 3:
                    letter = "G";
                    break;
                case 4:
                    letter = "O";
                    break;
            }
            // For example, column 2, number 34 and voice prefix "man1" give the key
            // "Caller.Man1.N34".
            string key = string.Format("{0}.{1}{2}", LocalizedVoiceKey, letter, number.ToString());
            // These two fields must be written before the load starts, because the failure
            // callbacks read them to rebuild their fallback keys.
            lastBallTitleSoundHack = letter;
            lastBallNumberSoundHack = number.ToString();
            // The load runs through OnLocalizedCallSoundLoaded, then
            // OnLocalizedFallbackSoundLoaded, then a direct Resources load, each step running only
            // if the one before it failed.
            BingoPop.Get().Resources.LoadLocalizedAudioClip(key, OnLocalizedCallSoundLoaded, /*Local Error Message Key*/ false);
        }

        [Obsolete]
        //These voices are different for different local
        void OnLocalizedCallSoundLoaded(bool success, AudioClip clip)
        { 
            // The first step: a clip loaded for the stage's caller is played right away.
            if (success)
            {
                PlayBingoCallerSound(success, clip);
            }
            else
            {
                // On failure the same letter and number are retried under the default caller, for
                // example "Caller.Default.N34".
                string key = string.Format("{0}.{1}{2}", FallbackLocalizedVoiceKey, lastBallTitleSoundHack, lastBallNumberSoundHack);
                BingoPop.Get().Resources.LoadLocalizedAudioClip(key, OnLocalizedFallbackSoundLoaded, /*Local Error Message Key*/ false);
            }
        }

        #region Music and Voice Hack Stuff
        [Obsolete]
        public string GetFallbackMusicTrack()
        {
            // Used for stages 1 and 5 and for any stage without tracks or a mapping.
            return "Assets/Resources/Audio/Music/RoundBG3";
        }

        [Obsolete]
        public string GetBackgroundMusicPath()
        {
			// Integer Random.Range(0, 100) yields 0 to 99, and only 51 to 99 pass, so the first
			// track of each pair is chosen 49% of the time.
			var nextMusic = UnityEngine.Random.Range(0, 100) > 50 ? true : false;

			if (musicTracks.Count > 0)
			{
                // Only the file name without its extension is kept from the configured track:
                // "Music/Round7.ogg" becomes ".../Music/Round7".
                return "Assets/Resources/Audio/Music/" + Path.GetFileNameWithoutExtension(musicTracks[UnityEngine.Random.Range(0, musicTracks.Count)]);
			}
			else if (stageRef == "stage1" || stageRef == "stage5")
			{
				// Stages 1 and 5 alternate between the fallback track and RoundBG4.
				if (nextMusic)
				{
					return GetFallbackMusicTrack();
				}
				else
				{
					return "Assets/Resources/Audio/Music/RoundBG4";
				}
			}
			else if (stageRef == "stage2" || stageRef == "stage6")
			{
				if (nextMusic)
				{
					return "Assets/Resources/Audio/Music/RoundBG2";
				}
				else
				{
					return "Assets/Resources/Audio/Music/RoundBG5";
				}
			}
			else if (stageRef == "stage3" || stageRef == "stage4")
			{
				if (nextMusic)
				{
					return "Assets/Resources/Audio/Music/RoundBG1";
				}
				else
				{
					return "Assets/Resources/Audio/Music/RoundBG6";
				}
			}
            // A stage with no tracks and a stageRef outside the six listed gets the fallback
            // track.
            return GetFallbackMusicTrack();
        }

        [Obsolete]
        public string GetFallbackCallerVoice()
        {
            // Serves as the base of the resource path in the last caller-voice fallback, where a
            // dash and the ball are added to it.
            return "Audio/Voices/Localized/en/default/default";
        }
        #endregion

    /// <summary>
    /// Helper Funcs
    /// </summary>
    public int MinBetForPostcard()
        {
            // One bet increment above the minimum: a minimum of 5 with an increment value of 5
            // gives 10.
            return (betPerCardMin + betPerCardIncrementValue);
        }

        public int MaxBetPerCard()
        {
            // Runs the cost at the highest bet interval. With bet scaling, a minimum of 5 with 4
            // increments of 5 gives 25, and without scaling it is simply m_cost.
            return CostPerCard(betPerCardIncrements);
        }

        // This is purposefully 0 inclusive index
        public int GetTotalPieceCountForPuzzle(int index)
        {
            // Sums the pieces of puzzles 0 through index - 1, stopping at m_totalPuzzleCount. For
            // example, index 3 with puzzles of 4, 6 and 8 pieces gives 18. An index of 0 or less
            // gives 0.
            int totalPieces = 0;
            for(int i = 0; i < index; i++)
            {
                // Puzzles past the stage's total are never counted, even when the unlimited entry
                // could supply them.
                if(i >= m_totalPuzzleCount)
                {
                    break;
                }
                var puzzleReward = GetCurrentPuzzleRewardForIndex(i);
                if(puzzleReward != null)
                {
                    totalPieces += puzzleReward.numPieces;
                }
            }
            return totalPieces;
        }

        /// <summary>
        /// Returns the configured entry for the index. Past the end of the list it returns the
        /// first entry flagged unlimited, so puzzles can repeat indefinitely. Without such an
        /// entry, or without a list, it returns null. The index must not be negative, because the
        /// list indexer throws for it.
        /// </summary>
        public RDStage.PuzzleRewardData GetCurrentPuzzleRewardForIndex(int index)
        {
            if (m_stageData.puzzleRewards == null)
            {
                return null;
            }
            if (index < m_stageData.puzzleRewards.Count)
            {
                return m_stageData.puzzleRewards[index];
            }
            else
            {
                RDStage.PuzzleRewardData puzzleRewardData = null;
                foreach (var puzzleReward in m_stageData.puzzleRewards)
                {
                    // Only the first unlimited entry is ever used, and any later ones are ignored.
                    if (puzzleReward.unlimited)
                    {
                        puzzleRewardData = puzzleReward;
                        break;
                    }
                }
                return puzzleRewardData;
            }
        }

        /// <summary>
        /// The threshold is inclusive: with a threshold of 4, four cards already auto-daub.
        /// </summary>
        public bool IsAutoDaub(int numCards)
        {
            return (numCards >= m_stageData.autoDaubThreshold);
        }

        /// <summary>
        /// Uses the interval of whichever calling mode applies. For example, with 4 cards, a
        /// threshold of 4 and an autodaub interval of 1.5, the result is true because 1.5 is below
        /// 2.0.
        /// </summary>
        public bool IsFastCall(int numCards)
        {
            if (IsAutoDaub(numCards))
            {
                return m_modeData.autodaub_callInterval < FAST_CALL_THRESHOLD;
            }
            else
            {
                return m_modeData.callInterval < FAST_CALL_THRESHOLD;
            }
        }

        public string ExtraCallsTopBarIcon()
        {
            // Returns a fixed sprite path, the same for every stage.
            return "Sprites/Icons/TopBar/iconTopBar3More";
        }

        public GameObject NotificationIconPrefab()
        {
            // Resources.Load returns null when the path names no prefab, and callers get that
            // null.
            GameObject prefab = Resources.Load<GameObject>(m_stageData.notificationIconPrefabPath);
            return prefab;
        }

        /// <summary>
        /// Postcards are hidden only on XP-level stages whose unlock level the player has not
        /// reached. Stages with any other unlock type always show them.
        /// </summary>
        public bool ShouldShowPostcards()
        {
            if (m_stageData.unlockType != RDStage.UnlockType.XPLevel || BingoPop.Get().networkDataController.Inventory.Level >= m_stageData.m_unlockValue)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The comparison is inclusive, so holding exactly the total number of completed puzzles
        /// counts as done.
        /// </summary>
        public bool ArePuzzlesCompleted()
        {
            int completedPuzzles = BingoPop.Get().networkDataController.Inventory.QuantityOfItem(ItemConstants.Puzzle.Complete(m_stageData.stageRef));
            if (completedPuzzles >= m_stageData.m_totalPuzzleCount)
            {
                return true;
            }
            return false;
        }

        [Obsolete]
        void OnLocalizedFallbackSoundLoaded(bool success, AudioClip clip)
        {
            // The second step: a clip loaded for the default caller is played.
            if (success)
            {
                PlayBingoCallerSound(success, clip);
            }
            else
            {
                // The last step joins the fallback voice path, a dash and the ball, for example
                // ".../default-N34", and loads it directly from Resources.
                string path = string.Format("{0}-{1}{2}", GetFallbackCallerVoice(), lastBallTitleSoundHack, lastBallNumberSoundHack);
                AudioClip fallbackClip = Resources.Load<AudioClip>(path);
                if (fallbackClip != null)
                {
                    PlayBingoCallerSound(true, fallbackClip);
                }
                else
                {
                    // All three steps failed, so no sound plays and only a warning is logged.
                    Debug.LogWarning("PlayCallerSoundForBall: AudioClip not found!");
                }
            }
        }

        [Obsolete]
        void PlayBingoCallerSound(bool success, AudioClip clip)
        {
            // When success is false the method returns without playing anything.
            if (success)
            {
                BingoPop.Get().audioManager.PlaySound(clip, SoundCategory.BingoCaller, null);
            }
        }

        #region Checkers

        [Obsolete]
        public bool IsPackageReady()
        {
            // A stage without a stageRef needs no package, so it reports ready.
            if (string.IsNullOrEmpty(stageRef))
            {
                return true;
            }

            return BingoPop.Get().m_assetController.IsBundleDownloaded(stageRef);
        }

        [Obsolete]
        public bool AreAllBundleDatasValid()
        {
            // Fails on the first bundle the asset controller does not know, logging which one. An
            // empty list passes.
            foreach (var bundle in m_stageData.assetBundles)
            {
                if(BingoPop.Get().m_assetController.GetBundle(bundle) == null)
                {
                    Debug.LogWarning("Invalid stage bundle: " + bundle + " for stage " + m_stageData.stageRef);
                    return false;
                }
            }
            return true;
        }

        [Obsolete]
        public void RefreshDownloadState()
        {
            foreach (var bundle in m_stageData.assetBundles)
            {
                if (BingoPop.Get().m_assetController.IsBundleDownloaded(bundle))
                {
                    BingoPop.Get().m_assetController.DownloadAssetBundle(bundle);
                }
            }
        }

        [Obsolete]
        public bool AreAllBundleDatasDownloaded()
        {
            // Fails on the first bundle that is not downloaded. An empty list counts as fully
            // downloaded.
            foreach (var bundle in m_stageData.assetBundles)
            {
                if (BingoPop.Get().m_assetController.IsBundleDownloaded(bundle) == false)
                {
                    return false;
                }
            }
            return true;
        }

        [Obsolete]
        public AssetBundleData.Status GetAggregateBundleDatasStatus()
        {
            // Starts as Downloaded and returns at once on a missing bundle or on an Error or
            // Nonexistent status. Otherwise the last bundle still downloading or queued sets the
            // result, and any other status leaves it unchanged.
            AssetBundleData.Status status = AssetBundleData.Status.Downloaded;
            foreach (var bundle in m_stageData.assetBundles)
            {
                // First- if there's an error we should return right away
                AssetBundleData data = BingoPop.Get().m_assetController.GetBundle(bundle);
                if (data == null)
                {
                    return AssetBundleData.Status.Error;
                }

                // Later in-progress bundles overwrite earlier ones, so the reported status is that
                // of the last in-progress bundle in list order.
                if (data.status == AssetBundleData.Status.DownloadingFromServer || data.status == AssetBundleData.Status.DownloadingFromStreamingAssets || data.status == AssetBundleData.Status.Queued)
                {
                    status = data.status;
                } 
                else if (data.status == AssetBundleData.Status.Error || data.status == AssetBundleData.Status.Nonexistent)
                {
                    return data.status;
                }
            }
            return status; 
        }

        [Obsolete]
        public float GetBundleDatasProgress()
        {
            // A null or empty bundle list counts as complete, so callers see full progress.
            if (m_stageData.assetBundles == null || m_stageData.assetBundles.Count <= 0)
            {
                return 1.0f;
            }
            float denominator = 0.0f;
            float numerator = 0.0f;
            foreach (var bundle in m_stageData.assetBundles)
            {
                AssetBundleData data = BingoPop.Get().m_assetController.GetBundle(bundle);
                if (data == null)
                {
                    continue;
                }
                denominator++;
                numerator += data.downloadProgress;
            }
            // This is the mean progress of the bundles the controller knows; unknown bundles are
            // left out of both sums. For example, progresses of 0.5 and 1.0 give 0.75.
            return numerator/denominator;
        }

        #endregion

        [Obsolete]
		public string GetDoubleBingoSoundPath(int cardIndex)
		{
			// Returns the random entry as stored, without the folder prefix that the good and bad
			// bingo sound paths add. The same holds for the triple and quadruple variants.
			return doubleBingoSounds[UnityEngine.Random.Range(0, doubleBingoSounds.Count)];	
		}

        [Obsolete]
        public string GetTripleBingoSoundPath(int cardIndex)
		{
			return tripleBingoSounds[UnityEngine.Random.Range(0, tripleBingoSounds.Count)];
		}

        [Obsolete]
        public string GetQuadrupleBingoSoundPath(int cardIndex)
		{
			return megaBingoSounds[UnityEngine.Random.Range(0, megaBingoSounds.Count)];
		}

        [Obsolete]
        public string GetBackgroundSpritePath()
        {
            // Builds a path under the stage's theme folder from stageRef, with a fixed file name.
            return "Assets/Bundles/Auto/Sprites/Stages/Themes/" + stageRef + "/backgroundGame.jpg";
        }

        [Obsolete]
        public string GetCardBackgroundSpritePath()
        {
            return "Assets/Bundles/Auto/Sprites/Stages/Themes/" + stageRef + "/bingoCard1Background.png";
        }

        public void HudIconInitialize(RDHudIcon hudIconData, HudIconView hudIconView)
        {
        }

        public void HudIconClick(HudIconView hudIconView)
        {
            // Clicking the HUD icon opens this stage's view.
            StageView.DoOpenStage(this);
        }

        public void HudIconRefresh(HudIconView hudIconView)
        {
            // The text is chosen from the same unlock test that decides visibility.
            if (IsStageUnlocked())
            {
                hudIconView.SetDisplayText(m_stageData.eventHudTextUnlocked);
            }
            else
            {
                hudIconView.SetDisplayText(m_stageData.eventHudTextLocked);
            }
        }

        public DateTime HudIconResourceEndTime()
        {
            //Stages don't have timers associated with them, so return an impossibly distant date
            return DateTime.MaxValue;
        }

        public bool HudIconIsActiveAndValid()
        {
            // The icon shows only when the stage allows HUD display, and then when the stage is
            // unlocked or when it is also allowed to show while locked.
            return showInEventHud && (IsStageUnlocked() || showInEventHudWhenLocked);
        }

    }
}

/*
 * Wraps one bingo stage's reference data and answers gameplay, reward, unlock, leaderboard,
 * jackpot, puzzle, map and audio questions for it. The mode, stage and art records supply most
 * values. Art fields override mode fields where both exist. An optional stage modifier group
 * scales bingo rates and multipliers, and optional special-object config answers the special-stage
 * queries. Bet-based results follow one chain: a bet interval becomes a cost per card through
 * GetCherryCost, and that cost drives the cherry, coin, postcard and gacha amounts. Live state
 * such as inventory, settings, feature flags, leaderboards and asset bundles is read through the
 * BingoPop and CasualGame singletons on each call, so results can change between calls.
 */
using Bingo.ReferenceData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Leaderboards;
using Velrilix.Library.Audio;
using UnityEngine;

public class Stage
{
    /// <summary>
    /// Call interval in seconds below which IsFastCall reports a fast-call stage.
    /// </summary>
    public const float FAST_CALL_THRESHOLD = 2.0f;
    public const int DEFAULT_NUMBER_OF_CALLS = 33;

    // data for this place
    private RDMode m_modeData;
    private RDStage m_stageData;
    private RDStageArt m_stageArt;
    /// <summary>
    /// Null means the stage is not special. IsSpecialStage tests this, and every special-object
    /// accessor returns a neutral value (empty, zero, false or null) instead of dereferencing it.
    /// </summary>
    private RDSpecialStageConfig m_specialObjectData;
    private RDQuickDaubConfig m_quickDaubConfig;
    /// <summary>
    /// Optional. Each modified rate or multiplier property multiplies by a factor from this group,
    /// or by 1.0 when it is null.
    /// </summary>
    private RDStageModifierGroup m_stageModifierGroupData;

    /// <summary>
    /// Keep the title letter and number text of the ball most recently passed to
    /// PlayCallerSoundForBall. The asynchronous load callbacks rebuild their fallback keys from
    /// these, so they read whichever ball was called last.
    /// </summary>
    private string lastBallTitleSoundHack = string.Empty;
    private string lastBallNumberSoundHack = string.Empty;
    /// <summary>
    /// Replaced by the constructor argument. The jackpot getters return this list or filter it.
    /// </summary>
    private List<Jackpot> m_jackpots = new List<Jackpot>();

    /// <summary>
    /// Stores the references as given, with no null checks. The special config and modifier group
    /// may be null because every use checks them first, but most properties dereference the mode,
    /// stage and art data directly.
    /// </summary>
    public Stage(RDMode modeData, RDStage stageData, RDStageArt stageArt, RDSpecialStageConfig specialConfig, RDQuickDaubConfig quickDaubConfig, RDStageModifierGroup stageModifierGroup, List<Jackpot> jackpots)
    {
        m_specialObjectData = specialConfig;
        m_modeData = modeData;
        m_stageData = stageData;
        m_stageArt = stageArt;
        m_quickDaubConfig = quickDaubConfig;
        m_stageModifierGroupData = stageModifierGroup;
        m_jackpots = jackpots;
    }

    // MODE DATA
    public float snacksPerCherry { get { return m_modeData.snacksPerCherry; } }
    public float callInterval { get { return m_modeData.callInterval; } }
    public float autodaubCallInterval { get { return m_modeData.autodaubCallInterval; } }

    public string assetBundle { get { return m_stageData.assetBundle; } }
    public int numberOfRows { get { return m_modeData.numberOfRows; } }
    public int numberOfColumns { get { return m_modeData.numberOfColumns; } }
    public float roundStartCountdown { get { return m_modeData.roundStartCountdown; } }
    public int roundOverCountdown { get { return m_modeData.roundOverCountdown; } }
    public bool hideWinnersPanel { get { return m_modeData.hideWinnersPanel; } }
    public bool skipPostcardScreen { get { return m_modeData.skipPostcardScreen; } }
    public RDMode.GameMode ruleSet { get { return m_modeData.ruleSet; } }
    public RDMode.PatternType patternType { get { return m_modeData.patternType; } }
    public string deluxeToggleStageRef { get { return m_stageData.deluxeToggleStageRef; } }
    public int deluxeUnlockStars { get { return m_stageData.deluxeUnlockStars; } }
    public bool isDeluxe { get { return m_stageData.isDeluxe; } }
    public bool showInEventHud { get { return m_stageData.showInEventHud; } }
    public bool showInEventHudWhenLocked { get { return m_stageData.showInEventHudWhenLocked; } }
    public string eventHudTextLocked { get { return m_stageData.eventHudTextLocked; } }
    public string eventHudTextUnlocked { get { return m_stageData.eventHudTextUnlocked; } }
    /// <summary>
    /// Stage art overrides the mode's rules prefab. A null or empty art path counts as unset and
    /// falls back to the mode value.
    /// </summary>
    public string rulesPrefabPath
    {
        get 
        {
            if (string.IsNullOrEmpty(m_stageArt.rulesPrefabPath))
            {
                return m_modeData.rulesPrefabPath;
            }
            else
            {
                return m_stageArt.rulesPrefabPath;
            }
        }
    }

    /// <summary>
    /// Art rules text wins only when it is non-null and has at least one entry. Otherwise the
    /// mode's list is returned, and that list may itself be null.
    /// </summary>
    public List<string> rulesText
    {
        get 
        {
            if ((m_stageArt.rulesText != null) && (m_stageArt.rulesText.Count > 0))
            {
                return m_stageArt.rulesText;
            }
            else
            {
                return m_modeData.rulesText;
            }
        }
    }
    /// <summary>
    /// Same override rule as rulesText: an empty or null art icon list falls back to the mode's
    /// icons.
    /// </summary>
    public List<string> rulesIcons
    {
        get 
        {
            if ((m_stageArt.rulesIcons != null) && (m_stageArt.rulesIcons.Count > 0))
            {
                return m_stageArt.rulesIcons;
            }
            else
            {
                return m_modeData.rulesIcons;
            }
        }
    }

    /// <summary>
    /// True only for a non-null, non-empty list of leaderboard config IDs from the stage data. All
    /// three leaderboard methods use it as a guard.
    /// </summary>
    public bool HasLeaderboards()
    {
        return ((leaderboards != null) && (leaderboards.Count > 0));
    }

    /// <summary>
    /// Calls onComplete exactly once on each path. With no leaderboards it gets an empty list
    /// straight away. Otherwise it gets whatever the leaderboard service returns, after sorting.
    /// </summary>
    public void GetLeaderboardViewData(Action<List<Velrilix.Framework.Casual.Leaderboards.Leaderboard>> onComplete)
    {
        // call the game leaderboard controller with self
        if (HasLeaderboards())
        {
            // The configs passed here come from GetLeaderboardConfigs, which has already rewritten
            // their dataType and title fields.
            CasualGame.Get().m_leaderboards.GetLeaderboardData(GetLeaderboardConfigs(), CasualGame.Get().GetUserID(), true, (List<Velrilix.Framework.Casual.Leaderboards.Leaderboard> leaderboards) =>
            {
                // if we got a response, sort it
                if (leaderboards != null)
                {
                    // Sorts in place by ascending time interval, so the shortest-period board
                    // comes first. A null response skips the sort and reaches onComplete as null.
                    leaderboards.Sort((Velrilix.Framework.Casual.Leaderboards.Leaderboard x, Velrilix.Framework.Casual.Leaderboards.Leaderboard y) =>
                    {
                        return (x.GetTimeIntervalInSeconds()).CompareTo(y.GetTimeIntervalInSeconds());
                    });
                }
            
                // callback
                onComplete.Invoke(leaderboards);
            });
        }
        else
        {
            // no leaderboards
            onComplete.Invoke(new List<Velrilix.Framework.Casual.Leaderboards.Leaderboard>());
        }
    }

    /// <summary>
    /// Posts the same value to every configured leaderboard whose config can be found. No
    /// completion callback is requested.
    /// </summary>
    public void PostLeaderboardEvent(string sUserID, int nValue)
    {
        // don't post leaderboard info if we don't have any leaderboards
        if (!HasLeaderboards())
        {
            return;
        }
        
        for (int i = 0; i < leaderboards.Count; ++i)
        {
            string configID = leaderboards[i];
            
            // IDs with no matching config are skipped, and the loop continues with the rest.
            LeaderboardConfig leaderboardConfig = BingoPop.Get().m_leaderboardConfigs.Get(configID);
            if (leaderboardConfig == null) continue;
            CasualGame.Get().m_leaderboards.PostEvent(leaderboardConfig, sUserID, nValue, null);
        }
    }

    /// <summary>
    /// Builds the config list for GetLeaderboardViewData. It returns an empty list when the stage
    /// has none, and silently drops IDs that do not resolve.
    /// </summary>
    protected List<LeaderboardConfig> GetLeaderboardConfigs()
    {
        List<LeaderboardConfig> configList = new List<LeaderboardConfig>();
        
        if (!HasLeaderboards())
            return configList;

        for (int i = 0; i < leaderboards.Count; ++i)
        {
            // find the leaderboard config and add it to the list
            LeaderboardConfig config = CasualGame.Get().m_leaderboardConfigs.Get(leaderboards[i]);
            if (config != null)
            {
                // update the datatype & title fields
                config.dataType = InventoryHelper.GetInventoryItemName(CasualGame.Get().HardCurrencyName(), 2);
                // The title comes from each config's date span, through GetLeaderboardTitle.
                config.title = GetLeaderboardTitle(config);

                configList.Add(config);
            }
        }

        return configList;
    }

    /// <summary>
    /// Classifies a board by the length of its endDate minus startDate. Up to one hour gives
    /// "Hourly" and up to one day gives "Daily". Anything longer, such as a 25-hour span, gives
    /// "Weekly".
    /// </summary>
    protected string GetLeaderboardTitle(LeaderboardConfig leaderboardConfig)
    {
        TimeSpan timeSpan = leaderboardConfig.endDate - leaderboardConfig.startDate;
        
        if (timeSpan.TotalHours <= 1)
        {
            return "Hourly";
        }
        else if (timeSpan.TotalDays <= 1)
        {
            return "Daily";
        }
        else
        {
            return "Weekly";
        }
    }

    /// <summary>
    /// Special stages are defined only by having special-object config, not by the rule set.
    /// </summary>
    public bool IsSpecialStage()
    {
        return (m_specialObjectData != null);
    }

    /// <summary>
    /// Returns null for non-special stages. Otherwise it returns the config's distributor for the
    /// given type.
    /// </summary>
    public SpecialObjectDistributor GetSpecialDistributor(string type)
    {
        if(m_specialObjectData != null)
        {
            return m_specialObjectData.GetDistributorForType(type);
        }

        return null;
    }

    /// <summary>
    /// Returns a new empty list rather than null, so callers can iterate without a check.
    /// </summary>
    public List<RDSpecialObjectItem> GetSpecialObjectItems()
    {
        if (m_specialObjectData == null)
        {
            return new List<RDSpecialObjectItem>();
        }

        return m_specialObjectData.GetSpecialObjectItems();
    }

    public int GetSpecialCollectibleCount()
    {
        if(m_specialObjectData != null)
        {
            return m_specialObjectData.m_collectiblesPerCard;
        }
        return 0;
    }

    public string GetSpecialSummaryCardImage()
    {
        if(m_specialObjectData != null)
        {
            return m_specialObjectData.m_specialObjectSummaryCardImage;
        }
        return string.Empty;
    }

    public string GetSpecialSummaryName()
    {
        if(m_specialObjectData != null)
        {
            return m_specialObjectData.m_summaryName;
        }

        return string.Empty;
    }

    public string GetSpecialSummaryNamePlural()
    {
        if(m_specialObjectData != null)
        {
            return m_specialObjectData.m_summaryNamePlural;
        }

        return string.Empty;
    }

    public string GetSpecialPayoutImage()
    {
        if (m_specialObjectData == null)
        {
            return string.Empty;
        }

        return m_specialObjectData.m_payoutImage;
    }

    public string GetSpecialBaitTitle()
    {
        if (m_specialObjectData == null)
        {
            return string.Empty;
        }

        return m_specialObjectData.m_baitTitleText;
    }

    public bool BetUnlockedBait()
    {
        if (m_specialObjectData == null)
        {
            return false;
        }

        return m_specialObjectData.m_betUnlockedBait;
    }

    public string GetMeasurementText()
    {
        if (m_specialObjectData == null)
        {
            return string.Empty;
        }

        return m_specialObjectData.m_measurementText;
    }

    /// <summary>
    /// Returns 0 stars for non-special stages. Otherwise the weight and rarity are converted by the
    /// special config.
    /// </summary>
    public int GetStarCountFromValue(float weight, string rarity)
    {
        if(m_specialObjectData == null)
        {
            return 0;
        }

        return m_specialObjectData.GetStarCountFromValue(weight, rarity);
    }

    public string GetUncaughtText()
    {
        if (m_specialObjectData == null)
        {
            return string.Empty;
        }

        return m_specialObjectData.m_uncaughtText;
    }

    /// <summary>
    /// Groups the config's own item list by rarity. The result is an empty dictionary when there is
    /// no special config.
    /// </summary>
    public Dictionary<string, List<RDSpecialObjectItem>> GetItemsSortedByRarity()
    {
        if (m_specialObjectData == null)
        {
            return new Dictionary<string, List<RDSpecialObjectItem>>();
        }

        return m_specialObjectData.ItemsSortedByRarity(m_specialObjectData.GetSpecialObjectItems());
    }

    public List<SpecialObjectItemPayout> GetSpecialItemPayoutsForRarity(string rarityType)
    {
        if(m_specialObjectData == null)
        {
            return new List<SpecialObjectItemPayout>();
        }

        return m_specialObjectData.GetItemPayoutsForRarity(rarityType);
    }

    public List<SpecialObjectStarTier> GetStarTiers()
    {
        if(m_specialObjectData == null)
        {
            return new List<SpecialObjectStarTier>();
        }

        return m_specialObjectData.m_starTiers;
    }

    /// <summary>
    /// Returns null, not a default payout, when the stage has no special config.
    /// </summary>
    public SpecialObjectItemPayout GetSpecialPayoutForItem(RDSpecialObjectItem item, float starValue)
    {
        if(m_specialObjectData == null)
        {
            return null;
        }

        return m_specialObjectData.GetItemPayoutForItem(item, starValue);
    }

    /// <summary>
    /// The star helpers in this group all return 0 without special config, so reward levels and
    /// unlocked rewards also come out empty for ordinary stages.
    /// </summary>
    public int GetMaxStarCount()
    {
        if(m_specialObjectData != null)
        {
            return m_specialObjectData.GetMaxStarCount();
        }

        return 0;
    }

    public int GetRewardLevelForStarCount(int _starCount)
    {
        if(m_specialObjectData != null)
        {
            return m_specialObjectData.GetRewardLevelForStarCount(_starCount);
        }

        return 0;
    }

    public int GetStarCount()
    {
        if(m_specialObjectData != null)
        {
            return m_specialObjectData.GetStarCount();
        }

        return 0;
    }

    // STAGE DATA
    public int m_numberOfCalls { get { return m_modeData.m_numberOfCalls; } }
    /// <summary>
    /// Most of the following properties pass values straight through from mode or stage data. Only
    /// the rate and multiplier properties apply the modifier group.
    /// </summary>
    public int m_numberOfBingos { get { return m_modeData.m_numberOfBingos; } }
    public int m_minNumberOfCards { get { return m_stageData.m_minNumberOfCards; } }
    public int m_powerupCallInterval { get { return m_modeData.m_powerupCallInterval; } }
    public string stageRef { get { return m_stageData.reference; } }
    public string modeKey { get { return m_stageData.modeKey; } }
    /// <summary>
    /// Looks up the mode's pattern set in the data store on every access. The returned list belongs
    /// to that lookup result.
    /// </summary>
    public List<string> bingoPatterns { get { return (BingoPop.Get().dataStoreController.Data.M25_BingoPatterns.Get(m_modeData.bingoPatternSet).pattern); } }
    public string botType { get { return m_modeData.botType; } }
    public int availableExtraCalls { get { return m_stageData.availableExtraCalls; } }
    public float extraCallCherryMultiplier { get { return m_stageData.extraCallCherryMultiplier; } }
    public bool extraCallsByIAP { get { return m_stageData.extraCallsByIAP; } }
    public RDStage.CollectionMode m_collectionMode { get { return m_stageData.m_collectionMode; } }
    /// <summary>
    /// Mode rate times the group's single-bingo factor. For example, 0.2 with a factor of 1.5 gives
    /// 0.3; with no group it stays 0.2.
    /// </summary>
    public float singleBingoRate 
    { 
        get 
        {
            float stageModifier = (m_stageModifierGroupData != null) ? m_stageModifierGroupData.singleBingoRateModifier : 1.0f;
            return (m_modeData.singleBingoRate * stageModifier); 
        }
    }
    /// <summary>
    /// Same scaling as singleBingoRate, using the group's double-bingo factor.
    /// </summary>
    public float doubleBingoRate 
    { 
        get 
        {
            float stageModifier = (m_stageModifierGroupData != null) ? m_stageModifierGroupData.doubleBingoRateModifier : 1.0f;
            return (m_modeData.doubleBingoRate * stageModifier);
        }
    }
    /// <summary>
    /// Same scaling, using the group's triple-bingo factor.
    /// </summary>
    public float tripleBingoRate 
    { 
        get 
        { 
            float stageModifier = (m_stageModifierGroupData != null) ? m_stageModifierGroupData.tripleBingoRateModifier : 1.0f;
            return (m_modeData.tripleBingoRate * stageModifier);
        } 
    }
    /// <summary>
    /// Same scaling, using the group's mega-bingo factor.
    /// </summary>
    public float megaBingoRate 
    { 
        get 
        { 
            float stageModifier = (m_stageModifierGroupData != null) ? m_stageModifierGroupData.megaBingoRateModifier : 1.0f;
            return (m_modeData.megaBingoRate * stageModifier);
        } 
    }
    public float cellDaubRate { get { return m_modeData.cellDaubRate; } }

    public double RNGDaubShiftWeight { get { return m_modeData.RNGDaubShiftWeight; } }
    public double RNGBingoShiftWeight { get { return m_modeData.RNGBingoShiftWeight; } }

    /// <summary>
    /// The four multiplier properties scale the mode's payout multipliers by the group's matching
    /// modifier, or by 1.0. GetBingoCherryAmount reads them.
    /// </summary>
    public float m_singleBingoMultiplier 
    { 
        get 
        {
            float stageModifier = (m_stageModifierGroupData != null) ? m_stageModifierGroupData.m_singleBingoModifier : 1.0f;
            return (m_modeData.m_singleBingoMultiplier * stageModifier);
        } 
    }
    public float m_doubleBingoMultiplier 
    { 
        get
        {
            float stageModifier = (m_stageModifierGroupData != null) ? m_stageModifierGroupData.m_doubleBingoModifier : 1.0f;
            return (m_modeData.m_doubleBingoMultiplier * stageModifier);
        } 
    }
    public float m_tripleBingoMultiplier 
    { 
        get
        {
            float stageModifier = (m_stageModifierGroupData != null) ? m_stageModifierGroupData.m_tripleBingoModifier : 1.0f;
            return (m_modeData.m_tripleBingoMultiplier * stageModifier);
        }
    }
    public float m_quadrupleBingoMultiplier 
    { 
        get
        {
            float stageModifier = (m_stageModifierGroupData != null) ? m_stageModifierGroupData.m_quadrupleBingoModifier : 1.0f;
            return (m_modeData.m_quadrupleBingoMultiplier * stageModifier);
        } 
    }
    
    public int m_cost { get { return m_stageData.m_cost; } }
    public int m_sortOrder { get { return m_stageData.m_sortOrder; } }
    public int m_baseDaubXpReward { get { return m_stageData.m_baseDaubXpReward; } }
    public int m_unlockValue { get { return m_stageData.m_unlockValue; } }
    public int quadrupleBingoUnlockCost { get { return m_stageData.quadrupleBingoUnlockCost; } }
    public int puzzleTilesToSpawn { get { return m_stageData.puzzleTilesToSpawn; } }
    /// <summary>
    /// Stage coin multiplier times the group's coin modifier. GetRewardForSingleSpecialBingo uses
    /// it, and a result of exactly 0 disables that coin reward.
    /// </summary>
    public float rewardBingoCoinMultiplier 
    {
        get
        {
            float stageModifier = (m_stageModifierGroupData != null) ? m_stageModifierGroupData.rewardBingoCoinModifier : 1.0f;
            return (m_stageData.rewardBingoCoinMultiplier * stageModifier);
        }
    }
    public bool hasLeaderboardRewards { get { return m_stageData.hasLeaderboardRewards; } }
    public List<RDStage.TopBingoReward> bingoMedalRewards { get { return m_stageData.bingoMedalRewards; } }
    public float coinTileMultiplierPerCardCost { get { return m_stageData.coinTileMultiplierPerCardCost; } }
    public float cherryTileMultiplierPerCardCost { get { return m_stageData.cherryTileMultiplierPerCardCost; } }
    public string rewardTileGroup { get { return m_stageData.rewardTileGroup; } }
    public List<RDStage.PuzzleRewardData> puzzleRewards { get { return m_stageData.puzzleRewards; } }
    public int puzzleRepeatTier { get { return m_stageData.puzzleRepeatTier; } }
    public List<RDStage.MapTierData> mapTiers { get { return m_stageData.mapTiers; } }
    public int defaultMapSize { get { return m_stageData.defaultMapSize; } }
    public string defaultMapRewardGroup { get { return m_stageData.defaultMapRewardGroup; } }
    public string pirateObjectRewardGroup { get { return m_stageData.pirateObjectRewardGroup; } }

    /// <summary>
    /// The bet scaling fields below feed GetCherryCost, MaxBetPerCard, MinBetForPostcard,
    /// GetPostcardCount and GetGachaTicketTileCount.
    /// </summary>
    public int betPerCardIncrements { get { return m_stageData.betPerCardIncrements; } }
    public int betPerCardMin { get { return m_stageData.betPerCardMin; } }
    public int betPerCardIncrementValue { get { return m_stageData.betPerCardIncrementValue; } }
    public int puzzleTilesPerBetMin { get { return m_stageData.puzzleTilesPerBetMin; } }
    public float puzzlePerBetIncrementValue { get { return m_stageData.puzzlePerBetIncrementValue; } }
    public float gachaTilesPerBetMin { get { return m_stageData.gachaTilesPerBetMin; } }
    public float gachaTilesPerBetIncrement { get { return m_stageData.gachaTilesPerBetIncrement; } }
    public int gachaTicketsPerTile { get { return m_stageData.gachaTicketsPerTile; } }
    public int cherryPerBetMin { get { return m_stageData.cherryPerBetMin; } }
    public float cherryPerBetIncrementValue { get { return m_stageData.cherryPerBetIncrementValue; } }

    public int m_standardBaitCost { get { return m_modeData.m_standardBaitCost; } }
    public int m_betterBaitCost { get { return m_modeData.m_betterBaitCost; } }
    public int m_superBaitCost { get { return m_modeData.m_superBaitCost; } }

    public string m_baitScreenTitle { get { return m_stageData.m_baitScreenTitle; } }
    public List<string> m_dailyBonusReward { get { return m_stageData.m_dailyBonusReward; } }
    public string m_cardSelectRulesTitle { get { return m_modeData.m_cardSelectRulesTitle; } }

    public string BackgroundSpritePath { get { return m_stageData.backgroundSpritePath; } }
    public string PostcardSpritePath { get { return m_stageData.postcardSpritePath; } }
    public string cardBackground { get { return m_stageArt.cardBackground; } }
    public string cardOverlay { get { return m_stageArt.cardOverlay; } }
    public bool showCardSelectWhileLocked { get { return m_modeData.showCardSelectWhileLocked; } }
   
    public string voicePrefix { get { return m_stageArt.voicePrefix; } }
    public string name { get { return m_stageArt.name; } }
    public List<string> musicTracks { get { return m_stageArt.musicTracks; } }
    public List<string> countdownSounds { get { return m_modeData.countdownSounds; } }
    public List<string> daubSounds { get { return m_modeData.daubSounds; } }
    public List<string> bingoGoodSounds { get { return m_modeData.bingoGoodSounds; } }
    public List<string> bingoBadSounds { get { return m_modeData.bingoBadSounds; } }
    public string notificationIconPrefabPath { get { return m_modeData.notificationIconPrefabPath; } }
    public string mainFrameColor { get { return m_stageArt.mainFrameColor; } }
    public string genericGameSummaryName { get { return m_stageArt.genericGameSummaryName; } }
    public string powerupCardSlotMachineRef { get { return m_modeData.powerupCardSlotMachineRef; } }
    public List<string> doubleBingoSounds { get { return m_modeData.doubleBingoSounds; } }
    public List<string> tripleBingoSounds { get { return m_modeData.tripleBingoSounds; } }
    public List<string> megaBingoSounds { get { return m_modeData.megaBingoSounds; } }
    public string achievementID { get { return m_stageData.achievementID; } }
    /// <summary>
    /// Holds config IDs, not configs. They are resolved against config stores when leaderboard data
    /// is posted or fetched.
    /// </summary>
    public List<string> leaderboards { get { return m_stageData.leaderboardConfigs; } }
    public RDStage.UnlockType unlockType { get { return m_stageData.unlockType; } }
    public RDStage.LobbyKey lobbyKey { get { return m_stageData.lobbyKey; } }
    public bool unlocksLobby { get { return m_stageData.unlocksLobby; } }
    public int autoDaubThreshold { get { return m_stageData.autoDaubThreshold; } }
    /// <summary>
    /// May return null. The quickDaubTiers property below dereferences it without a check.
    /// </summary>
    public RDQuickDaubConfig quickDaubConfig { get { return m_quickDaubConfig; } }

    public List<QuickDaubTier> quickDaubTiers { get { return m_quickDaubConfig.quickDaubTiers; } }

    // helper functions
    public bool IsDailyBonus(RDStage.PuzzleRewardData puzzleReward)
    {
        // True when any reward in the puzzle's reward group has an item name containing
        // "puzzle_reward". It is false when the group is missing or has no such reward.
        bool isDailyBonus = false;
        RewardGroup rewardGroup = GetRewards(puzzleReward);
        if (rewardGroup == null)
        {
            return false;
        }
        foreach (Velrilix.Framework.Casual.Reward reward in rewardGroup.Rewards)
        {
            if (reward.ItemName.Contains("puzzle_reward"))
            {
                isDailyBonus = true;
                break;
            }
        }
        return isDailyBonus;
    }

    /// <summary>
    /// Resolves the puzzle reward's group by name. The result can be null, and each caller checks
    /// for that.
    /// </summary>
    public RewardGroup GetRewards(RDStage.PuzzleRewardData puzzleReward)
    {
        return BingoPop.Get().m_rewardGroups.GetRewardGroup(puzzleReward.rewardGroupName);
    }

    /// <summary>
    /// Returns the quantity of the first reward whose item name matches exactly, or 0 when there is
    /// no group or no match.
    /// </summary>
    public int GetRewardAmount(RDStage.PuzzleRewardData puzzleReward, string itemName)
    {
        RewardGroup rewardGroup = GetRewards(puzzleReward);
        if (rewardGroup == null)
        {
            return 0;
        }
        foreach(Velrilix.Framework.Casual.Reward reward in rewardGroup.Rewards)
        {
            if (reward.ItemName == itemName)
            {
                return reward.GetQuantity();
            }
        }
        return 0;
    }

    /// <summary>
    /// Sums "tokens" quantities found one level down. Each puzzle reward item is looked up as a
    /// daily bonus item, and that item's own reward group is searched for tokens.
    /// </summary>
    public int GetDailyBonusTokenQuantity(RDStage.PuzzleRewardData puzzleReward)
    {
        int quantityTokens = 0;
        RewardGroup rewardGroup = GetRewards(puzzleReward);
        if (rewardGroup == null)
        {
            return 0;
        }

        foreach (Velrilix.Framework.Casual.Reward reward in rewardGroup.Rewards)
        {
            if (reward.ItemName.Contains("puzzle_reward"))
            {
                RDDailyBonusItem itemDailyBonus = null;

                // In editor mode, without a BingoPop.Get().DailyBonus, daily bonus stuff fails
                if (BingoPop.Get() != null)
                    itemDailyBonus = BingoPop.Get().Catalogs.GetDailyBonusItem(reward.ItemName);
                
                // Daily bonus items that do not resolve are skipped. The remaining rewards are
                // still examined.
                if (itemDailyBonus != null && itemDailyBonus != default(RDDailyBonusItem))
                {
                    RewardGroup specificRewardGroup = BingoPop.Get().m_rewardGroups.GetRewardGroup(itemDailyBonus.rewardGroupName);
                    // A missing nested group ends the method with 0, and any tokens already summed
                    // from earlier rewards are dropped.
                    if (specificRewardGroup == null)
                    {
                        return 0;
                    }
                    foreach (Velrilix.Framework.Casual.Reward dailyReward in specificRewardGroup.Rewards)
                    {
                        if (dailyReward.ItemName == "tokens")
                        {
                            quantityTokens += dailyReward.GetQuantity();
                        }
                    }
                }
            }
        }
        return quantityTokens;
    }

    /// <summary>
    /// Builds up to two rewards for a medal: coins under "cash" and cherries under "tokens". Each
    /// is present only when one of its base or per-card values is positive.
    /// </summary>
    public List<Velrilix.Framework.Casual.Reward> GetRewards(RDStage.TopBingoReward topBingoReward, int cherryInvestment)
    {
        List<Velrilix.Framework.Casual.Reward> rewards = new List<Velrilix.Framework.Casual.Reward>();

        // This default instance is used unless the modifier group has an entry with the same
        // medalRewardType. The first matching entry wins.
        TopBingoRewardModifier medalRewardModifier = new TopBingoRewardModifier();
        if ((m_stageModifierGroupData != null) && (m_stageModifierGroupData.bingoMedalRewardModifiers != null))
        {
            foreach (TopBingoRewardModifier modifier in m_stageModifierGroupData.bingoMedalRewardModifiers)
            {
                if (modifier.medalRewardType == topBingoReward.medalRewardType)
                {
                    medalRewardModifier = modifier;
                    break;
                }
            }
        }

        // coins
        if (topBingoReward.coinBaseReward > 0 || topBingoReward.coinCostPerCardMultiplierReward > 0)
        {
            Velrilix.Framework.Casual.Reward coinsReward = new Velrilix.Framework.Casual.Reward("cash");
            coinsReward.SetNumRewards(1);
            // A positive base reward takes precedence, scaled by the modifier and rounded to the
            // nearest integer. The per-card path is used only when the base is zero or less.
            if (topBingoReward.coinBaseReward > 0)
            {
                coinsReward.SetQuantity(Mathf.RoundToInt(topBingoReward.coinBaseReward * medalRewardModifier.coinBaseRewardModifier));
            }
            else
            {
                // Scales by the player's cherry investment, floors, and never drops below 1. For
                // example, an investment of 40 with a multiplier of 0.5 and a modifier factor of 1
                // gives 20.
                coinsReward.SetQuantity(Mathf.Max(1, Mathf.FloorToInt(cherryInvestment * topBingoReward.coinCostPerCardMultiplierReward * medalRewardModifier.coinCostPerCardRewardModifier)));
            }

            rewards.Add(coinsReward);
        }

        // cherries
        if (topBingoReward.cherryBaseReward > 0 || topBingoReward.cherryCostPerCardMultiplierReward > 0)
        {
            Velrilix.Framework.Casual.Reward cherryReward = new Velrilix.Framework.Casual.Reward("tokens");
            cherryReward.SetNumRewards(1);
            // Same precedence as coins. The base cherry quantity is passed to SetQuantity without
            // the rounding used for coins.
            if (topBingoReward.cherryBaseReward > 0)
            {
                cherryReward.SetQuantity(topBingoReward.cherryBaseReward * medalRewardModifier.cherryBaseRewardModifier);
            }
            else
            {
                // Per-card cherries follow the coin formula: investment times multiplier times
                // modifier, floored, with a minimum of 1.
                cherryReward.SetQuantity(Mathf.Max(1, Mathf.FloorToInt(cherryInvestment * topBingoReward.cherryCostPerCardMultiplierReward * medalRewardModifier.cherryCostPerCardRewardModifier)));
            }

            rewards.Add(cherryReward);
        }

        return rewards;
    }

    /// <summary>
    /// These three names are inventory item keys built from the stage reference. For a reference
    /// "abc" they are "puzzle_abc_complete", "puzzle_abc_unmerged" and "puzzle_abc_merged".
    /// </summary>
    public string CompletedPuzzleName()
    {
        return ("puzzle_" + m_stageData.reference + "_complete");
    }

    public string UnmergedPuzzleName()
    {
        return ("puzzle_" + m_stageData.reference + "_unmerged");
    }

    public string MergedPuzzleName()
    {
        return ("puzzle_" + m_stageData.reference + "_merged");
    }

    /// <summary>
    /// Returns the same list instance given to the constructor, so changes a caller makes to it
    /// show up in later calls.
    /// </summary>
    public List<Jackpot> GetAllJackpots()
    {
        // Jackpots are hidden entirely, as an empty list, unless the game reports being online
        // with valid time.
        if (!BingoPop.Get().IsOnlineAndTimeValid())
        {
            // can't risk people tampering with the clock!
            return new List<Jackpot>();
        }

        return m_jackpots;
    }

    /// <summary>
    /// Filters jackpots by each jackpot's own availability rule for the bet level and card count.
    /// It returns nothing when offline or when the time is not valid.
    /// </summary>
    public List<Jackpot> GetAvailableJackpots(bool maxBet, int numCards)
    {
        if (!BingoPop.Get().IsOnlineAndTimeValid())
        {
            // can't risk people tampering with the clock!
            return new List<Jackpot>();
        }

        List<Jackpot> availableJackpots = new List<Jackpot>();
        
        for (int i = 0; i < m_jackpots.Count; i++)
        {
            if (m_jackpots[i].IsAvailable(maxBet, numCards))
            {
                availableJackpots.Add(m_jackpots[i]);
            }
        }

        return availableJackpots;
    }

    /// <summary>
    /// Chooses the best jackpot earned by a number of mega bingos. It returns null when that count
    /// is zero.
    /// </summary>
    public Jackpot GetJackpotForNumberOfJackpotsWon(int betPerCard, int numCards, int jackpotsMegaBingoed)
    {
        if (jackpotsMegaBingoed == 0)
        {
            return null;
        }

        List<Jackpot> availableJackpots = new List<Jackpot>();

        foreach (Jackpot jackpot in m_jackpots)
        {
            // Max bet is inferred by comparing the bet with MaxBetPerCard. Unlike
            // GetAvailableJackpots, this method does not check online or time validity.
            if (jackpot.IsAvailable(betPerCard >= MaxBetPerCard(), numCards))
            {
                availableJackpots.Add(jackpot);
            }
        }

        Jackpot highestJackpot = null;

        // make sure our max is within our reported jackpots
        foreach (Jackpot jackpot in availableJackpots)
        {
            // Keeps the available jackpot with the largest requirement that is still met. With
            // requirements of 1, 3 and 5 and a count of 4, the jackpot needing 3 is chosen. On
            // ties the first one seen is kept.
            if (jackpotsMegaBingoed >= jackpot.MegaBingosRequired)
            {
                if (highestJackpot == null || jackpot.MegaBingosRequired > highestJackpot.MegaBingosRequired)
                {
                    highestJackpot = jackpot;
                }
            }
        }

        return highestJackpot;
    }

    /// <summary>
    /// Wraps the tier's cherry amount in one fixed-quantity "tokens" reward. It uses the
    /// non-projected path of GetBingoCherryAmount, so quadruple multipliers depend on the
    /// investment.
    /// </summary>
    public List<Velrilix.Framework.Casual.Reward> GetMultibingoRewards(int tier, int totalCherryInvestment)
    {
        List<Velrilix.Framework.Casual.Reward> rewards = new List<Velrilix.Framework.Casual.Reward>();

        // cherries
        Velrilix.Framework.Casual.Reward cherryReward = new Velrilix.Framework.Casual.Reward("tokens");
        cherryReward.QuantityMin = cherryReward.QuantityMax = GetBingoCherryAmount(tier, totalCherryInvestment);
        cherryReward.NumRewardsMax = cherryReward.NumRewardsMin = 1;

        rewards.Add(cherryReward);
        return rewards;
    }

    // Fetches the maximum numbers of cards allowed for this stage
    // Includes server side debug change of NumberOfCalls
    public int GetMaxCards()
    {
        // When the environment debug override is on, the environment's MaxCards replaces the
        // stage's maximum.
        if (BingoPop.Get().BingoEnvironment.DebugOverrideNumberOfCalls)
            return BingoPop.Get().BingoEnvironment.MaxCards;

        else
            return m_stageData.m_maxNumberOfCards;
    }

    /// <summary>
    /// Counts configured puzzle entries only. It does not count repeats that come from an unlimited
    /// entry.
    /// </summary>
    public int GetTotalPuzzleCount()
    {
        if (puzzleRewards != null)
        {
            return puzzleRewards.Count;
        }
        return 0;
    }

    /// <summary>
    /// Converts a bingo count and a cherry investment into a payout. The investment is multiplied
    /// by the matching multiplier and then floored.
    /// </summary>
    public int GetBingoCherryAmount(int numBingos, int investment, bool projected=false)
    {
        float bingoValue = (float)investment;
        // For example, an investment of 100 with a single multiplier of 1.5 gives 150. A count of
        // 0 always gives 0.
        switch(numBingos)
        {
        case(0):
            bingoValue = 0.0f;
            break;
        case(1):
            bingoValue *= m_singleBingoMultiplier;
            break;
        case(2):
            bingoValue *= m_doubleBingoMultiplier;
            break;
        case(3):
            bingoValue *= m_tripleBingoMultiplier;
            break;
        case(4):
        // Every count outside 0 to 3, including counts above 4 and negative counts, lands here.
        default:        
            // The quadruple multiplier applies only when the investment reaches
            // quadrupleBingoUnlockCost, or when a projection is requested. Otherwise four or more
            // bingos pay as a triple.
            if (investment >= quadrupleBingoUnlockCost || projected)
            {
                bingoValue *= m_quadrupleBingoMultiplier;
            }
            else
            {
                bingoValue *= m_tripleBingoMultiplier;
            }
            break;
        }

        // Flooring drops fractions, so 2.5 times 3 gives 7.
        return (int)Mathf.Floor(bingoValue);
    }

    /// <summary>
    /// Returns 0 when postcards are hidden for this player. Otherwise it returns the base tile
    /// count plus the scaled interval rounded up.
    /// </summary>
    public int GetPostcardCount(int currentBetInterval)
    {
        if(ShouldShowPostcards())
        {
            // For example, a minimum of 1, interval 3 and an increment of 0.5 give 1 + ceil(1.5) =
            // 3.
            float numPostcardsPerbet = currentBetInterval * puzzlePerBetIncrementValue;
            return puzzleTilesPerBetMin + Mathf.CeilToInt(numPostcardsPerbet);
        }

        return 0;
    }

    /// <summary>
    /// Stages with zero or fewer tickets per tile have no gacha tiles at all.
    /// </summary>
    public int GetGachaTicketTileCount(int currentBetInterval)
    {
        if (gachaTicketsPerTile > 0)
        {
            // The whole expression is floored, so a minimum of 1.0 plus 3 × 0.4 gives 2.2, which
            // becomes 2.
            float numTicketsGained = gachaTilesPerBetMin + (currentBetInterval * gachaTilesPerBetIncrement);
            return Mathf.FloorToInt(numTicketsGained);
        }
        else
        {
            // this stage doesn't have ticket tiles
            return 0;
        }
    }
    
    /// <summary>
    /// BonusPet stages always scale the bet. SpecialObject stages scale only when they define
    /// increments. Every other rule set uses the flat m_cost.
    /// </summary>
    public bool DoesStageUseBetScaling()
    {
        if ((m_modeData.ruleSet == RDMode.GameMode.BonusPet) || 
            ((m_modeData.ruleSet == RDMode.GameMode.SpecialObject) && (betPerCardIncrements > 0)))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Cost per card for a bet interval. With a minimum of 10 and an increment value of 5, interval
    /// 2 costs 20, and the interval is ignored when bet scaling is off.
    /// </summary>
    protected int GetCherryCost(int currentBetInterval)
    {
        if (DoesStageUseBetScaling())
        {
            return betPerCardMin + (currentBetInterval * betPerCardIncrementValue);
        }
        else
        {
            return m_cost;
        }
    }

    /// <summary>
    /// Produces requestedAmount single unmerged-postcard rewards. Zero or a negative amount gives
    /// an empty list.
    /// </summary>
    public List<Velrilix.Framework.Casual.Reward> GetPostcardRewards(int requestedAmount)
    {
        Velrilix.Framework.Casual.Reward postcardReward = new Velrilix.Framework.Casual.Reward(UnmergedPuzzleName());
        postcardReward.NumRewardsMax = 1;
        postcardReward.NumRewardsMin = 1;
        postcardReward.QuantityMax = 1;
        postcardReward.QuantityMin = 1;

        List<Velrilix.Framework.Casual.Reward> rewards = new List<Velrilix.Framework.Casual.Reward>();
        // Each entry is a Clone of the template, not the same object added repeatedly.
        for (int i = 0; i < requestedAmount; ++i)
        {
            rewards.Add(postcardReward.Clone());
        }

        return rewards;
    }

    /// <summary>
    /// Produces requestedAmount single-tile rewards, each worth the stage's gachaTicketsPerTile
    /// tickets.
    /// </summary>
    public List<Velrilix.Framework.Casual.Reward> GetGachaRewards(int requestedAmount)
    {
        Velrilix.Framework.Casual.Reward gachaReward = new Velrilix.Framework.Casual.Reward("gacha_tickets");
        gachaReward.NumRewardsMax = 1;
        gachaReward.NumRewardsMin = 1;
        gachaReward.QuantityMax = m_stageData.gachaTicketsPerTile;
        gachaReward.QuantityMin = m_stageData.gachaTicketsPerTile;

        List<Velrilix.Framework.Casual.Reward> rewards = new List<Velrilix.Framework.Casual.Reward>();
        for (int i = 0; i < requestedAmount; ++i)
        {
            rewards.Add(gachaReward.Clone());
        }

        return rewards;
    }

    /// <summary>
    /// Builds at most one "cash" reward for a special bingo. The list is empty when the modified
    /// coin multiplier is exactly zero.
    /// </summary>
    public List<Velrilix.Framework.Casual.Reward> GetRewardForSingleSpecialBingo(int cherriesInvested)
    {
        List<Velrilix.Framework.Casual.Reward> rewards = new List<Velrilix.Framework.Casual.Reward>();
        if (rewardBingoCoinMultiplier != 0.0f)
        {
            Velrilix.Framework.Casual.Reward coinReward = new Velrilix.Framework.Casual.Reward("cash");
            // Coins are the multiplier times the cherries invested, floored, with a minimum of 1.
            // For example, 0.3 × 25 = 7.5 gives 7.
            coinReward.SetQuantity(Mathf.Max(1, Mathf.FloorToInt(rewardBingoCoinMultiplier * cherriesInvested)));

            if (BingoPop.Get() != null)
            {
                // An optional game setting caps the coins. A missing or empty setting leaves the
                // amount uncapped, and a non-numeric value makes Convert.ToInt32 throw.
                string strMaxCoinRewardForBingo = BingoPop.Get().gameSettings.GetString("MaxSingleBingoCoinReward");
                if (!string.IsNullOrEmpty(strMaxCoinRewardForBingo))
                {
                    int nMaxCoinRewardForBingo = System.Convert.ToInt32(strMaxCoinRewardForBingo);
                    if (coinReward.QuantityMin > nMaxCoinRewardForBingo)
                    {
                        coinReward.SetQuantity(nMaxCoinRewardForBingo);
                    }
                }
            }

            coinReward.NumRewardsMax = coinReward.NumRewardsMin = 1;
            rewards.Add(coinReward);
        }

        return rewards;
    }

    /// <summary>
    /// Decides whether the deluxe switch can be shown for this stage. The order of checks is level
    /// gate, feature flag, toggle target, already-deluxe, then completed-postcard count.
    /// </summary>
    public bool IsDeluxeToggleAvailable() 
    {
        // When the setting is absent, the default Int32.MaxValue keeps the gate closed unless the
        // player's level reaches that value.
        int level = BingoPop.Get().gameSettings.GetInt("deluxe_stages_level_gate", Int32.MaxValue);
        bool toggleAvailable = BingoPop.Get().features.GetValue("enable_deluxe_stages") && (BingoPop.Get().m_userProfiler.Level() >= level);
        if (!toggleAvailable || string.IsNullOrEmpty(deluxeToggleStageRef))
        {
            return false;
        }

        // A deluxe stage can always toggle back without meeting the star requirement.
        if (isDeluxe)
        {
            return true;
        }
        // A non-deluxe stage unlocks the toggle once its completed-puzzle inventory count reaches
        // deluxeUnlockStars.
        int completedPuzzleCount = BingoPop.Get().Inventory.QuantityOfItem(CompletedPuzzleName());
        return (completedPuzzleCount >= deluxeUnlockStars);
    }

    /// <summary>
    /// Uses the number of completed postcards as the index of the one in progress, and returns that
    /// entry's piece count.
    /// </summary>
    public int CurrentPostcardPieceCount()
    {
        int postcardCount = BingoPop.Get().Inventory.QuantityOfItem(CompletedPuzzleName());
        Bingo.ReferenceData.RDStage.PuzzleRewardData currentReward = GetCurrentPuzzleRewardForIndex(postcardCount);
        int piecesToAward = 0;
        // It returns 0 when no entry resolves, when the list is missing, or when the entry's
        // numPieces is zero or negative.
        if (currentReward != default(Bingo.ReferenceData.RDStage.PuzzleRewardData) && currentReward != null)
        {
            if (currentReward.numPieces > 0)
            {
                piecesToAward = currentReward.numPieces;
            }
        }

        return piecesToAward;
    }

    /// <summary>
    /// An empty path from both art and mode falls back to the generic rules screen prefab below.
    /// </summary>
    public GameObject RulesScreenPrefab()
    {
        if (!string.IsNullOrEmpty(rulesPrefabPath))
        {
            return Resources.Load<GameObject>(rulesPrefabPath);
        }

        return Resources.Load<GameObject>("Prefabs/LobbyView/Rules/GameRulesState");
    }

    /// <summary>
    /// Returns the daily bonus reward names unlocked by the current star count's reward level, in
    /// list order.
    /// </summary>
    public List<string> GetAllUnlockedSpecialObjectStarRewards()
    {
        List<string> specialObjectRewards = new List<string>();

        if(m_specialObjectData == null)
        {
            return specialObjectRewards;
        }

        int starCount = m_specialObjectData.GetStarCount();
        int unlockedRewardLevel = m_specialObjectData.GetRewardLevelForStarCount(starCount);
        for (int i = 0; i < unlockedRewardLevel; ++i)
        {
            // Levels beyond the length of m_dailyBonusReward add nothing. With level 5 and three
            // names, all three are returned.
            if (m_dailyBonusReward.Count > i)
            {
                specialObjectRewards.Add(m_dailyBonusReward[i]);
            }
        }

        return specialObjectRewards;
    }

    /// <summary>
    /// Public entry point for bet-dependent card cost. MaxBetPerCard and the jackpot check both go
    /// through it.
    /// </summary>
    public int CostPerCard(int currentBetInterval)
    {
        int costPerCard = GetCherryCost(currentBetInterval);
        return costPerCard;
    }

    /// <summary>
    /// Delegates to GetMultibingoRewards, treating the tier as the bingo count.
    /// </summary>
    public List<Velrilix.Framework.Casual.Reward> GetBingoTierRewards(int bingoTier, int cherryInvestment)
    {
        List<Velrilix.Framework.Casual.Reward> rewards = new List<Velrilix.Framework.Casual.Reward>();
        rewards = GetMultibingoRewards(bingoTier, cherryInvestment);
        return rewards;
    }

    /// <summary>
    /// Each unlock type reads a different source: player level, postcard stars counted across the
    /// stage's lobby, or nothing. Any other type logs a warning and reports locked.
    /// </summary>
    public bool IsStageUnlocked()
    {
        if (unlockType == RDStage.UnlockType.Level)
        {
            return (BingoPop.Get().Inventory.Level >= m_stageData.m_unlockValue);
        }
        else if (unlockType == RDStage.UnlockType.PostcardStarCount)
        {
            // Star-count unlocks compare with m_unlockValue, the same field that level unlocks
            // use.
            int starCount = BingoPop.Get().stages.GetPostcardStarCountForLobbyKey(m_stageData.lobbyKey);
            return (starCount >= m_unlockValue);
        }
        else if (unlockType == RDStage.UnlockType.AlwaysUnlocked)
        {
            return true;
        }
        else
        {
            Debug.Log(String.Concat("Warning: invalid unlockType of ", unlockType, " on ", stageRef));
            return false;
        }
    }

    /// <summary>
    /// Returns one "xp" reward. Its quantity comes from m_baseDaubXpReward alone, whatever bet is
    /// passed.
    /// </summary>
    public List<Velrilix.Framework.Casual.Reward> GetCellRewardTiles(int currentBetPerCard)
    {
        List<Velrilix.Framework.Casual.Reward> celRewardProgressive = new List<Velrilix.Framework.Casual.Reward>();
        Velrilix.Framework.Casual.Reward reward = new Velrilix.Framework.Casual.Reward("xp");
        reward.SetQuantity(m_baseDaubXpReward);
        reward.SetNumRewards(1);
        celRewardProgressive.Add(reward);
        return celRewardProgressive;
    }

    /// <summary>
    /// Returns the stage's bet-modified reward tiles, or an empty list when the stage has no tile
    /// group.
    /// </summary>
    public List<Velrilix.Framework.Casual.Reward> GetRewardTiles(int currentBetPerCard, bool forPowerups)
    {
        Velrilix.Framework.Casual.RewardGroup group = GetModifiedStageRewardGroup(currentBetPerCard);
        if (group != null)
        {
            if (!forPowerups)
            {
                // For normal tiles, rewards with NumRewardsMax of zero or less are removed.
                // Iterating backwards keeps RemoveAt from shifting entries not yet visited.
                // Powerup requests keep them, so a powerup can still find such a tile.
                for (int rewardIndex = group.Rewards.Count - 1; rewardIndex >= 0; --rewardIndex)
                {
                    Velrilix.Framework.Casual.Reward reward = group.Rewards[rewardIndex];
                    if (reward.NumRewardsMax <= 0)
                    {
                        group.Rewards.RemoveAt(rewardIndex);
                    }
                }
            }
            return group.Rewards;
        }
        return new List<Velrilix.Framework.Casual.Reward>();
    }

    /// <summary>
    /// Maps three powerup names to the item they pay ("tokens", "cash" or "xp"). Any other name
    /// returns null.
    /// </summary>
    public Velrilix.Framework.Casual.Reward GetRewardTileForPowerup(string powerupName, int currentBetPerCard)
    {
        switch(powerupName)
        {
            case("bonus_cherry_tile"):
                return GetRewardTileForItem("tokens", currentBetPerCard, true);
            case("bonus_coin_tile"):
                return GetRewardTileForItem("cash", currentBetPerCard, true);
            case("bonus_xp_tile"):
                return GetRewardTileForItem("xp", currentBetPerCard, true);
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns the first tile whose item name matches exactly, or null.
    /// </summary>
    public Velrilix.Framework.Casual.Reward GetRewardTileForItem(string item, int currentBetPerCard, bool forPowerup)
    {
        List<Velrilix.Framework.Casual.Reward> rewards = GetRewardTiles(currentBetPerCard, forPowerup);

        foreach(Velrilix.Framework.Casual.Reward reward in rewards)
        {
            if (item == reward.ItemName)
            {
                return reward;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null when the stage names no reward tile group. Otherwise each reward in the
    /// resolved group is passed through ModifyReward for this bet.
    /// </summary>
    public Velrilix.Framework.Casual.RewardGroup GetModifiedStageRewardGroup(int currentBetPerCard)
    {
        if (String.IsNullOrEmpty(m_stageData.rewardTileGroup))
        {
            return null;
        }

        RewardGroup group = BingoPop.Get().m_rewardGroups.GetRewardGroup(m_stageData.rewardTileGroup);
        // Each slot receives ModifyReward's return value, which is the same reward object with
        // bet-based cost added to its quantities.
        for (int rewardIndex = group.Rewards.Count - 1; rewardIndex >= 0; --rewardIndex)
        {
            Velrilix.Framework.Casual.Reward reward = group.Rewards[rewardIndex];
            group.Rewards[rewardIndex] = ModifyReward(reward, currentBetPerCard);
        }

        return group;
    }

    /// <summary>
    /// Starts from a reward built with zero in both quantity arguments, so the result carries only
    /// the bet-derived amount. For example, "cash" at a bet of 20 with a 0.25 coin multiplier gives
    /// 5.
    /// </summary>
    public Velrilix.Framework.Casual.Reward GetModifiedStageReward(string item, int currentBetPerCard)
    {
        Velrilix.Framework.Casual.Reward reward = new Velrilix.Framework.Casual.Reward(item, 0, 0, 1, 1, 1f);
        return ModifyReward(reward, currentBetPerCard);
    }

    /// <summary>
    /// Adds a bet-proportional amount to both quantity bounds. Only "tokens" and "cash" are scaled;
    /// other items get 0 added.
    /// </summary>
    private Velrilix.Framework.Casual.Reward ModifyReward(Velrilix.Framework.Casual.Reward reward, int currentBetPerCard)
    {
        float betPerCard = currentBetPerCard;
        int cost = 0;
        if (reward.ItemName == "tokens")
        {
            // Rounds up, so a bet of 15 with a multiplier of 0.3 adds ceil(4.5) = 5.
            cost = (int)Mathf.Ceil((float)betPerCard * cherryTileMultiplierPerCardCost);
        }
        else if (reward.ItemName == "cash")
        {
            cost = (int)Mathf.Ceil((float)betPerCard * coinTileMultiplierPerCardCost);
        }
        reward.QuantityMax += cost;
        reward.QuantityMin += cost;
        return reward;
    }

    /// <summary>
    /// Builds 12 single-reward snack cells. Each cell's amount is the per-cell share of the stage
    /// snack total, varied randomly by up to 20 percent either way.
    /// </summary>
    public List<List<BPCardCellReward>> GetSnacksForStage(int cherriesPerCard)
    {
        float variance = 0.2f;
        int numSnacksRewards = 12;
        // The stage total is snacks per cherry times cherries per card, rounded. For example, 2.5
        // × 10 = 25.
        int minSnackQuantity = Mathf.RoundToInt(snacksPerCherry * cherriesPerCard);
        string snacksImagePath = InventoryHelper.GetInventoryItemSpritePath("pet_snacks", false);
        List<List<BPCardCellReward>> snackRewards = new List<List<BPCardCellReward>>();
        
        for (int i = 0; i < numSnacksRewards; ++i)
        {
            // The total is split with integer division before the random factor applies. For 25
            // snacks, 25/12 is 2, and 2 × (0.8 to 1.2) rounds to 2. Totals below 12 give 0 for
            // every cell.
            int quantity = Mathf.RoundToInt((minSnackQuantity/numSnacksRewards) * (1+UnityEngine.Random.Range(-variance, variance)));
            Velrilix.Framework.Casual.Reward snackReward = new Velrilix.Framework.Casual.Reward("pet_snacks", quantity, quantity, 1, 1, 1f);
            BPCardCellReward cellReward = new BPCardCellReward(snackReward, snacksImagePath, "Snack", "Snacks", snacksImagePath, snacksImagePath, EBPRewardType.StageTile);
            // These cells are marked hidden on the card.
            cellReward.hideOnCard = true;
            List<BPCardCellReward> cellRewardList = new List<BPCardCellReward>();
            cellRewardList.Add(cellReward);
            snackRewards.Add(cellRewardList);
        }

        return snackRewards;
    }

    /// <summary>
    /// Returns the user's active dauber. Nothing in it depends on this stage.
    /// </summary>
    [System.Obsolete]
    public DauberStyle GetDauberStyle()
    {
        return BingoPop.Get().userController.GetActiveDauber();
    }

    /*
     * Treasure Map Stuff
     */
    public Bingo.ReferenceData.RDStage.MapTierData GetMapTierData(int tier)
    {
        // Returns the first configured entry for the tier. Tiers with no entry get a new record
        // sized by defaultMapSize and no reward name.
        foreach (Bingo.ReferenceData.RDStage.MapTierData mapData in mapTiers)
        {
            if (mapData.tier == tier)
            {
                return mapData;
            }
        }

        return new Bingo.ReferenceData.RDStage.MapTierData() { tier = tier, numPieces = defaultMapSize };
    }

    /// <summary>
    /// Produces an item-to-quantity transaction for finishing a map tier, either one named reward
    /// or a roll of the default map reward group.
    /// </summary>
    public Dictionary<string, int> GetMapRewardTransaction(int tier)
    {
        Dictionary<string, int> outcomeTransaction = new Dictionary<string, int>();
        RewardGroup defaultRewardGroup = BingoPop.Get().m_rewardGroups.GetRewardGroup(defaultMapRewardGroup);

        // A matching tier with a reward name grants that one item once. A matching tier without a
        // name rolls the default group. Only the first matching tier is used.
        foreach (Bingo.ReferenceData.RDStage.MapTierData mapData in mapTiers)
        {
            if (mapData.tier == tier)
            {
                if (string.IsNullOrEmpty(mapData.rewardName))
                {
                    List<Velrilix.Framework.Casual.Reward> rewards = defaultRewardGroup.GetRewards(BingoPop.Get().Inventory);
                    if (rewards != null)
                    {
                        foreach (Velrilix.Framework.Casual.Reward reward in rewards)
                        {
                            outcomeTransaction.Add(reward.ItemName, reward.GetQuantity());
                        }
                    }
                }
                else
                {
                    // Dictionary.Add throws on a repeated key, so a rolled group returning the
                    // same item twice would fail in either branch.
                    outcomeTransaction.Add(mapData.rewardName, 1);
                }
                return outcomeTransaction;
            }
        }

        // Tiers without an entry fall back to a roll of the default group, like unnamed tiers.
        List<Velrilix.Framework.Casual.Reward> outcomeRewards = defaultRewardGroup.GetRewards(BingoPop.Get().Inventory);
        if (outcomeRewards != null)
        {
            foreach (Velrilix.Framework.Casual.Reward reward in outcomeRewards)
            {
                outcomeTransaction.Add(reward.ItemName, reward.GetQuantity());
            }
        }
        return outcomeTransaction;
    }

    /// <summary>
    /// Pieces still waiting to merge, worked out from the number of completed map tiers and the
    /// merged-piece count in inventory.
    /// </summary>
    public int GetCurrentMapProgress()
    {
        // figure out how many pieces in total
        int tierCompleted = BingoPop.Get().Inventory.QuantityOfItem(ItemConstants.TreasureMap.Complete(stageRef));
        int piecesMerged = BingoPop.Get().Inventory.QuantityOfItem(ItemConstants.TreasureMap.Merged(stageRef));

        int totalPieces = 0;
        // Sums the sizes of every tier up to and including the completed count, which covers the
        // tier in progress. With 1 tier complete, tier sizes of 5 and 8, and 9 pieces merged, the
        // result is 13 − 9 = 4.
        for (int i = 0; i <= tierCompleted; ++i)
        {
            RDStage.MapTierData pieceData = GetMapTierData(i);
            totalPieces += pieceData.numPieces;
        }

        int piecesToMerge = totalPieces - piecesMerged;
        return piecesToMerge;
    }

    /// <summary>
    /// Order of choice: the mode's daub sounds (a random pick under the daubers folder), then the
    /// user's dauber sound path unless it contains "/Default", then a random clip from the default
    /// dauber folder.
    /// </summary>
    public string GetDaubSound()
    {
        if (daubSounds.Count > 0)
        {
            return "Audio/Game/Daubers/" + daubSounds[UnityEngine.Random.Range(0, daubSounds.Count)];
        }

        // Use the User controller to return back a string of the proper path
        string path = BingoPop.Get().userController.GetDaubSoundPath();

        // Check to see if this is the default path, if it is fetch the random from select from the sound dir.
        if (path != null && !path.Contains("/Default"))
            return path;

        // Used when the user path is null or points at the default set.
        var soundClips = BingoPop.Get().Resources.GetAssetPathsMatching("Audio/Game/Daubers/Default/");
        return soundClips[UnityEngine.Random.Range(0, soundClips.Count)];
    }

    /// <summary>
    /// Returns a random mode transform sound as stored, without a folder prefix, or an empty string
    /// when none is configured.
    /// </summary>
    public string GetDaubTransformSoundPath()
    {
        if(m_modeData.daubTransformSounds.Count > 0)
        {
            return m_modeData.daubTransformSounds[UnityEngine.Random.Range(0, m_modeData.daubTransformSounds.Count)];
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// The obsolete sound path getters below pick with Random.Range, which excludes its integer
    /// upper bound. Each assumes its list has at least one entry.
    /// </summary>
    [System.Obsolete]
    public string GetCountDownSoundPath()
    {
        return "Audio/Game/Countdown/" + m_modeData.countdownSounds[UnityEngine.Random.Range(0, m_modeData.countdownSounds.Count)];
    }

    [System.Obsolete]
    public string GetRoundStartSound()
    {
        return "Audio/Game/Stages/Themes/" + m_stageData.reference + "/onEnterGame";
    }

    [System.Obsolete]
    public string GetGoodBingoSoundPath(int cardIndex)
    {
        return "Audio/Game/BingoGood/" + m_modeData.bingoGoodSounds[UnityEngine.Random.Range(0, m_modeData.bingoGoodSounds.Count)];
    }

    [System.Obsolete]
    public string GetBadBingoSoundPath(int cardIndex)
    {
        return "Audio/Game/BingoBad/" + m_modeData.bingoBadSounds[UnityEngine.Random.Range(0, m_modeData.bingoBadSounds.Count)];
    }
    
    /// <summary>
    /// Maps the stage's voice prefix to a caller localization key. Unknown prefixes use the default
    /// caller key that FallbackLocalizedVoiceKey also returns.
    /// </summary>
    [System.Obsolete]
    public string LocalizedVoiceKey
    {
        get
        {
            switch (m_stageData.voicePrefix)
            {
            case ("zenMan1"):
                return "Caller.zenMan1";

            case ("man1"):
                return "Caller.man1";

            case ("man2"):
                return "Caller.man2";

            case ("man3"):
                return "Caller.man3";

            case ("woman1"):
                return "Caller.woman1";

            case ("woman2"):
                return "Caller.woman2";

            default:
                return "Caller.default";
            }
        }
    }
    
    /// <summary>
    /// Second-stage key used by OnLocalizedCallSoundLoaded when the stage voice has no clip.
    /// </summary>
    [System.Obsolete]
    public string FallbackLocalizedVoiceKey
    {
        get
        {
            return "Caller.default";
        }
    }

    [System.Obsolete]
    public float VoiceFlavourProbability()
    {
        return 0.05f;
    }

    /// <summary>
    /// Starts a three-stage lookup for a ball call: first the stage voice's localized clip, then
    /// the default caller's localized clip, then a Resources clip from GetFallbackCallerVoice.
    /// </summary>
    [System.Obsolete]
    public void PlayCallerSoundForBall(int column, int number)
    {
        string titleLetter = "B";
        // Columns 1 to 4 map to I, N, G and O. Column 0 and any other value map to B.
        switch (column)
        {
        case(0):
        default:
            titleLetter = "B";
            break;
        case(1):
            titleLetter = "I";
            break;
        case(2):
            titleLetter = "N";
            break;
        case(3):
            titleLetter = "G";
            break;
        case(4):
            titleLetter = "O";
            break;
        }

        // Builds keys such as "Caller.man1.G52" for column 3, number 52, with a man1 voice prefix.
        string localizedKeyPath = string.Format("{0}.{1}{2}", LocalizedVoiceKey, titleLetter, number.ToString());
        // These two fields must be set before the asynchronous load starts, because the fallback
        // callbacks read them to rebuild keys.
        lastBallTitleSoundHack = titleLetter;
        lastBallNumberSoundHack = number.ToString();
        string localizedCallerSoundPath = CasualGame.Get().m_localization.TranslateString(localizedKeyPath);

        // Load the sound from the correct sound bank
        BingoPop.Get().Resources.LoadAudioClip(localizedCallerSoundPath, OnLocalizedCallSoundLoaded);
    }

    /// <summary>
    /// A successful load plays the clip. A failed one retries with the default caller key for the
    /// same stored ball.
    /// </summary>
    [System.Obsolete]
    private void OnLocalizedCallSoundLoaded(bool success, AudioClip clip)
    {
        // If we have a localized sound, play that,
        if (success)
        {
            PlayBingoCallerSound(success, clip);
        }
        // otherwise try the fallback
        else
        {
            string localizedKeyPath = string.Format("{0}.{1}{2}", FallbackLocalizedVoiceKey, lastBallTitleSoundHack, lastBallNumberSoundHack);
            string localizedCallerSoundPath = CasualGame.Get().m_localization.TranslateString(localizedKeyPath);
            BingoPop.Get().Resources.LoadAudioClip(localizedCallerSoundPath, OnLocalizedFallbackSoundLoaded);
        }
    }

    [System.Obsolete]
    public string GetFallbackMusicTrack()
    {
        return "Assets/Resources/Audio/Music/RoundBG3";
    }
    
    /// <summary>
    /// Picks a random stage music track, stripped to its file name under the music folder, or the
    /// fixed fallback track when the stage lists none.
    /// </summary>
    [System.Obsolete]
    public string GetBackgroundMusicPath()
    {
        bool playFallbackMusic = UnityEngine.Random.Range(0, 100) > 50 ? true : false;
        if (musicTracks.Count > 0)
        {
            return "Assets/Resources/Audio/Music/" + Path.GetFileNameWithoutExtension(musicTracks[UnityEngine.Random.Range(0, musicTracks.Count)]);
        }
        else
        {
            return GetFallbackMusicTrack();
        }
    }

    /// <summary>
    /// Base of the final Resources fallback. OnLocalizedFallbackSoundLoaded appends "-", the letter
    /// and the number.
    /// </summary>
    [System.Obsolete]
    public string GetFallbackCallerVoice()
    {
        return "Audio/Voices/Localized/en/default/default";
    }

    /// <summary>
    /// One bet increment above the minimum. A minimum of 10 with an increment of 5 gives 15.
    /// </summary>
    public int MinBetForPostcard()
    {
        return m_stageData.betPerCardMin + m_stageData.betPerCardIncrementValue;
    }
    /// <summary>
    /// Cost at the highest bet interval. With a minimum of 10, 4 increments and a value of 5, the
    /// result is 30, or m_cost when bet scaling is off.
    /// </summary>
    public int MaxBetPerCard()
    {
        return CostPerCard(m_stageData.betPerCardIncrements);
    }

    /// <summary>
    /// Total pieces in all postcards before the given index. Piece counts of 4, 6 and 8 give 10 for
    /// index 2.
    /// </summary>
    public int GetTotalPieceCountForPuzzle(int index)
    {
        int pieceCount = 0;
        for (int i = 0; i < index; i++)
        {
            // Stops at the configured puzzle count, so indexes past the end count unlimited
            // entries no more than once each. Index 5 with three puzzles gives 18.
            if (i >= GetTotalPuzzleCount())
            {
                break;
            }
            RDStage.PuzzleRewardData puzzleData = GetCurrentPuzzleRewardForIndex(i);
            if (puzzleData != null)
            {
                pieceCount += puzzleData.numPieces;
            }
        }
        return pieceCount;
    }

    /// <summary>
    /// Returns the entry at the index while it is in range. Past the end it returns the first entry
    /// marked unlimited, or the type's default when there is none. It returns null when the list is
    /// missing.
    /// </summary>
    public RDStage.PuzzleRewardData GetCurrentPuzzleRewardForIndex(int index)
    {
        if (m_stageData.puzzleRewards == null)
        {
            return null;
        }
        // A negative index passes this test, and the list indexer then throws.
        if (index < m_stageData.puzzleRewards.Count)
        {
            return m_stageData.puzzleRewards[index];
        }
        else
        {
            // Check to see if there is an 'unlimited' reward attached to the stage
            RDStage.PuzzleRewardData unlimitedReward = default(RDStage.PuzzleRewardData);
            foreach (RDStage.PuzzleRewardData data in m_stageData.puzzleRewards)
            {
                if (data.unlimited)
                {
                    unlimitedReward = data;
                    break;
                }
            }

            return unlimitedReward;
        }
    }

    /// <summary>
    /// Auto-daub begins once the card count reaches the stage threshold, inclusive.
    /// </summary>
    public bool IsAutoDaub(int numCards)
    {
        return numCards >= m_stageData.autoDaubThreshold;
    }

    /// <summary>
    /// Uses the auto-daub interval when auto-daub applies and the normal interval otherwise. A
    /// 1.5-second interval counts as fast, and exactly 2.0 does not.
    /// </summary>
    public bool IsFastCall(int numCards)
    {
        if (IsAutoDaub(numCards))
            return m_modeData.autodaubCallInterval < FAST_CALL_THRESHOLD;
        else
            return m_modeData.callInterval < FAST_CALL_THRESHOLD;
    }

    public string ExtraCallsTopBarIcon()
    { 
        return "Sprites/Icons/TopBar/iconTopBar3More"; 
    }

    /// <summary>
    /// Loads from the mode's path on every call and returns null when nothing is found at that
    /// path.
    /// </summary>
    public GameObject NotificationIconPrefab()
    {
        GameObject iconPrefab = Resources.Load<GameObject>(m_modeData.notificationIconPrefabPath);
        return iconPrefab;
    }
    
    /// <summary>
    /// Hidden only for level-unlocked stages the player has not reached yet. Every other unlock
    /// type always shows postcards.
    /// </summary>
    public bool ShouldShowPostcards()
    {
        if (m_stageData.unlockType == RDStage.UnlockType.Level &&
            BingoPop.Get().Inventory.Level < m_stageData.m_unlockValue)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A stage with no puzzle rewards has a total of 0, so it always reports complete.
    /// </summary>
    public bool ArePuzzlesCompleted()
    {
        // Check to see if the total completion is fulfilled
        int completedPuzzles = BingoPop.Get().Inventory.QuantityOfItem(CompletedPuzzleName());
        if (completedPuzzles >= GetTotalPuzzleCount())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A successful load plays the clip. On failure, a clip is loaded synchronously from Resources
    /// using the stored ball, and only a log line is written if that also fails.
    /// </summary>
    [System.Obsolete]
    private void OnLocalizedFallbackSoundLoaded(bool success, AudioClip clip)
    {
        // if it succeeded in loading, passthrough
        if (success)
        {
            PlayBingoCallerSound(success, clip);
        }
        else
        {
            // if it failed, fall back onto the sound
            string localizedBingoCallerSoundPath = string.Format("{0}-{1}{2}", GetFallbackCallerVoice(), lastBallTitleSoundHack, lastBallNumberSoundHack);
            // This last attempt does not go through the localization or asset bundle loader.
            AudioClip localizedCallerSound = Resources.Load<AudioClip>(localizedBingoCallerSoundPath);
            if (localizedCallerSound != null)
            {
                PlayBingoCallerSound(true, localizedCallerSound);
            }
            else
            {
                Debug.Log("PlayCallerSoundForBall: AudioClip not found!");
            }
        }
    }

    /// <summary>
    /// Plays only successful loads, routing them through the caller sound category.
    /// </summary>
    [System.Obsolete]
    void PlayBingoCallerSound(bool success, AudioClip clip)
    {
        if (success)
        {
            BingoPop.Get().audioManager.PlaySound(clip, SoundCategory.BingoCaller);
        }
    }

    /// <summary>
    /// A stage with no asset bundle needs no download and is always ready.
    /// </summary>
    public bool IsPackageReady()
    {
        if (string.IsNullOrEmpty(assetBundle))
        {
            return true;
        }
        else
        {
            return BingoPop.Get().m_assetController.IsBundleDownloaded(assetBundle);
        }
    }
    /// <summary>
    /// Treats an empty stage reference as cached. Otherwise it asks whether the stage's asset
    /// bundle is cached.
    /// </summary>
    public bool IsPackageCached()
    {
        if (string.IsNullOrEmpty(stageRef))
        {
            return true;
        }
        else
        {
            return BingoPop.Get().m_assetController.IsBundleCached(assetBundle);
        }
    }

    /// <summary>
    /// Returns 1.0 for non-special stages, so multiplying by it leaves payouts unchanged.
    /// </summary>
    public float GetSpecialObjectPayoutModifier()
    {
        return (m_specialObjectData != null) ? m_specialObjectData.itemPayoutQuantityModifier : 1.0f;
    }

    /// <summary>
    /// The three obsolete multi-bingo getters below return list entries as stored, without a folder
    /// prefix, unlike the good and bad bingo paths above.
    /// </summary>
    [System.Obsolete]
    public string GetDoubleBingoSoundPath(int cardIndex)
    {
        return doubleBingoSounds[UnityEngine.Random.Range(0, doubleBingoSounds.Count)];
    }

    [System.Obsolete]
    public string GetTripleBingoSoundPath(int cardIndex)
    {
        return tripleBingoSounds[UnityEngine.Random.Range(0, tripleBingoSounds.Count)];
    }

    [System.Obsolete]
    public string GetQuadrupleBingoSoundPath(int cardIndex)
    {
        return megaBingoSounds[UnityEngine.Random.Range(0, megaBingoSounds.Count)];
    }

    /// <summary>
    /// Builds a fixed bundle path from the stage reference. It does not read cardBackground from
    /// the stage art.
    /// </summary>
    [System.Obsolete]
    public string GetCardBackgroundSpritePath()
    {
        return "Assets/Bundles/Auto/Sprites/Stages/Themes/" + stageRef + "/bingoCard1Background.png";
    }
}

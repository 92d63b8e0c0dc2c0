/*
 * Builds and caches Stage objects from the stage table, joined with their mode, quick daub config,
 * special config, art, modifier group and jackpots. It also answers lobby and unlock questions
 * over the enabled stages. GetEnabledStages goes through GetStage, so the queries below share the
 * same cached objects. Unlocking compares the player's level, or the postcard star sum for the
 * stage's lobby key, against the stage's unlock value.
 */
#region using

using UnityEngine;

using System;
using System.Collections.Generic;
using Velrilix.Framework;
using Velrilix.Library;
using Velrilix.Library.ReferenceData;
using Velrilix.Framework.Casual;
using Bingo.ReferenceData;

#endregion

public class Stages : DepotController
{
    /// <summary>
    /// Keyed by stage reference; GetStage returns an entry from here before touching any table.
    /// </summary>
    private Dictionary<string, Stage> m_cachedStages = new Dictionary<string, Stage>();

    public Stages(BPDataStoreController controller) : base(controller)
    {

    }

    /// <summary>
    /// Each table accessor re-reads the data store on every access.
    /// </summary>
    private DepotEntity<RDStage> m_Stages { get { return ((BPDataStoreController)m_dataStoreController).Data.M29_Stages; } }
    private DepotEntity<RDMode> m_Modes { get { return ((BPDataStoreController)m_dataStoreController).Data.M27_Modes; } }
    private DepotEntity<RDStageArt> m_StageArt { get { return ((BPDataStoreController)m_dataStoreController).Data.StageArt; } }
    private DepotEntity<RDSpecialStageConfig> m_SpecialConfigs { get { return ((BPDataStoreController)m_dataStoreController).Data.M25_SpecialStageConfigs; } }
    private DepotEntity<RDQuickDaubConfig> m_QuickDaubConfigs { get { return ((BPDataStoreController)m_dataStoreController).Data.QuickDaubConfigs; } }
    private DepotEntity<RDStageModifierGroup> m_StageModifierGroups { get { return ((BPDataStoreController)m_dataStoreController).Data.M29_StageModifierGroups; } }
    private DepotEntity<RDJackpot> m_Jackpots { get { return ((BPDataStoreController)m_dataStoreController).Data.M25_JackpotEvents; } }

    public int GetPostcardStarCountForLobbyKey(RDStage.LobbyKey lobbyKey)
    {
        var starCount = 0;
        var stages = GetEnabledStages();

        foreach(Stage stage in stages)
        {
            if (stage.lobbyKey == lobbyKey)
            {
                var postcardQuantity = BingoPop.Get().Inventory.QuantityOfItem(stage.CompletedPuzzleName());
                
                // Each stage contributes its completed-puzzle item count capped at its puzzle
                // total, e.g. 7 postcards on a 5-puzzle stage plus 1 on a 3-puzzle stage gives 6.
                starCount += Mathf.Min(postcardQuantity, stage.GetTotalPuzzleCount());
            }
        }

        return starCount;
    }

    public List<RDStage.LobbyKey> GetAllLobbyKeys(RDStage.LobbyKey excludedLobbyKey)
    {
        var result = new List<RDStage.LobbyKey>();

        if (m_Stages == null)
        {
            Debug.LogError("Stages touched too early!");
            return result;
        }

        var documents = m_Stages.GetDocuments();

        foreach (var doc in documents)
        {
            // Keys are distinct and in first-seen document order, leaving out the excluded key and
            // None; disabled stages are included because documents are read directly.
            if (doc.lobbyKey != excludedLobbyKey && doc.lobbyKey != RDStage.LobbyKey.None && !result.Contains(doc.lobbyKey))
            {
                result.Add(doc.lobbyKey);
            }
        }

        return result;
    }

    public Stage GetUnlockStageForLobbyKey(RDStage.LobbyKey lobbyKey)
    {
        var stages = GetEnabledStages();

        foreach (Stage stage in stages)
        {
            // Returns the first enabled stage of the lobby flagged as its unlocker, or null.
            if (stage.lobbyKey == lobbyKey && stage.unlocksLobby == true)
            {
                return stage;
            }
        }

        return null;
    }

    /// <summary>
    /// Passing LobbyKey.None or LobbyKey.All returns every enabled stage rather than only the stages
    /// whose key is the one passed.
    /// </summary>
    public List<Stage> AllStages(RDStage.LobbyKey lobbyKey)
    {
        var result = new List<Stage>();
        var stages = GetEnabledStages();

        foreach (Stage stage in stages)
        {
            if (stage.lobbyKey == lobbyKey || lobbyKey == RDStage.LobbyKey.None || lobbyKey == RDStage.LobbyKey.All)
            {
                result.Add(stage);
            }
        }

        return result;
    }

    public bool IsStageUnlocked(RDStage stageData)
    {
        if (stageData.unlockType == RDStage.UnlockType.Level)
        {
            // Level unlocks compare the inventory level with the unlock value, e.g. level 12
            // against 10 is unlocked.
            return (BingoPop.Get().Inventory.Level >= stageData.m_unlockValue);
        }
        else if (stageData.unlockType == RDStage.UnlockType.PostcardStarCount)
        {
            // Star unlocks sum postcard stars over every enabled stage sharing this stage's lobby
            // key, including this stage.
            var starCount = BingoPop.Get().stages.GetPostcardStarCountForLobbyKey(stageData.lobbyKey);
            
            return (starCount >= stageData.m_unlockValue);
        }
        else if (stageData.unlockType == RDStage.UnlockType.AlwaysUnlocked)
        {
            return true;
        }
        else
        {
            // An unhandled unlock type logs a warning and counts as locked.
            Debug.Log("Warning: invalid unlockType of " + stageData.unlockType + " on " + stageData.reference);

            return false;
        }
    }

    public List<Stage> GetSortedActiveEventHudStages()
    {
        var result = new List<Stage>();
        Stage firstAvailableWeightedStage = null;
        var eventStages = GetEnabledStages();

        foreach (Stage s in eventStages)
        {
            // Keeps the first unlocked stage in document order; the list holds at most that one
            // stage and is empty when none is unlocked.
            if (s.IsStageUnlocked() && firstAvailableWeightedStage == null)
            {
                firstAvailableWeightedStage = s;
            }
        }

        if (firstAvailableWeightedStage != null)
        {
            result.Add(firstAvailableWeightedStage);
        }

        return result;
    }

    public Stage GetStage(string reference)
    {
        if (String.IsNullOrEmpty(reference)) { return null; }

        // Cached stages return before the data lookup. A reference with no document logs an error
        // and returns null without caching, so it is looked up again next time.
        if (m_cachedStages.ContainsKey(reference)) { return m_cachedStages[reference]; }

        var stageData = m_Stages.Get(reference);

        if (stageData == null)
        {
            Debug.LogError("Error finding stage: " + reference);
            return null;
        }

        var modeData = m_Modes.Get(stageData.modeKey);
        RDQuickDaubConfig quickDaubConfig = null;
        var stageModifierGroupData = m_StageModifierGroups.Get(stageData.stageModifierGroupReference);

        // A stage without a mode is still built, with a null mode and no quick daub config.
        if (modeData == null)
        {
            Debug.LogError("Stage without a mode! " + reference);
        }
        else
        {
            quickDaubConfig = m_QuickDaubConfigs.Get(modeData.quickDaubConfigReference);
        }

        var specialConfig = m_SpecialConfigs.Get(stageData.specialStageConfig);

        var stageArt = m_StageArt.Get(stageData.m_stageArtReference);

        var jackpots = new List<Jackpot>();
        // Bet per card is the minimum plus the increment value times the increments, e.g. 10 + 5 *
        // 4 = 30, and feeds the jackpot payouts.
        var currentBetPerCard = stageData.betPerCardMin + (stageData.betPerCardIncrementValue * stageData.betPerCardIncrements);

        foreach (var jackpotRef in stageData.m_jackpotReferences)
        {
            var jackpotData = m_Jackpots.Get(jackpotRef);
            // Jackpot references with no document are skipped.
            if (jackpotData != null)
            {
                var jackpot = new Jackpot(jackpotData);
                // Payout values need the mode's multiplier, so they are only calculated when the
                // stage has a mode.
                if (modeData != null)
                {
                    jackpot.CalculatePayoutValues(currentBetPerCard, modeData.m_quadrupleBingoMultiplier);
                }
                jackpots.Add(jackpot);
            }
        }

        var stage = new Stage(modeData, stageData, stageArt, specialConfig, quickDaubConfig, stageModifierGroupData, jackpots);

        m_cachedStages.Add(reference, stage);

        return stage;
    }

    public Stage GetHighestPlayableStage(int level)
    {
        Stage stage = null;
        var stages = AllStages(RDStage.LobbyKey.CommonLobby);
        // Sorted ascending by unlock value so the walk stops at the first stage above the level.
        // Values 1, 5 and 12 at level 8 return the stage with 5; the result is null if the first
        // already exceeds the level or there are no stages.
        stages.Sort((x, y) => { return x.m_unlockValue.CompareTo(y.m_unlockValue); });

        foreach (Stage s in stages)
        {
            if (s.m_unlockValue <= level)
            {
                stage = s;
            }
            else
            {
                break;
            }
        }

        return stage;
    }

    public List<Stage> GetEnabledStages()
    {
        var results = new List<Stage>();
        var documents = m_Stages.GetDocuments();

        foreach (var doc in documents)
        {
            if (doc.enabled)
            {
                // Goes through GetStage so enabled stages come from the cache, in document order.
                results.Add(GetStage(doc.reference));
            }
        }

        return results;
    }

    public Stage GetStageIfEnabled(string stageRef)
    {
        var stageData = m_Stages.Get(stageRef);

        // Unknown or disabled references give null without logging.
        if(stageData != null && stageData.enabled)
        {
            return GetStage(stageData.reference);
        }

        return null;
    }

    public void HandleStageAchievement(Stage data)
    {
        // Reports only when that settings flag is false, the local user is authenticated and the
        // stage has an achievement id; 100.0 marks full progress through Unity's Social API, with
        // no callback.
        if (!VelrilixSettings.BuildPlatformAmazon)
        {
            if (UnityEngine.Social.localUser.authenticated)
            {
                if (!String.IsNullOrEmpty(data.achievementID))
                {
                    UnityEngine.Social.ReportProgress(data.achievementID, 100.0, null);
                }
            }
        }
    }
}

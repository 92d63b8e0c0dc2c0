/*
 * Saves the setup of a bingo round to an encrypted file and rebuilds it later so the round can
 * resume. SaveGameLogicConfig writes the round, bet, card count, stage, powerup names, seed, build
 * version and user ID as JSON. LoadSavedDataFromDisk reads the file back, rejects it on a build,
 * user or stage mismatch, keeps the result as pending data, and starts the stage download if
 * needed. LoadDataIntoCurrentGameLogicConfig then turns the pending data into the current game
 * config and clears it, and StartResumedGame starts the flow for the stage's rule set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Bingo.ReferenceData;
using BingoPopGame;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Velrilix.Core;
using Velrilix.Core.Extensions;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Bingo;


public class ResumeGameController : VelrilixController
{
    /// <summary>
    /// Save and load both read their key names from here, so the two sides always agree on each
    /// key.
    /// </summary>
    class JSONKeys
    {
        public static string roundIdentifier = "roundIdentifier";
        public static string baitType = "baitType";
        public static string totalPowerupCost = "totalPowerupCost";
        public static string currentBetInterval = "currentBetInterval";
        public static string totalCards = "totalCards";
        public static string stageRef = "stageRef";
        public static string powerupNames = "powerupNames";
        public static string randomSeed = "randomSeed"; 
        public static string buildVersion = "buildVersion";
        public static string userId = "userId";
    }

    /// <summary>
    /// Holds the values read from disk between loading and building the game config.
    /// </summary>
    class PendingGameLogicConfigData
    {
        public string roundIdentifierString;
        public Stage stageData;
        public int currentBetInterval;
        public int totalCards;
        public int totalPowerupCost;
        public string baitType;
        public List<BPPowerupData> purchasedPowerups;
        public int randomSeed;
        
        public PendingGameLogicConfigData(
            string _roundIdentifierString,
            Stage _stageData,
            int _currentBetInterval,
            int _totalCards,
            int _totalPowerupCost,
            string _baitType,
            List<BPPowerupData> _purchasedPowerups,
            int _randomSeed)
        {
            roundIdentifierString = _roundIdentifierString;
            stageData = _stageData;
            currentBetInterval = _currentBetInterval;
            totalCards = _totalCards;
            totalPowerupCost = _totalPowerupCost;
            baitType = _baitType;
            purchasedPowerups = _purchasedPowerups;
            randomSeed = _randomSeed;
        }
    }

    const string resumeDataFileName = "GameLogicConfigResume.json";
    const string webGlPlayerPrefsPrefix = "web_gl_resume_game_data_";

    /// <summary>
    /// Null until a load succeeds, and set back to null once copied into the game config, so the
    /// checks below only see data not yet used.
    /// </summary>
    PendingGameLogicConfigData pendingGameLogicConfigData = null;

    public bool ArePendingGameAssetsDownloaded()
    {
        // With no pending stage there is nothing to wait for, so this reports false rather than
        // ready.
        if (pendingGameLogicConfigData == null || pendingGameLogicConfigData.stageData == null)
        {
            return false;
        }

        // A stage with no asset bundle needs no download and counts as ready.
        if (string.IsNullOrEmpty(pendingGameLogicConfigData.stageData.assetBundle))
        {
            return true;
        }

        return BingoPop.Get().m_assetController.IsBundleDownloaded(pendingGameLogicConfigData.stageData.assetBundle);
    }

    public override void Initialize()
    {
        base.Initialize();
    }
    
    public override void Update( float deltaTime )
    {
        base.Update( deltaTime );
    }
    
    public override void Cleanup()
    {
        base.Cleanup();
    }

    string GetResumeDataFilePath()
    {
        // The same path serves save, the existence check, load and delete.
        return FileEncryption.PrivatePersistentPath() + "/" + resumeDataFileName;
    }

    public bool SavedDataExists()
    {
        return VelrilixFile.Exists( GetResumeDataFilePath() );
    }

    public bool CanResumeGame()
    {
        // Resuming is refused whenever the app reports that a pause was triggered.
        var pauseTriggered = BingoPop.Get().WasPauseTriggered();
        return !pauseTriggered;
    }
    
    public void ClearSavedData()
    {
        if (SavedDataExists())
        {
            VelrilixFile.Delete( GetResumeDataFilePath() );
        }
    }

    public void SaveGameLogicConfig(BPGameLogicConfig gameLogicConfig)
    {
        // Each value is read back in LoadSavedDataFromDisk with the matching AsString, AsInt or
        // AsList call under the same key.
        var jsonData = new Dictionary<string, object>();
        // The round ID is stored as text and given back through SetRoundID on load.
        jsonData[JSONKeys.roundIdentifier] = gameLogicConfig.GetRoundID().ToString();
        jsonData[JSONKeys.baitType] = gameLogicConfig.m_baitType;
        jsonData[JSONKeys.totalPowerupCost] = gameLogicConfig.m_totalPowerupCost;
        jsonData[JSONKeys.currentBetInterval] = gameLogicConfig.m_currentBetInterval;
        jsonData[JSONKeys.totalCards] = gameLogicConfig.m_totalCards;
        jsonData[JSONKeys.stageRef] = gameLogicConfig.StageData.stageRef;
        jsonData[JSONKeys.buildVersion] = VelrilixSettings.BuildVersion;
        jsonData[JSONKeys.userId] = gameLogicConfig.m_userID;

        List<string> powerupRefs = new List<string>();

        // Only powerup names are stored; load looks each one up again in the catalogs and rebuilds
        // its reward.
        foreach (PowerupData data in gameLogicConfig.GetPowerups())
        {
            powerupRefs.Add(data.m_powerupItemName);
        }
        
        jsonData[JSONKeys.powerupNames] = powerupRefs;
        jsonData[JSONKeys.randomSeed] = gameLogicConfig.randomSeed;

        string jsonText = JSONHelper.ToJson(jsonData, Formatting.None);

        FileEncryption.SaveEncrypted(GetResumeDataFilePath(), jsonText);
    }

    public void LoadSavedDataFromDisk(BingoPop bingoPop)
    {
        // Nothing is loaded when there is no file or when resuming is refused, and the pending
        // data stays as it was.
        if (!SavedDataExists() || !CanResumeGame())
        {
            return;
        }

        try
        {
            string jsonString = FileEncryption.LoadEncrypted(GetResumeDataFilePath());

            // An empty file, or one that does not parse to an object, is ignored the same way as a
            // missing one.
            if (string.IsNullOrEmpty(jsonString))
            {
                return;
            }

            Dictionary<string, object> jsonObject = JSONHelper.ParseLegacy(jsonString) as Dictionary<string, object>;

            if (jsonObject == null)
            {
                return;
            }

            string buildVersion = jsonObject.AsString(JSONKeys.buildVersion, string.Empty);
            
            if (buildVersion != VelrilixSettings.BuildVersion)
            {
                // If this file was saved in a prior client build, we must discard it
                return;
            }

            string resumedUserId = jsonObject.AsString(JSONKeys.userId, string.Empty);

            if (resumedUserId != bingoPop.userController.UserID)
            {
                // This session was for another account saved in this same session. We must discard it
                return;
            }

            string roundIDString = jsonObject.AsString(JSONKeys.roundIdentifier, string.Empty);
            string stageRefString = jsonObject.AsString(JSONKeys.stageRef, string.Empty);
            // A stage reference that no longer resolves ends the load with nothing pending.
            Stage stage = bingoPop.stages.GetStage(stageRefString);

            if (stage == null)
            {
                return;
            }
            
            // Missing values fall back to defaults: bet interval 0, four cards, powerup cost 0,
            // seed 0 and the standard bait type.
            int currentBetInterval = jsonObject.AsInt(JSONKeys.currentBetInterval, 0);
            int totalCards = jsonObject.AsInt(JSONKeys.totalCards, 4);
            int totalPowerupCost = jsonObject.AsInt(JSONKeys.totalPowerupCost, 0);

            string baitType = jsonObject.AsString(JSONKeys.baitType, BPGameLogicConfig.BaitType.standard);

            int randomSeed = jsonObject.AsInt(JSONKeys.randomSeed, 0);

            IList<object> powerupRefsJson = jsonObject.AsList<object>( JSONKeys.powerupNames );
            List<BPPowerupData> powerups = new List<BPPowerupData>();
            
            // Each list entry is cast to string; a non-string entry throws and is caught below,
            // leaving nothing pending.
            foreach (string powerupRef in powerupRefsJson)
            {
                RDPowerupItem powerupRD = bingoPop.Catalogs.GetPowerupItem(powerupRef);
                RewardGroup powerupReward = new RewardGroup();

                // Looks up the stage's tile reward for this powerup at the cost per card for the
                // saved bet interval; with none, the powerup gets an empty reward group.
                Reward tileReward = stage.GetRewardTileForPowerup(powerupRef, stage.CostPerCard(currentBetInterval));

                if (tileReward != null)
                {
                    // Add powerup tile back
                    powerupReward.AddReward(tileReward);
                }

                BPPowerupData powerupData = new BPPowerupData(powerupRD, powerupReward);
                powerups.Add(powerupData);
            }

            pendingGameLogicConfigData = new PendingGameLogicConfigData
            (
                roundIDString,
                stage,
                currentBetInterval,
                totalCards,
                totalPowerupCost,
                baitType,
                powerups,
                randomSeed
            );

            Stage stageToLoad = pendingGameLogicConfigData.stageData;

            // The download starts only for a named bundle that is not yet downloaded and only
            // while the network is available; otherwise the caller can poll
            // ArePendingGameAssetsDownloaded.
            if(!string.IsNullOrEmpty(stageToLoad.assetBundle)
                && !BingoPop.Get().m_assetController.IsBundleDownloaded(stageToLoad.assetBundle)
                && BingoPop.Get().m_networkStatus.IsNetworkAvailable())
            {
                StageView.StartDownload(stageToLoad);
            }
	    }
	    catch(Exception ex)
	    {
	        // Any failure is logged, and pending data stays null unless it had already been
	        // assigned.
	        BPLog.LogError("Error When loading saved bingo game to resume: " + ex);
	    }
    }

    public bool SavedDataLoadedSuccessfully()
    {
        // True after a load produced pending data and before LoadDataIntoCurrentGameLogicConfig
        // consumes it.
        return pendingGameLogicConfigData != null;
    }
    
    public void LoadDataIntoCurrentGameLogicConfig(BingoPop bingoPop)
    {
        // Requires pending data from a successful load; a new config is built from the saved stage
        // and replaces the current one.
        bingoPop.m_CurrentGameConfig = new BPGameLogicConfig(pendingGameLogicConfigData.stageData);
        bingoPop.m_CurrentGameConfig.SetRoundID(pendingGameLogicConfigData.roundIdentifierString);
        
        // The objective feature is enabled only while the stage's puzzles are not all completed.
        bool enableObjectiveFeature = !bingoPop.m_CurrentGameConfig.StageData.ArePuzzlesCompleted();
        
        bingoPop.m_CurrentGameConfig.SetBetInterval(pendingGameLogicConfigData.currentBetInterval, enableObjectiveFeature);
        bingoPop.m_CurrentGameConfig.SetNumberOfCards(pendingGameLogicConfigData.totalCards);
        // The charged flag is set to false alongside the restored powerup cost.
        bingoPop.m_CurrentGameConfig.m_powerupsChargedThisSession = false;
        bingoPop.m_CurrentGameConfig.m_totalPowerupCost = pendingGameLogicConfigData.totalPowerupCost;
        bingoPop.m_CurrentGameConfig.m_baitType = pendingGameLogicConfigData.baitType;
        
        // Add Powerups
        bingoPop.m_CurrentGameConfig.ClearPowerups();
        
        foreach (BPPowerupData powerup in pendingGameLogicConfigData.purchasedPowerups)
        {
            bingoPop.m_CurrentGameConfig.AddPowerup(powerup);
        }

        bingoPop.m_CurrentGameConfig.randomSeed = pendingGameLogicConfigData.randomSeed;
        bingoPop.m_CurrentGameConfig.SetJackpots(new List<int>());
        bingoPop.m_CurrentGameConfig.InitializeRewardDistributionLogic();
        // isResumedGame makes GameLogicBingo.AddWinner skip medal rewards for this round.
        bingoPop.m_CurrentGameConfig.isResumedGame = true;
        
        // Cleared here, so this method can run once per load, and ArePendingGameAssetsDownloaded
        // returns false afterwards.
        pendingGameLogicConfigData = null;

        bingoPop.m_CurrentGameConfig.m_riggedGameData = BingoPop.Get().riggedGames.CheckForRiggedGame();
        // The new RNG needs both the feature flag and a game mode other than SpecialObject.
        bingoPop.m_CurrentGameConfig.m_rngFeatureEnabled = BingoPop.Get().features.GetValue("new_bingo_rng") && bingoPop.m_CurrentGameConfig.m_eGameMode != RDMode.GameMode.SpecialObject;
        bingoPop.m_CurrentGameConfig.m_quickDaubFeatureEnabled = BingoPop.Get().features.GetValue("quick_daub");
        // Hints need a starting level below 5, the feature flag, and manual daubing.
        bingoPop.m_CurrentGameConfig.m_hintsEnabled = bingoPop.m_CurrentGameConfig.m_startingUserLevel < 5 && BingoPop.Get().features.GetValue("hints_new_players") && !bingoPop.m_CurrentGameConfig.UseAutoDaub();
        bingoPop.m_CurrentGameConfig.m_userFacebookID = bingoPop.userController.facebookId;
        bingoPop.m_CurrentGameConfig.m_userID = bingoPop.userController.UserID;
        bingoPop.m_CurrentGameConfig.m_startingUserLevel = bingoPop.Inventory.Level;
    }
    
    public void StartResumedGame(BingoPop bingoPop)
    {
        // Must run after LoadDataIntoCurrentGameLogicConfig, since the stage comes from the
        // current config.
        bingoPop.lobbyController.currentStage = bingoPop.m_CurrentGameConfig.StageData;

        Stage currentStage = bingoPop.lobbyController.currentStage;

        var flowType = GameFlowController.GameFlowType.Standard;
        var nextFlowId = eGameFlowID.GameScene;

        // MultiBingo stages use the HighStakes flow, SpecialObject stages use GoneFishing, and
        // every other rule set uses the standard flow; all of them go to the game scene.
        switch (currentStage.ruleSet)
        {
            case RDMode.GameMode.MultiBingo:
                flowType = GameFlowController.GameFlowType.HighStakes;
                break;
            case RDMode.GameMode.SpecialObject:
                flowType = GameFlowController.GameFlowType.GoneFishing;
                break;
        }
        
        bingoPop.gameFlowController.StartFlow(flowType, nextFlowId);
    }
}

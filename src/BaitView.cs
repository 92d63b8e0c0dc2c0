/*
 * Shows a screen offering three bait grades for the current stage and moves the game flow on once
 * one is chosen. Setup fills each GoneFishingBaitPanel with its grade, cost and image from the
 * stage. A panel press calls back into BaitButtonPressed, which either opens the cherry store,
 * shows a not-downloaded message, or flags a new game and hides. OnHideComplete then steps the
 * flow forward if that flag is set and back otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaitView : WindowController
{
    public static string GoneFishingBaitViewPrefab = AssetConstants.PrefabDirectory + "LobbyView/Gone Fishing/GoneFishingBaitScreen";

    //components
    public GameObject cherryHudView;
    public BPText BaitScreenText;
    public GoneFishingBaitPanel BaitOne;
    public GoneFishingBaitPanel BaitTwo;
    public GoneFishingBaitPanel BaitThree;

    //data
    public Stage stageData;

    //flags
    private bool pendingNewGame = false;

    /// <summary>
    /// The screen is skipped outright when the stage reports BetUnlockedBait. SetStageData runs
    /// first because this can be called before Setup has filled stageData.
    /// </summary>
    public override bool ShouldSkip()
    {
        SetStageData();
        if (stageData.BetUnlockedBait())
            return true;
        return base.ShouldSkip();
    }

    public override void Setup ()
    {
        SetStageData();
        base.Setup();
        stageData = BingoPop.Get().lobbyController.currentStage;
        SetBackButtonAsCloseButton();
        AddToForeground(cherryHudView);
        BaitScreenText.SetText(stageData.m_baitScreenTitle);
        BaitOne.SetBaitType(BingoPopGame.BPGameLogicConfig.BaitType.standard, stageData.m_standardBaitCost, stageData.GetSpecialDistributor(BingoPopGame.BPGameLogicConfig.BaitType.standard).m_imagePath);
        BaitTwo.SetBaitType(BingoPopGame.BPGameLogicConfig.BaitType.better, stageData.m_betterBaitCost, stageData.GetSpecialDistributor(BingoPopGame.BPGameLogicConfig.BaitType.better).m_imagePath);
        BaitThree.SetBaitType(BingoPopGame.BPGameLogicConfig.BaitType.super, stageData.m_superBaitCost, stageData.GetSpecialDistributor(BingoPopGame.BPGameLogicConfig.BaitType.super).m_imagePath);
    }

    protected override void OnHideComplete()
    {
        // pendingNewGame is set only by a successful bait choice, so closing the window any other
        // way returns to the previous flow step.
        if(!pendingNewGame)
            BingoPop.Get().gameFlowController.GoToPreviousStep();
        else
        {
            SetStageData();
            BingoPop.Get().gameFlowController.GoToNextStep();
        }
		base.OnHideComplete();
    }

    public void BaitButtonPressed(int baitCost, string baitType)
    {
        BingoPopGame.BPGameLogicConfig config = BingoPop.Get().m_CurrentGameConfig;
        // The chosen bait type is stored in the shared game config before TotalCurrencyCost is
        // read, so the cost is computed after the selection is in place.
        config.m_baitType = baitType;
        int costInCherries = config.TotalCurrencyCost();

        // Checks run in order: not enough cherries opens the store, an undownloaded stage shows a
        // message, and only otherwise does the window hide toward a new game.
        if (costInCherries > BingoPop.Get().Inventory.Tokens)
            BingoPop.Get().lobbyController.ShowImpulseCherryStore(costInCherries);
        else if(!stageData.IsPackageReady())
            BaseCardSelectView.ShowStageNotDownloaded();
        else
        {
            pendingNewGame = true;
            Hide();
        }
    }

    private void SetStageData()
    {
        if(stageData == null)
            stageData = BingoPop.Get().lobbyController.currentStage;
        
    }


}

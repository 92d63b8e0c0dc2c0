/*
 * Shows a fishing-star milestone popup for a stage. It fills the shared star progress bar and sets
 * localized title, reward and button texts. On redeem it grants each star-tier reward the player
 * has reached but does not yet hold, then hides the window. Callers pass the stage through
 * Setup(stage, ...), which stores it before the base setup and Configure run, because Configure
 * and Start both read m_stageData. The redeem handler reads its star count from the game summary
 * config's stage, while the award helper walks the tiers of the stored stage.
 */
using Bingo.ReferenceData;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.Inventory;

public class GoneFishingMilestoneRedeemView : WindowController
{
    // This is the prefab path you'll use to create the window controller
    public static string PrefabPath = "Prefabs/LobbyView/Gone Fishing/FishingMilestoneAlert";

    // Set these in the editor.
    public string TitleString;                          // "BP#Reward!";
    /// <summary>
    /// Start formats this through LM.Text with three arguments: the tier level for the current star
    /// count, the count 1 and "cherry".
    /// </summary>
    public string RewardString;                         // "1 Cherry when you reach\n{0} fishing star";
    public string RewardExtraTextString;                // "Matchingo!";
    public string ButtonString;                         // "Redeem";
    public string PrizeValueString;

    // Set these in the editor.
    public BPText TitleText;
    public BPText RewardText;
    public BPText RewardValueText;
    public BPText RewardExtraText;
    public BPText ButtonText;

    public GoneFishinStarProgressBar ProgressBarController;

    // Set this when creating a new instance
    public Stage m_stageData;


    /// <summary>
    /// m_stageData must be assigned before Setup runs, since the overridden Setup calls Configure,
    /// which hands the stage to the progress bar.
    /// </summary>
    public void Setup(Stage stageData, bool useGameFlow = false)
    {
        m_stageData = stageData;
        Setup();
        Configure();
    }

    public override void Setup()
    {
        base.Setup();
        Configure();
    }

    // This happens when we show the window
    public override void Start()
    {
        base.Start();
        Configure();
       
        // The tier level for the current star count fills the first placeholder of the reward
        // text; the other two arguments are fixed.
        int currentStarCount = m_stageData.GetStarCount();
        int levelForLastGameStarCount = m_stageData.GetRewardLevelForStarCount(currentStarCount);

        TitleText.SetText(string.Format(LM.Text(TitleString)));
        RewardText.SetText(string.Format(LM.Text(RewardString), levelForLastGameStarCount, 1, "cherry"));
        RewardValueText.SetText("+1");
        RewardExtraText.SetText(string.Format(LM.Text(RewardExtraTextString)));
        ButtonText.SetText(string.Format(LM.Text(ButtonString)));
    }

    public void Configure()
    {
        ProgressBarController.SetFishProgressBar(m_stageData);
    }

    // Happens when the close button is pressed
    public void CloseWindow()
    {
        Hide(0.0f);
    }

    // Helper to award any rewards for Star Tiers achieved
    public void AwardStarTierRewardsForStarCount(int starCount)
    {
        // Every tier at or below starCount is checked, and a reward already held (quantity above
        // zero) is skipped, so a repeat call with the same count grants nothing new. Example:
        // tiers at 10, 25 and 50 with starCount 30 grant only the first two.
        List<SpecialObjectStarTier> starTiers = m_stageData.GetStarTiers();

        for (int i = 0; i < starTiers.Count; i++)
        {
            if (starCount >= starTiers[i].m_starsForReward)
            {
                InventoryController inventoryController = BingoPop.Get().Inventory;

                // Without an inventory nothing can be checked or granted, so the whole loop stops
                // here.
                if (inventoryController == null)
                {
                    return;
                }

                int hasRewardAlready = inventoryController.QuantityOfItem(starTiers[i].m_reward);

                if (hasRewardAlready == 0)
                {
                    // Grants exactly one unit, tagged with the source "special_object_stage" and
                    // the stage reference.
                    inventoryController.Transaction(starTiers[i].m_reward, 1, "special_object_stage", m_stageData.stageRef);
                }
            }
        }
    }

    /// <summary>
    /// Builds, shows and returns a generic popup that closes itself when its confirm button is
    /// pressed.
    /// </summary>
    public static GenericWindowView ShowErrorMessage()
    {
        GenericWindowView errorPopup = (GenericWindowView)GenericWindowView.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab, -1, WindowView.WindowTheme.Unset);
        errorPopup.Setup("BP#Sorry, something went wrong,\nplease try again.", "Sprites/Dialogs/Modals/somethingWentWrong", false, "BP#Ok");
        errorPopup.SetAutoCloseOnConfirm(true);
        errorPopup.Show();

        return errorPopup;
    }

    public void OnClickRedeemFishingStars()
    {
        // The star count comes from the game summary config's stage, not from m_stageData.
        Stage stageData = BingoPop.Get().m_GameSummaryData.GetBPGameLogicConfig().StageData;
        int currentStarCount = stageData.GetStarCount();
        
        int levelForLastGameStarCount = stageData.GetRewardLevelForStarCount(BingoPop.Get().m_GameSummaryData.m_startingStarCount);
        int currentLevel = stageData.GetRewardLevelForStarCount(currentStarCount);

        // Rewards are granted before the window starts hiding.
        AwardStarTierRewardsForStarCount(currentStarCount);

        CloseWindow();
    }
}

/*
 * Shows a stage's puzzle postcard in a lobby window and reads progress counts from the shared
 * inventory. Setup(Stage) stores the stage and then calls the parameterless Setup, so m_stageData
 * must be set before Setup() runs. Setup wires up the postcard, the add-pieces controller, the
 * meter and reward panels, the frame and the star counter. UpdatePostcardMeter works out how many
 * pieces of the current puzzle are held, refreshes the incentive text and the postcard, then
 * raises OnPostcardMeterUpdated.
 */
using System;
using UnityEngine;

public class HighStakesPostcardView : WindowController
{
    public Stage m_stageData;
    
    public static string HighStakesPostcardViewPrefab = "Prefabs/LobbyView/HighStakes/HighStakesPostcardView";
    
    public BPText incentiveText;
    
    public PostcardView postcardView;
    
    public AddPiecesController m_addPiecesController;
    
    public static string dailyBonusText = "Complete this postcard to earn +{0} Extra Cherries every day!";
    
    public static string cherryLumpText = "Complete this postcard to earn {0} Cherries!";
    
    public static string completedText = "Congratulations, The puzzle is complete!";
    
    public System.Action OnPostcardMeterUpdated;
    
    public GameObject m_MeterPanelContainer;

    public GameObject m_RewardPanelContainer;

    public PuzzleMeterPanel m_puzzleMeterPanel;

    public PuzzleRewardPanel m_puzzleRewardPanel;

    public PuzzleStarsNumericCounter m_StarCount;

    public PuzzleFrame m_Frame;

    public PostcardAnimator m_postcardAnimator;

    private static Color ms_OverlayColour = new Color(0.09019608f, 0.003921569f, 0.003921569f, 0.8666667f);

    public void Setup(Stage stageData)
    {
        m_stageData = stageData;
        Setup();
    }

    public override void Setup()
    {
        base.Setup();
        this.SetOverlayColor(ms_OverlayColour);
        // PostcardPiecesAdded is handed to the postcard as its callback, which links the postcard
        // back to the meter panel.
        postcardView.Setup(m_stageData, new System.Action(this.PostcardPiecesAdded));
        UpdatePostcardMeter();
        m_addPiecesController.Initialize(m_stageData);
        // The controller gets the stage first and then a reference back to this view.
        m_addPiecesController.SetHighStakesPostcardView(this);
        SetIncentiveText();

        if (m_puzzleMeterPanel != null)
        {
            m_puzzleMeterPanel.Setup(m_stageData, BingoPop.Get().Inventory);
            m_puzzleMeterPanel.UpdatePanel(false);
        }

        if (null != m_puzzleRewardPanel)
        {
            m_puzzleRewardPanel.UpdateRewards(BingoPop.Get().Inventory, m_stageData);
        }

        // The completed count is capped at the total puzzle count, so the star counter never
        // overshoots: with 5 completes and 4 puzzles it shows 4 of 4.
        int puzzleCompletes = BingoPop.Get().Inventory.QuantityOfItem(m_stageData.CompletedPuzzleName());

        if (puzzleCompletes >= m_stageData.GetTotalPuzzleCount())
        {
            puzzleCompletes = m_stageData.GetTotalPuzzleCount();
        }

        m_Frame.UpdateValues();
        m_StarCount.SetStarCount(puzzleCompletes, m_stageData.GetTotalPuzzleCount());
    }

    protected override void Update()
    {
        base.Update();
        // Escape is polled every frame while the window is active.
        CheckForEscape();
    }

    /// <summary>
    /// The completed-puzzle count is the index into the stage's rewards. The completed message is
    /// shown once every puzzle is done or when no reward exists for that index. Otherwise the text
    /// is the daily bonus quantity or the "tokens" reward amount.
    /// </summary>
    public void SetIncentiveText()
    {
        int puzzleCompletes = BingoPop.Get().Inventory.QuantityOfItem(m_stageData.CompletedPuzzleName());
        var rewardData = m_stageData.GetCurrentPuzzleRewardForIndex(puzzleCompletes);

        if (puzzleCompletes >= m_stageData.GetTotalPuzzleCount() || rewardData == null)
        {
            incentiveText.SetText(completedText);
        }
        else if (m_stageData.IsDailyBonus(rewardData))
        {
            incentiveText.SetText(string.Format(dailyBonusText, m_stageData.GetDailyBonusTokenQuantity(rewardData)), true);
        }
        else
        {
            incentiveText.SetText(string.Format(cherryLumpText, m_stageData.GetRewardAmount(rewardData, "tokens")), true);
        }
    }

    /// <summary>
    /// The inventory counts every merged piece ever collected. Once any puzzle is complete, the
    /// value GetTotalPieceCountForPuzzle gives for the completed count is subtracted, leaving the
    /// pieces that belong to the current puzzle. For example, 30 pieces held with a returned value
    /// of 25 shows 5.
    /// </summary>
    public void UpdatePostcardMeter()
    {
        string textureName = m_stageData.MergedPuzzleName();
        string completedName = m_stageData.CompletedPuzzleName();

        double quantityOfTexture = BingoPop.Get().Inventory.QuantityOfItem(textureName);
        double puzzleCompletes = BingoPop.Get().Inventory.QuantityOfItem(completedName);

        int currentPostcardPieceCount = m_stageData.CurrentPostcardPieceCount();

        int quantityOfPieces;

        // A stage with no pieces for its current postcard always shows zero.
        if (currentPostcardPieceCount == 0)
        {
            quantityOfPieces = 0;
        }
        else if (puzzleCompletes == 0f)
        {
            quantityOfPieces = (int)quantityOfTexture;
        }
        else 
        {
            int totalComplete = m_stageData.GetTotalPieceCountForPuzzle((int)puzzleCompletes);

            double numberTillNewPuzzle = quantityOfTexture - totalComplete;
            quantityOfPieces = (int)numberTillNewPuzzle;
        }

        SetIncentiveText();

        postcardView.UpdatePuzzleTextures();
        postcardView.SetPieces(quantityOfPieces, false);
        
        // The event fires last, so listeners see the refreshed text and postcard.
        if (null != OnPostcardMeterUpdated)
        {
            OnPostcardMeterUpdated();
        }
    }

    public void PostcardPiecesAdded()
    {
        // Redraws the meter with true, whereas Setup passes false.
        m_puzzleMeterPanel.UpdatePanel(true);
    }

    public void SetPostcardFullscreen(bool fullscreen)
    {
        m_postcardAnimator.SetFullscreen(fullscreen);
    }
}

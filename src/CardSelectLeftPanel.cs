/*
 * Chooses the left-panel content from the stage's rule set. Setup first hides every element, then
 * enables the pieces each mode needs. For SpecialObject, the bait payout view appears when bet
 * scaling is on and the stage icon appears otherwise. Afterwards, the puzzle and gacha counters
 * are hidden when the stage awards none. OnBetChanged refreshes whichever payout view is active.
 * This override does not call base.Setup, so the inherited parentView field is not assigned here.
 */
using Bingo.ReferenceData;
using UnityEngine;

public class CardSelectLeftPanel : CardSelectPanel
{
    [SerializeField] public PayoutView PayoutDetails;
    [SerializeField] public BaitPayoutView m_PayoutDetailsSpecial;
    [SerializeField] public CardSelectStageIcon StageDetails;

    [SerializeField] public GameObject PuzzlePieceCounter;
    [SerializeField] public GameObject GachaTicketCounter;

    /// <summary>
    /// Built from the stage's stageRef. For example, a stageRef of "Reef" gives
    /// ".../StageBubbles/ReefBubble.png".
    /// </summary>
    string stageIconPath;

    public override void Setup( BaseCardSelectView parentView )
    {
        Stage stageData = parentView.GetStageData();
        Bingo.ReferenceData.RDMode.GameMode currentGameMode = stageData.ruleSet;

        // Hiding everything first means a re-run of Setup for another stage leaves nothing stale,
        // and modes missing from the switch end with every element hidden.
        PayoutDetails.gameObject.SetActive(false);
        StageDetails.gameObject.SetActive(false);
        m_PayoutDetailsSpecial.gameObject.SetActive(false);
        PuzzlePieceCounter.gameObject.SetActive(false);
        GachaTicketCounter.gameObject.SetActive(false);

        switch (currentGameMode)
        {
            case RDMode.GameMode.MultiBingo:
                PuzzlePieceCounter.gameObject.SetActive(true);
                GachaTicketCounter.gameObject.SetActive(true);
                PayoutDetails.gameObject.SetActive(true);
                PayoutDetails.Setup(parentView);
                break;
            case RDMode.GameMode.SpecialObject:
                if ( stageData.DoesStageUseBetScaling() )
                {
                    stageIconPath = "Assets/Bundles/Auto/Sprites/Lobby/StageBubbles/" + stageData.stageRef + "Bubble.png";
                    m_PayoutDetailsSpecial.gameObject.SetActive(true);
                    m_PayoutDetailsSpecial.Setup( parentView );
                }
                else
                {
                    stageIconPath = "Assets/Bundles/Auto/Sprites/Lobby/StageBubbles/" + stageData.stageRef + "Bubble.png";
                    StageDetails.gameObject.SetActive(true);
                    StageDetails.SetStageIcon(stageIconPath, parentView.GetSingleBingoPayout().ToString());
                }


                break;
            case RDMode.GameMode.Classic:
            case RDMode.GameMode.Pattern:
                PuzzlePieceCounter.gameObject.SetActive(true);
                GachaTicketCounter.gameObject.SetActive(true);

                stageIconPath = "Assets/Bundles/Auto/Sprites/Lobby/StageBubbles/" + stageData.stageRef + "Bubble.png";
                StageDetails.gameObject.SetActive(true);
                StageDetails.SetStageIcon(stageIconPath, parentView.GetSingleBingoPayout().ToString());
                break;
        }

        // These checks can only switch counters off, never on, so SpecialObject stages never show
        // them.
        if (stageData.gachaTicketsPerTile <= 0)
        {
            GachaTicketCounter.gameObject.SetActive(false);
        }

        // The puzzle counter is hidden only when both the increment value and the minimum are <=
        // 0; either one being positive keeps it.
        if (stageData.puzzlePerBetIncrementValue <= 0 && stageData.puzzleTilesPerBetMin <= 0)
        {
            PuzzlePieceCounter.gameObject.SetActive(false);
        }
    }

    public override void OnBetChanged( int currentBetInterval )
    {
        // activeInHierarchy skips views that Setup hid, and it is also false while this panel
        // itself is inactive.
        if (PayoutDetails.gameObject.activeInHierarchy)
        {
            PayoutDetails.RefreshPayouts( true );
        }

        if ( m_PayoutDetailsSpecial.gameObject.activeInHierarchy )
        {
            m_PayoutDetailsSpecial.RefreshPayouts();
        }

    }

    /// <summary>
    /// Stops a second popup from opening while one is showing. The flag is cleared only by the
    /// popup's OnHidden callback.
    /// </summary>
    bool showingPopup = false;
    public void ShowBetScaleLockedPopup()
    {
        if (showingPopup)
            return;

        showingPopup = true;

        ImageWindowView popup = ( ImageWindowView )WindowController.InstantiateWindowController( ImageWindowView.imageWindowViewPrefab );
        popup.Setup(  "Sprites/MultiBingo/betScaleLocked" );
        popup.SetOnHidden( () => {showingPopup = false;} );
        popup.Show();
    }
}

/*
 * Chooses the right-panel content. SpecialObject stages get the collection payout panel only with
 * bet scaling, the pirate collection when the stage has map tiers (the generic collection
 * otherwise), and the rules view. Other stages get either a jackpot layout with condensed
 * leaderboard and puzzle controls, or the full puzzle, jackpot and leaderboard views. Puzzle views
 * receive this panel and report piece changes back to it, and it forwards them to the parent view.
 */
using UnityEngine;

public class CardSelectRightPanel : CardSelectPanel
{
    [SerializeField]
    public SpecialStageRulesView specialRules;

    [SerializeField]
    public SpecialStageCollectionView SpecialStageCollection;

    [SerializeField]
    public SpecialStageCollectionPayoutPanelView SpecialStageCollectionPayout;

    [SerializeField]
    public PirateStageCollectionView PirateStageCollection;

    [SerializeField]
    public GameObject jackpot;

    [SerializeField]
    public GameObject leaderboards;

    [SerializeField]
    public PuzzlePreviewPanelView puzzles;

    [Header("Condensed Controls")]
    [SerializeField]
    public GameObject condensedControls;

    [SerializeField]
    public GameObject condensedLeaderboards;

    [SerializeField]
    public PuzzlePreviewPanelView condensedPuzzles;

    /// <summary>
    /// Set by the two-argument Setup before it calls the override. A direct single-argument Setup
    /// uses whatever value was last stored, which is false by default.
    /// </summary>
    bool hasJackpots = false;

    public void Setup( BaseCardSelectView parentView, bool hasJackpots )
    {
        this.hasJackpots = hasJackpots;
        Setup( parentView );
    }

    public override void Setup( BaseCardSelectView parentView )
    {
        base.Setup( parentView );

        Bingo.ReferenceData.RDMode.GameMode currentGameMode = parentView.GetStageData().ruleSet;

        // Only these five are reset. jackpot, leaderboards and the condensed controls are set only
        // in the non-special branch, so on SpecialObject stages they keep their previous state.
        specialRules.gameObject.SetActive(false);
        puzzles.gameObject.SetActive(false);
        SpecialStageCollection.gameObject.SetActive( false );
        SpecialStageCollectionPayout.gameObject.SetActive(false);
        PirateStageCollection.gameObject.SetActive(false);

        if (currentGameMode == Bingo.ReferenceData.RDMode.GameMode.SpecialObject)
        {
            if ( parentView.GetStageData().DoesStageUseBetScaling() )
            {
                SpecialStageCollectionPayout.gameObject.SetActive( true );
                SpecialStageCollectionPayout.Setup( parentView );
            }
            else
            {
                SpecialStageCollectionPayout.gameObject.SetActive( false );
            }

            if ( parentView.GetStageData().mapTiers.Count > 0)
            {
                PirateStageCollection.gameObject.SetActive( true );
                PirateStageCollection.Setup( parentView );
            }
            else
            {
                SpecialStageCollection.gameObject.SetActive( true );
                SpecialStageCollection.Setup( parentView );
            }

            specialRules.Setup(parentView);
        }
        else
        {
            var stageData = parentView.GetStageData();
            // Requires both a Facebook connection and leaderboards on the stage. For example, a
            // connected player on a stage without leaderboards sees none in either layout.
            var showLeaderboard = BingoPop.Get().authenticator.IsFacebookConnected() && stageData.HasLeaderboards();
            bool showJackpots = false;
            // Requires jackpots, non-null leaderboards and at least one puzzle. If hasJackpots is
            // true but there are 0 puzzles, control falls to the else branch, where the jackpot is
            // still shown because of hasJackpots but the puzzles are hidden.
            if (hasJackpots && stageData.leaderboards != null && stageData.GetTotalPuzzleCount() > 0)
                showJackpots = true;

            if ( showJackpots )
            {
                jackpot.gameObject.SetActive( true );
                puzzles.gameObject.SetActive( false );
                leaderboards.gameObject.SetActive( false );

                condensedControls.SetActive( true );
                condensedLeaderboards.SetActive( showLeaderboard );
                condensedPuzzles.gameObject.SetActive( true );
                condensedPuzzles.Setup( parentView.GetStageData(), this );
            }
            else
            {

                if ( stageData.GetTotalPuzzleCount() > 0)
                {
                    puzzles.gameObject.SetActive( true );
                    puzzles.Setup(parentView.GetStageData(), this);
                }
                else
                {
                    puzzles.gameObject.SetActive( false );
                }

                jackpot.gameObject.SetActive( hasJackpots );
                leaderboards.gameObject.SetActive( showLeaderboard );
                condensedControls.SetActive( false );
            }
        }
    }

    public override void OnBetChanged( int currentBetInterval ) {}

    /// <summary>
    /// Reached from the puzzle views given this panel in Setup. It relies on parentView having been
    /// stored by base.Setup.
    /// </summary>
    public override void OnPuzzlePiecesChanged()
    {
        parentView.OnPuzzlePiecesChanged();
    }
}

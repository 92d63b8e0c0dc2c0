/*
 * Shows the single-bingo payout and three bait tiers for the stage that a parent card-select view
 * supplies. Setup stores the parent, gives each tier icon the image path from that stage's
 * distributor plus fixed labels, sets the title, and then calls RefreshPayouts. RefreshPayouts
 * redraws the payout text and hands off to UpdateBaitImages. UpdateBaitImages picks the highest
 * tier whose unlock bet is covered, sets the icon states, and assigns that tier to m_baitType on
 * the config returned by BingoPop.Get().
 */
using BingoPopGame;
using UnityEngine;

public class BaitPayoutView : MonoBehaviour
{
    [SerializeField] public BPText m_PayoutValue;
    [SerializeField] public BPText m_TitleText;

    [SerializeField] public BaitPayoutViewBaitIcon m_StandardBait;
    [SerializeField] public BaitPayoutViewBaitIcon m_BetterBait;
    [SerializeField] public BaitPayoutViewBaitIcon m_SuperBait;

    /// <summary>
    /// Null until Setup runs; RefreshPayouts checks it and returns early, so calls made before
    /// Setup do nothing.
    /// </summary>
    private BaseCardSelectView m_parentView;

    public void Setup( BaseCardSelectView parentView )
    {
        m_parentView = parentView;

        Stage stageData = m_parentView.GetStageData();

        string standardSprite = stageData.GetSpecialDistributor( BPGameLogicConfig.BaitType.standard ).m_imagePath;
        string betterSprite = stageData.GetSpecialDistributor( BPGameLogicConfig.BaitType.better ).m_imagePath;
        string superSprite = stageData.GetSpecialDistributor( BPGameLogicConfig.BaitType.super ).m_imagePath;

        // Only Better and Super are given the shine flag, so Standard never shows shine, even in
        // the Used state.
        m_StandardBait.Setup( standardSprite, "Standard", "Normal Chance", false );
        m_BetterBait.Setup( betterSprite, "Better", "x2 Legendary Chance", true );
        m_SuperBait.Setup( superSprite, "Super", "x4 Legendary Chance", true );

        string baitName = stageData.GetSpecialBaitTitle();
        m_TitleText.SetText( baitName, false, false );

        // Refreshes right away so the payout text and icon states match the bet at setup time
        // instead of waiting for the first bet change.
        RefreshPayouts();
    }

    public void RefreshPayouts()
    {
        // May get called before setup :(
        if ( m_parentView == null )
            return;

        Stage stageData = m_parentView.GetStageData();

        // Uses the stage's minimum bet when no BingoPop instance exists. The value feeds only the
        // payout text; UpdateBaitImages asks the parent view for its own bet per card.
        int betPerCard = stageData.betPerCardMin;
        if ( BingoPop.Get() != null )
            betPerCard = BingoPop.Get().m_CurrentGameConfig.m_currentBetPerCard;

        // The first argument of 1 asks for the single-bingo amount at this bet.
        m_PayoutValue.SetText( stageData.GetBingoCherryAmount( 1, betPerCard, false ).ToString(), false, true );

        UpdateBaitImages( stageData );
    }

    private void UpdateBaitImages( Stage stageData )
    {
        // Stages without bet scaling show all three tiers as Used and return before any tier is
        // chosen, so m_baitType is not assigned on this path.
        if ( !stageData.DoesStageUseBetScaling() )
        {
            m_StandardBait.SetState( BaitPayoutViewBaitIcon.BaitState.Used );
            m_BetterBait.SetState( BaitPayoutViewBaitIcon.BaitState.Used );
            m_SuperBait.SetState( BaitPayoutViewBaitIcon.BaitState.Used );
            return;
        }

        // Tiers are tested from super down to standard, and the first unlock amount that is <= the
        // bet wins. With unlocks of 1, 5 and 10 and a bet of 7, super fails (10 > 7) and better
        // passes, giving Standard Unused, Better Used, Super Locked and bait type better.
        int betPerCard = m_parentView.CalculateCurrentBetPerCard();

        if ( stageData.GetSpecialDistributor( BPGameLogicConfig.BaitType.super ).m_unlockBetAmount <= betPerCard )
        {
            m_StandardBait.SetState( BaitPayoutViewBaitIcon.BaitState.Unused );
            m_BetterBait.SetState( BaitPayoutViewBaitIcon.BaitState.Unused );
            m_SuperBait.SetState( BaitPayoutViewBaitIcon.BaitState.Used );
            BPGameLogicConfig config = BingoPop.Get().m_CurrentGameConfig;
            config.m_baitType = BPGameLogicConfig.BaitType.super;
        }
        else if ( stageData.GetSpecialDistributor( BPGameLogicConfig.BaitType.better ).m_unlockBetAmount <= betPerCard )
        {
            m_StandardBait.SetState( BaitPayoutViewBaitIcon.BaitState.Unused );
            m_BetterBait.SetState( BaitPayoutViewBaitIcon.BaitState.Used );
            m_SuperBait.SetState( BaitPayoutViewBaitIcon.BaitState.Locked );
            BPGameLogicConfig config = BingoPop.Get().m_CurrentGameConfig;
            config.m_baitType = BPGameLogicConfig.BaitType.better;
        }
        else if ( stageData.GetSpecialDistributor( BPGameLogicConfig.BaitType.standard ).m_unlockBetAmount <= betPerCard )
        {
            m_StandardBait.SetState( BaitPayoutViewBaitIcon.BaitState.Used );
            m_BetterBait.SetState( BaitPayoutViewBaitIcon.BaitState.Locked );
            m_SuperBait.SetState( BaitPayoutViewBaitIcon.BaitState.Locked );
            BPGameLogicConfig config = BingoPop.Get().m_CurrentGameConfig;
            config.m_baitType = BPGameLogicConfig.BaitType.standard;
        }
    }
}

/*
 * Runs the bet-per-card arrows and count label. Setup hides the whole view for stages without bet
 * scaling. Otherwise it refreshes the arrows and, for players below inventory level 5, shows a
 * lock panel that greys the arrows and disables the listed buttons. Arrow clicks forward to the
 * parent's IncrementBet or DecrementBet, then re-read the interval and bet to update the label and
 * arrows.
 */
using System.Collections.Generic;
using BingoPopGame;
using UnityEngine;
using UnityEngine.UI;

public class BetsPerCardView : MonoBehaviour
{
    [SerializeField]
    public Button lockedPanel;
    [SerializeField]
    public BPUIButton decrementer;
    [SerializeField]
    public BPUIButton incrementer;
    [SerializeField]
    public BPText betPerCardCount;
    [SerializeField]
    public List<Button> betScaleLockedButtons = new List<Button>();

    /// <summary>
    /// Past the early return in Setup, the same stage check passes again, so this always ends up
    /// true there.
    /// </summary>
    private bool betScalingUnlocked = false;
    private BaseCardSelectView m_parentCardView;

    public void Setup(bool betScalingUnlocked, BaseCardSelectView cardView)
    {
        m_parentCardView = cardView;

        if ( !m_parentCardView.GetStageData().DoesStageUseBetScaling() )
        {
            gameObject.SetActive(false);
            return;
        }

        betScalingUnlocked = false;

        if (m_parentCardView.GetStageData().DoesStageUseBetScaling())
        {
            betScalingUnlocked = true;
        }

        SetArrowButtonInteractability();

        if ( lockedPanel != null )
            lockedPanel.gameObject.SetActive( false );

        // This runs after SetArrowButtonInteractability and overrides the arrow colours it set, so
        // moving it earlier would let the green states win. Clearing raycastTarget also stops the
        // listed buttons from catching clicks.
        if (betScalingUnlocked && BingoPop.Get().Inventory.Level < 5 && lockedPanel != null)
        {
            lockedPanel.gameObject.SetActive(true);
            lockedPanel.interactable = true;
            decrementer.SetState( false, BPButtonColor.BPButtonColors.Grey );
            incrementer.SetState( false, BPButtonColor.BPButtonColors.Grey );
            foreach (Button bet in betScaleLockedButtons)
            {
                bet.interactable = false;
                bet.image.raycastTarget = false;
            }
        }
    }

    public void OnIncrementButtonClicked()
    {
        m_parentCardView.IncrementBet( );
        SetArrowButtonInteractability( );
    }

    public void OnDecrementButtonClicked()
    {
        m_parentCardView.DecrementBet( );
        SetArrowButtonInteractability( );
    }

    private void SetArrowButtonInteractability()
    {
        int currentBetInterval = m_parentCardView.GetBetInterval();
        int currentBetPerCard = m_parentCardView.CalculateCurrentBetPerCard();
        int maximumBetInterval = m_parentCardView.GetMaxBetInterval();

        if ( betPerCardCount != null)
            betPerCardCount.SetText( currentBetPerCard.ToString() );

        if (incrementer != null )
        {
            // Valid intervals run from 0 to the maximum, inclusive. With a maximum of 3, interval
            // 3 gives 4 > 3 and greys the incrementer, while interval 0 gives -1 < 0 and greys the
            // decrementer.
            if ( currentBetInterval + 1 > maximumBetInterval )
            {
                incrementer.SetState( false, BPButtonColor.BPButtonColors.Grey );
            }
            else
            {
                incrementer.SetState( true, BPButtonColor.BPButtonColors.Green );
            }
        }

        if ( decrementer != null )
        {
            if ( currentBetInterval - 1 < 0 )
            {
                decrementer.SetState( false, BPButtonColor.BPButtonColors.Grey );
            }
            else
            {
                decrementer.SetState( true, BPButtonColor.BPButtonColors.Green );
            }
        }
    }
}

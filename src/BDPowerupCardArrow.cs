/*
 * Scrolls the power cards view forward or back, as set by isForward.
 */
using UnityEngine;

public class BDPowerupCardArrow : ButtonDelegate
{
    public PowerCardsView powerupCardView;

    public bool isForward;

    public override void OnClick()
    {
        powerupCardView.HandleCardScroll(isForward);
    }
}

/*
 * Asks the power cards view to spin, epic or not per isEpic.
 */
using UnityEngine;

public class BDPowerupCardSpin : ButtonDelegate
{
    public PowerCardsView powerupCardView;

    public bool isEpic;

    public override void OnClick()
    {
        powerupCardView.HandleSpin(isEpic);
    }
}

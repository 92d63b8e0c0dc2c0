/*
 * Forwards the play click to the linked power cards view.
 */
using UnityEngine;
public class BDPlayButtonPowerupCard : ButtonDelegate
{
    public PowerCardsView powerupCardView;

    public override void OnClick()
    {
        powerupCardView.PlayButtonClicked();
    }
}

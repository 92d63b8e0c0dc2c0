/*
 * Confirmation window for leaving power cards. Continuing stores did_finish_round as 1 and hides
 * both windows, while cancelling hides only this one; both tell the view the warning has closed.
 */
using UnityEngine;
using UnityEngine.UI;

using Bingo;




public class PowerCardsBackoutView : WindowController
{
    private PowerCardsView powerupCardView;

    /// <summary>
    /// Must be called before either button handler, since both use the stored view.
    /// </summary>
    public void Setup( PowerCardsView powerupView )
    {
        powerupCardView = powerupView;
        Setup();
    }

    public void OnContinueButtonClick()
    {
        PlayerPrefs.SetInt( "did_finish_round", 1 );
        Hide(0);
        powerupCardView.OnWarningViewHide();
        powerupCardView.Hide(0);
    }

    public void OnCancelButtonClick()
    {
        Hide(0);
        powerupCardView.OnWarningViewHide();
    }
}

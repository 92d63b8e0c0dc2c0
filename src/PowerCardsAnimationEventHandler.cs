/*
 * Forwards power-card reveal and exit animation steps to the PowerCardsView. The first reveal sets
 * up every reel's card, the third enables the arrows, spin buttons and tutorial helper, and the
 * exit step hides the view.
 */
using UnityEngine;
using UnityEngine.UI;


public class PowerCardsAnimationEventHandler : MonoBehaviour
{
    public PowerCardsView powerCardsView;

	private void CardOneRevealed()
	{
        foreach( PowerupCardReel PowerupCardReel in powerCardsView.powerupCardReels )
            PowerupCardReel.SetupCard();
	}

    private void CardTwoRevealed()
    {
    }

    private void CardThreeRevealed()
    {
        powerCardsView.HandleArrowButtonStates();
        powerCardsView.EnableSpinButtons();
        powerCardsView.ShowTutorialHelper();
    }

    private void RevealComplete()
    {
        foreach( PowerupCardReel PowerupCardReel in powerCardsView.powerupCardReels )
            PowerupCardReel.ShowBurst();
    }

    private void ExitComplete()
    {
        powerCardsView.Hide(0);
    }
}

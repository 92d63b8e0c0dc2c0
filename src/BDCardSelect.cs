/*
 * Starts a game with the configured card count, pushing numberOfCards into the card select view
 * before StartGame. On destruction it removes its tutorial arrow from the welcome step.
 */
using UnityEngine;

public class BDCardSelect : ButtonDelegate
{
	public CardSelectView cardSelectView;

	public int numberOfCards;

	public GameObject tutorialArrow;

	private void OnDestroy()
	{
		this.RemoveArrow();
	}

	private void RemoveArrow()
	{
		if (BingoPop.Get() != null && this.tutorialArrow != null)
		{
			BingoPop.Get().tutorialController.RemoveArrow(TutorialController.TutorialStep.SawWelcomeMessage, this.tutorialArrow);
			// Cleared so a second call skips the removal.
			this.tutorialArrow = null;
		}
	}

	public virtual void SetNumberOfCards(int aNumberOfCards)
	{
		this.numberOfCards = aNumberOfCards;
	}

	public override void OnClick()
	{
		this.cardSelectView.SetNumberOfCards(this.numberOfCards);
		this.cardSelectView.StartGame();
	}
}

/*
 * Displays and changes the number of cards played on a parent card-select view. The increment and
 * decrement buttons step along the ladder 1, 2, 4, 8, 12 and pass the result to the parent's
 * SetNumberOfCards. HighStakesCardSelectView's override of that method calls back into
 * UpdateSelectedCardData. That method redraws the card images, button states, count, total cost
 * and the autoplay, fast-call and boost indicators from the parent's current data.
 */
using Bingo.ReferenceData;
using UnityEngine;
using UnityEngine.UI;

using Velrilix.Library.Animation;
using Velrilix.Framework.Casual;

public class HighStakesCardsPlayedView : MonoBehaviour
{
	public GameObject[] cardImages;
	public BPText cardsPlayedText;
	public BPUIButton incrementer;
	public BPUIButton decrementer;

	public BPText playCostText;

	public GameObject AutoplayIndicator;
	public GameObject FastCallIndicator;
    public GameObject boostIndicator;

	public BaseCardSelectView m_parentCardView;

    public void Start()
    {
        if (m_parentCardView == null)
        {
            Debug.Log("Parent card view not hooked up!");
        }
    }

	public void IncrementCards()
	{
		var currentValue = m_parentCardView.GetSelectedNumberOfCards();
		switch (currentValue)
		{
		// 0 and 1 both step to 2. A value off the ladder, such as 3, and the top value 12 fall
		// through unchanged and are passed back as they are.
		case 0:
		case 1:
			currentValue = 2;
			break;
		case 2:
			currentValue = 4;
			break;
		case 4:
			currentValue = 8;
			break;
		case 8:
			currentValue = 12;
			break;

		}
		m_parentCardView.SetNumberOfCards(currentValue);
	}

	public void DecrementCards()
	{
		var currentValue = m_parentCardView.GetSelectedNumberOfCards();
		switch (currentValue)
		{
		// 1, 0 and values off the ladder fall through unchanged and are passed back as they are.
		case 2:
			currentValue = 1;
			break;
		case 4:
			currentValue = 2;
			break;
		case 8:
			currentValue = 4;
			break;
		case 12:
			currentValue = 8;
			break;

		}
		m_parentCardView.SetNumberOfCards(currentValue);
	}

	public void UpdateSelectedCardData()
	{
		var currentValue = m_parentCardView.GetSelectedNumberOfCards();
		for (int i = 0; i < cardImages.Length; i++)
		{
			// Card i is shown when i is below the count; e.g. 4 cards with 12 images shows indices
			// 0 to 3.
			cardImages[i].SetActive((i < currentValue));
		}

		// The incrementer is enabled below the parent's maximum and the decrementer above its
		// minimum.
		this.incrementer.SetState(currentValue < m_parentCardView.GetMaxCardCount(),BPButtonColor.BPButtonColors.Green);
		this.decrementer.SetState(currentValue > m_parentCardView.GetMinCardCount(), BPButtonColor.BPButtonColors.Green);

		cardsPlayedText.SetText(currentValue.ToString());

		int cardTotalCost = m_parentCardView.CalculateTotalCardCost();

		// N0 adds group separators and no decimals; e.g. 12500 becomes 12,500 in an English
		// culture.
		playCostText.SetText(cardTotalCost.ToString("N0"));

		bool hasAutoDaub = m_parentCardView.GetStageData().IsAutoDaub(currentValue);
		AutoplayIndicator.SetActive(hasAutoDaub);

		bool hasFastCall = m_parentCardView.GetStageData().IsFastCall(currentValue);
		FastCallIndicator.SetActive(hasFastCall);

        // The boost indicator is optional; when it is assigned, it shows while any tile booster
        // event is active.
        if (boostIndicator != null)
        {
            var boostsOn = BingoPop.Get().tileBoosterEvents.GetActiveBoosterEvents().Count > 0;
            boostIndicator.SetActive(boostsOn);
        }
	}
}

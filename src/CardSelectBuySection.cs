/*
 * Sets up one card-count buy button on the card select screen whenever the theme (a stage key)
 * changes. It derives the card count from index and the stage's card limit, and optionally spawns
 * a matching card image whose click forwards to the button. The title shows either a locked state
 * or the play cost, and a tutorial arrow is added to the first section when needed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Bingo.ReferenceData;

public class CardSelectBuySection : CardSelectSection
{
	/// <summary>
	/// For example, index 2 deals 4 cards, or 2 cards on a stage whose maximum is 2.
	/// </summary>
	public int index = 1;
	public BPText buttonTitle;
	public GameObject buttonObject;
	public GameObject buttonIcon;
	public BPText cardCountLabel;
	public bool OverRideButtonImage;
	public Transform prefabHolder;
	
	private string highStakesImagePath = "Prefabs/MultiBingo/";
	private BPUIButton	cardSelectButton;	
	private BDCardSelect cardSelectButtonDelegate;
	
	public override void ThemeChanged (System.Object sender, System.Object key, string theme, string oldTheme)
	{
		// A null theme leaves the section unchanged.
		if(theme != null) {
			Stage stageData = BingoPop.Get().stages.GetStage(theme);
			
			cardSelectButtonDelegate = buttonObject.GetComponent<BDCardSelect>();
			cardSelectButton = buttonObject.GetComponent<BPUIButton>();

			// deal the cards
			int cardCount = index*2;
			if (stageData.GetMaxCards() == 2)
			{
				cardCount = index;
			}

			if(!OverRideButtonImage)
			{
				// The prefab path joins the folder, the count and a suffix, for example
				// Prefabs/MultiBingo/4CardPrefab for 4 cards. Each call spawns a new image under
				// prefabHolder.
				GameObject CardImage = GameObject.Instantiate( Resources.Load<GameObject>( highStakesImagePath + cardCount + "CardPrefab") ) as GameObject;
				CardImage.transform.SetParent(prefabHolder, false);
				CardImage.GetComponent<Button>().onClick.AddListener(cardSelectButton.ClickButton);
			}
			
			cardSelectButtonDelegate.SetNumberOfCards(cardCount);
			
			if (cardCountLabel != null)
			{
				cardCountLabel.SetText(string.Format("{0}", cardCount), false, false);
			}
			
			if (!stageData.IsStageUnlocked()) {
				buttonTitle.SetText("BP#Locked!", true, false);
				cardSelectButton.SetState (false, BPButtonColor.BPButtonColors.Green);
				buttonIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Icons/iconLock");
			} else {
				string titlePattern = "BP#x{0} PLAY";
				// The cost is the single-card price times the count, for example 10 * 4 = 40,
				// which fills the {0} in the title pattern. A cost of 0 switches to a pattern with
				// no placeholder and hides the icon.
				int cost = (stageData.CostPerCard(1) * cardCount);
				if (cost == 0)
				{
					titlePattern = "PLAY FREE!";
				}
				string back = string.Format(LM.Text(titlePattern, string.Empty), cost);
				buttonTitle.SetText(back, false, false);
				
				if (cost == 0)
				{
					buttonIcon.SetActive(false);
				}
			}

			// The arrow appears only for the first section of the tutorial stage, and only until
			// the welcome step is complete. It is placed left of the section by three quarters of
			// the section's width.
			if (
				theme == BingoPop.Get().tutorialController.tutorialStageKey 
				&& index == 1 
				&& !BingoPop.Get().tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.SawWelcomeMessage)
				)
			{
				// need to add tutorial arrow here.
				GameObject arrow = BingoPop.Get().tutorialController.InstantiateArrow(TutorialController.TutorialStep.SawWelcomeMessage, 180, 0f, 270 );
				arrow.transform.SetParent(this.transform, false);
				arrow.GetRectTransform().anchoredPosition = new Vector2( arrow.GetRectTransform().anchoredPosition.x - this.GetRectTransform().rect.width*0.75f, this.GetRectTransform().anchoredPosition.y );

			}
			
		}
	}
}

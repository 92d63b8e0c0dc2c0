/*
 * Gone Fishing card select screen and its buttons. GoneFishingCardSelectView sets up the stage,
 * rules title and bottom row, and rebinds its back button to GoneFishingCardSelectBackButton,
 * which hides the view, returns to the lobby scene and exits the game flow. MoveToCollectionScreen
 * flags the hide, so OnHideComplete then opens the collection view through the "GoneFishing"
 * dialog queue. The card-select and progress buttons forward clicks to the view.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoneFishingBackButtonGameFlow : ButtonDelegate
{
   /// <summary>
   /// Assigned only through SetCollectionView; it must be set before a click.
   /// </summary>
   private GoneFishingCollectionView view;

   public override void OnClick()
   {
      view.Hide(0);
      base.OnClick();
   }

   public void SetCollectionView(GoneFishingCollectionView _view)
   {
      view = _view;
   }
}

public class GoneFishingCardSelect : BDCardSelect
{
   public GoneFishingCardSelectView goneFishingCardSelectView;

   public override void SetNumberOfCards(int aNumberOfCards)
   {
      numberOfCards = aNumberOfCards;
   }

   /// <summary>
   /// Does not call base.OnClick; instead, the view receives the stored card count.
   /// </summary>
   public override void OnClick()
   {
      goneFishingCardSelectView.SetNumberOfCards(numberOfCards);
   }
}

public class GoneFishingCardSelectBackButton : ButtonDelegate
{
   private GoneFishingCardSelectView cardSelect;

   public void Setup(GoneFishingCardSelectView _cardSelect)
   {
      cardSelect = _cardSelect;
   }

   public override void OnClick()
   {
      cardSelect.Hide(0);
      BingoPop.Get().viewStackController.TransitionTo(LobbySceneController.sceneName, true);
      BingoPop.Get().gameFlowController.ExitFlow();
      base.OnClick();
   }
}

public class GoneFishingCardSelectCollectionSection : CardSelectSection
{
   public CardSelectView cardSelectView;
   public BPText collectionLabel;
   public BPDynamicImage collectionIcon;
   public WindowStateButtonDelegate buttonDelegate;

   public override void Start()
   {
      if (collectionIcon != null)
      {
         string stageRef = BingoPop.Get().m_CurrentGameConfig.StageData.stageRef;
         // The icon path is built from the current stage's stageRef; this Start does not call the
         // base Start.
         collectionIcon.SetBaseSprite("Assets/Bundles/Auto/Sprites/Stages/Themes/" + stageRef + "/" + "CollectionImage.png");
      }
   }
}

public class GoneFishingCardSelectView : BaseCardSelectView
{
   public static string CardSelectPrefab = "Prefabs/LobbyView/Gone Fishing/GoneFishingCardSelect";

   public BPText rulesTitleText;

   public CardSelectBottomRowView specialStageBottomRowView;

   private bool pendingCollectionScreen;

   public override void Setup()
   {
      base.Setup();

      // Set after base.Setup, so it replaces any mode the base assigned.
      gameMode = Bingo.ReferenceData.RDMode.GameMode.SpecialObject;

      title = m_stageData.name;

      // An empty rules title leaves the label's existing text.
      if (!string.IsNullOrEmpty(m_stageData.m_cardSelectRulesTitle))
      {
         rulesTitleText.SetText(m_stageData.m_cardSelectRulesTitle);
      }

      specialStageBottomRowView.SetStage(m_stageData);

      SetTitleActive(true);
      AddStateControllerComponentToBackButton().Setup(windowStateController);
      AddBullshitFishingHackButtonDelegate(this);
   }

   /// <summary>
   /// The fishing card select's back button leaves the card select and its game flow
   /// (GoneFishingCardSelectBackButton) in place of the state controller's back step.
   /// </summary>
   private void AddBullshitFishingHackButtonDelegate(GoneFishingCardSelectView cardSelect)
   {
      Button backButton = GetViewTransform().GetComponent<DialogView>().backButton;
      GoneFishingCardSelectBackButton fishingBackButton = backButton.gameObject.AddComponent<GoneFishingCardSelectBackButton>();
      fishingBackButton.Setup(cardSelect);
      // A fresh ButtonClickedEvent drops every listener registered earlier, including those set in
      // the inspector, so the back button runs only the fishing handler.
      backButton.onClick = new Button.ButtonClickedEvent();
      backButton.onClick.AddListener(fishingBackButton.OnClick);
   }

   public void MoveToCollectionScreen()
   {
      // The flag is consumed in OnHideComplete once the hide finishes.
      pendingCollectionScreen = true;
      Hide(0);
   }

   protected override void OnHideComplete()
   {
      if (pendingCollectionScreen)
      {
         GoneFishingCollectionView collectionView = WindowController.InstantiateWindowController(GoneFishingCollectionView.CollectionViewPrefab) as GoneFishingCollectionView;
         collectionView.Setup();
         // The view is queued, then swapped in at once under the "GoneFishing" queue name.
         DialogController.ShowInQueue(collectionView, "GoneFishing");
         DialogController.SwapToNextInQueue("GoneFishing");
         // Cleared so that later hides do not open another collection view.
         pendingCollectionScreen = false;
      }
      base.OnHideComplete();
   }
}

public class GoneFishingProgressGameFlowButton : ButtonDelegate
{
   public GoneFishingCardSelectView cardSelect;

   public override void OnClick()
   {
      cardSelect.MoveToCollectionScreen();
      base.OnClick();
   }
}

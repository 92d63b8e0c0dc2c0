/*
 * Presents a single scratch game. OnGameCreated receives the scene and controller, sets up the
 * scratch card and starts the game. After that, the controller's ball calls and cell and card
 * changes are forwarded to the card area and the scratch card. SetupBingoCards builds the cards
 * and the puzzle panel, and the puzzle panel is shown only while the puzzle feature flag is on.
 * ShowCardCompleted builds a prize transaction of tokens, cash and puzzle pieces. If any bingo was
 * accepted or any tile cherries were won, it shows a reward screen that applies the transaction,
 * reports a scratchers play and starts the next game. Otherwise it shows the scratcher prize
 * screen, whose hide callback also starts the next game through the scene controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScratcherViewController : MonoBehaviour {

  public const string PuzzleFeatureName = "BP_Scratchers_Puzzle";

  public GameObject m_particleSource;
  public GameObject m_particleDestination;
  public BingoPopGame.CardLayoutController CardArea;
  public ParticleGameViewController m_ParticleStreamController;

  public ScratchCard m_card;
  public PuzzlePreviewPanelView m_puzzles;

  ScratcherSceneController m_sceneController;
  ScratcherController m_gameController;

  Stage m_stage;

  public void OnGameCreated(ScratcherSceneController sceneController, ScratcherController cntrl) {
    m_sceneController = sceneController;
    m_gameController = cntrl;


    // The card is set up before StartGame so it is ready for the first events the controller
    // sends.
    m_card.Setup(this, sceneController, cntrl);

    cntrl.StartGame();
  }

  public void OnBallCalled(int nNumber) {
    m_card.OnBallCalled(nNumber);
  }

  public void SetupBingoCards(List<Velrilix.Framework.Casual.Bingo.CardData> cards, BingoPopGame.BPGameLogicConfig config) {
    m_ParticleStreamController.Configure(m_particleSource, m_particleDestination, null);
    CardArea.ShowAutoDaubVisuals = false;
    CardArea.fastCallStatusObject.SetActive(false);
    CardArea.CreateCards(cards, null, m_ParticleStreamController, null, config);
    SetupPuzzles(config.StageData);
  }

  /// <summary>
  /// m_stage is stored whenever data is non-null, even with the feature off. A null data keeps the
  /// previous stage and hides the panel.
  /// </summary>
  public void SetupPuzzles(Stage data) {
    if (BingoPop.Get().features.GetValue(PuzzleFeatureName) && data != null) {
      m_puzzles.gameObject.SetActive(true);
      m_puzzles.Setup(data);
      
      m_stage = data;
    }
    else {
      if (data != null) {
        m_stage = data;
      }

      m_puzzles.gameObject.SetActive(false);
    }
  }

  public void PlayerBingosChanged(bool firstBingo) {
  }

  public void TransitionViewsIn() {
    CardArea.TransitionIn();
    m_card.GetComponent<TransitionView>().TransitionIn(true);
  }

  public void TransitionViewsOut() {
    CardArea.TransitionOut();
    m_card.GetComponent<TransitionView>().TransitionOut();
  }

  public void OnCellStateChanged(Velrilix.Framework.Casual.Bingo.CardCellData cellData) {
    CardArea.OnCellStateChanged(cellData);
  }

  public void OnCardStateChanged(Velrilix.Framework.Casual.Bingo.CardData cardData) {
    CardArea.OnCardStateChanged(cardData);
    // The card receives the number of valid bingos currently on the card.
    m_card.OnBingo(cardData.m_validBingos.Count);
  }

  public void ShowCardCompleted(int acceptedBingos, int rewardTileCherryCount, int bingoCoins, int bingoCherries, int puzzlePieces) {
    // Tokens combine both cherry sources; for example, 2 tile cherries and 3 bingo cherries give
    // 5.
    int cherries = rewardTileCherryCount + bingoCherries;
    var prizeTransaction = new Dictionary<string, int>();
    prizeTransaction.Add("tokens", cherries);
    prizeTransaction.Add("cash", bingoCoins);
    // Puzzle pieces are keyed by the stage's unmerged puzzle name, so m_stage must have been set
    // by SetupPuzzles.
    prizeTransaction.Add(m_stage.UnmergedPuzzleName(), puzzlePieces);

    // This branch is taken when either count is non-zero. With 0 bingos and 0 tile cherries, the
    // prize screen below is used.
    if (acceptedBingos != 0 || rewardTileCherryCount != 0) {
      List<RewardScreenView.RewardItem> rewardCells = new List<RewardScreenView.RewardItem>
      {
          new RewardScreenView.RewardItem(
            InventoryHelper.GetIconPath("tokens"),
            cherries,
            InventoryHelper.GetInventoryItemName("tokens", cherries),
            "tokens"
          ),
          new RewardScreenView.RewardItem(
            InventoryHelper.GetIconPath("cash"),
            bingoCoins,
            InventoryHelper.GetInventoryItemName("cash", bingoCoins),
            "cash"
          ),
          new RewardScreenView.RewardItem(
            InventoryHelper.GetIconPath("postcards"),
            puzzlePieces,
            InventoryHelper.GetInventoryItemName("postcards", puzzlePieces),
            m_stage.UnmergedPuzzleName()
          )
      };

      var rewarScreen = RewardScreenView.InstantiateWindowView(rewardCells, RewardScreenView.ScreenType.Default);
      // The inventory changes only when this callback runs, followed by the scoreboard event and a
      // fresh game.
      rewarScreen.Setup(delegate {
        BingoPop.Get().Inventory.Transaction(prizeTransaction, "scratch_card", "collect_prize");
        BPScoreboardEventBusController scoreboardEvents = BingoPop.Get().scoreboardEventBusController;
        scoreboardEvents.DispatchEvent(BPScoreboardEvents.EventType.PlayScratchers, 1);
        m_sceneController.SetupNewGame(true);
      });
      rewarScreen.Show();
    }
    else {
      var prizeScreen = (ScratcherPrizeScreen)WindowController.InstantiateWindowController(ScratcherPrizeScreen.ScratcherViewPrefab);
      prizeScreen.Setup(m_card, m_stage, acceptedBingos, rewardTileCherryCount, bingoCoins, bingoCherries, puzzlePieces, OnHideCardComplete);
      // Close and back buttons are hidden, so the hide callback is the path to the next game.
      prizeScreen.showCloseButton = DialogController.ConditionalBool.False;
      prizeScreen.showBackButton = DialogController.ConditionalBool.False;
      prizeScreen.Show();
    }
  }

  public void OnHideCardComplete() {
    m_sceneController.SetupNewGame(true);
  }
}

/*
 * Runs the scratcher game scene. Initialize hides the view template and calls SetupNewGame.
 * SetupNewGame builds a fresh game config from the lobby's current stage and loads the stage
 * settings (daubers, bet interval and reward tiles). It fixes the game at one auto-daubed card and
 * replaces the active view with a new clone of the template. It then creates a ScratcherController
 * and starts a new game. Update steps that controller every frame until it finishes. On the first
 * setup the view receives the game in OnSceneLoaded; on later setups, which the view starts after
 * a card completes, it receives it at the end of SetupNewGame.
 */
using UnityEngine;
using BingoPopGame;
using System.Collections.Generic;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Bingo;

public class ScratcherSceneController : BaseSceneController {

  public static string sceneName = "ScratcherGameScene";

  public ScratcherViewController m_gameViewControllerTemplate;
  public GameObject m_gameObjectContainer;

  ScratcherViewController m_activeGameViewController;

  ScratcherController m_gameController;

  BPGameSummaryData m_gameSummaryData;

  protected BPGameLogicConfig m_gameConfig;

  protected bool bIsSimulation;


  public ScratcherSceneController() : base() { }

  public override void Initialize() {
    bPreventSleepOnScreen = true;
    // The template only serves as a source for clones, each of which is activated in SetupNewGame.
    m_gameViewControllerTemplate.gameObject.SetActive(false);

    // SetupNewGame below replaces this config with a new one built from the lobby's current stage.
    m_gameConfig = Game.m_CurrentGameConfig;

    base.Initialize();

    // Passing false makes SetupNewGame run TransitionIn and leave OnGameCreated to OnSceneLoaded.
    SetupNewGame(false);
  }

  public override string GetBackgroundSpritePath() {
    return "Sprites/Scratchers/scratchBackground";
  }

  public override void TransitionIn(System.Action completion, bool animated) {
    base.TransitionIn(completion, animated);

    if (m_activeGameViewController != null) {
      m_activeGameViewController.TransitionViewsIn();
    }
  }

  public override void TransitionOut(System.Action completion, bool animated) {
    TransitionOutStart();
    TransitionViewsOut();

    if (m_activeGameViewController != null) {
      m_activeGameViewController.TransitionViewsOut();
    }

    // After transitionOutTime, completion still runs if this component has been destroyed (Unity's
    // overloaded null check), but TransitionOutComplete is skipped.
    BPTimerController.ScheduleTimer(transitionOutTime, delegate {
      if (this == null) {
        if (completion != null) completion();
      } else {
        TransitionOutComplete(completion);
      }
    });
  }

  public void QuitGame() {
    Game.viewStackController.TransitionTo(LobbySceneController.sceneName, true);
    Game.gameFlowController.ExitFlow();
    Game.audioManager.SetBackgroundMusic("Audio/Music/MenuMusic", true, 2f);
  }

  protected virtual void StepFrame(float deltaTime) {
    // Frames are ignored before a controller exists and after it reports finished.
    if (m_gameController != null && !m_gameController.IsFinished) {
      m_gameController.Update(deltaTime);
    }
  }

  public virtual void LoadStageConfigurationData() {
    m_gameConfig.InitializeRewardDistributionLogic();

    var isLastStage = false;
    // Without stage data the daubers are clones of the user's active dauber, or blank styles when
    // no BingoPop instance exists. With stage data, isLastStage is true while the stage's puzzles
    // are not all completed.
    if (m_gameConfig.StageData == null) {
      if (BingoPop.Get() != null) {
        m_gameConfig.m_userDauber = BingoPop.Get().userController.GetActiveDauber().Clone();
        m_gameConfig.m_gameDauber = BingoPop.Get().userController.GetActiveDauber().Clone();
      }
      else {
        m_gameConfig.m_userDauber = new DauberStyle("", null, "");
        m_gameConfig.m_gameDauber = new DauberStyle("", null, "");
      }
    }
    else {
      isLastStage = !m_gameConfig.StageData.ArePuzzlesCompleted();
    }

    m_gameConfig.SetBetInterval(1, isLastStage);

    ConfigureStageTiles();
  }

  /// <summary>
  /// Turns the stage's reward tiles at the current bet per card into card cells. An "xp" reward
  /// uses a fixed sprite and any other reward uses its catalog item image. Items missing from the
  /// catalog are logged and skipped. Each reward adds GetNumRewards cells, so a reward with 3 adds
  /// three identical cells.
  /// </summary>
  private void ConfigureStageTiles() {
    if (m_gameConfig.StageData == null) {
      Debug.Log("No stage data");
      return;
    }
    var rewards = m_gameConfig.StageData.GetRewardTiles(m_gameConfig.m_currentBetPerCard, false);

    var transformedRewards = new List<BPCardCellReward>();
    foreach (var reward in rewards) {
      string spriteName = "";
      if (reward.ItemName == "xp") {
        spriteName = "Sprites/GameView/RewardTiles/bingoCardBonusTileXP.png";
      }
      else {
        var rewardItem = Game.Catalogs.GetCollectibleItem(reward.ItemName);
        if (rewardItem == null) {
          Debug.Log("Error invalid? item type for: " + reward.ItemName);
          continue;
        }

        spriteName = rewardItem.image;
      }

      var numRewards = reward.GetNumRewards();
      for (int n = 0; n < numRewards; n++) {
        transformedRewards.Add(new BPCardCellReward(reward, spriteName, "Bonus Tile", "Bonus Tiles", "", "", EBPRewardType.StageTile));
      }
    }
    m_gameConfig.AddRewardsToAllCards(transformedRewards);

    // Puzzle tiles are added only while the puzzle feature flag is on, using the config's puzzle
    // tiles per card.
    if (BingoPop.Get().features.GetValue(ScratcherViewController.PuzzleFeatureName)) {
      var puzzleRewards = m_gameConfig.StageData.GetPostcardRewards(m_gameConfig.m_currentPuzzleTilesPerCard);
      var transformedPuzzleRewards = new List<BPCardCellReward>();
      foreach (var reward in puzzleRewards) {
        transformedPuzzleRewards.Add(new BPCardCellReward(reward, EBPRewardType.PuzzleTile));
      }
      m_gameConfig.AddRewardsToAllCards(transformedPuzzleRewards);
    }
  }

  public override void OnSceneLoaded() {
    base.OnSceneLoaded();

    // This completes the first setup, whose SetupNewGame call was made with transitionFinished
    // false.
    m_activeGameViewController.OnGameCreated(this, m_gameController);
  }

  protected virtual void Update() {
    float dt = Time.deltaTime;

    StepFrame(dt);
  }

  public void SetupNewGame(bool transitionFinished) {
    // The new config is stored both here and as the game-wide current config.
    m_gameConfig = BingoPop.Get().m_CurrentGameConfig = new BPGameLogicConfig(BingoPop.Get().lobbyController.currentStage);
    m_gameConfig.m_userFacebookID = BingoPop.Get().userController.facebookId;
    m_gameConfig.m_userID = BingoPop.Get().userController.UserID;
    m_gameConfig.m_startingUserLevel = BingoPop.Get().Inventory.Level;

    LoadStageConfigurationData();

    m_gameConfig.SetNumberOfCards(1);
    m_gameConfig.SetAutoDaub(true);

    m_gameSummaryData = new BPGameSummaryData(m_gameConfig);


    if (m_activeGameViewController != null) {
      // The previous game's view is destroyed before its replacement is cloned.
      Object.Destroy(m_activeGameViewController.gameObject);
    }

    m_activeGameViewController = Object.Instantiate(m_gameViewControllerTemplate).GetComponent<ScratcherViewController>();

    m_activeGameViewController.transform.SetParent(m_gameObjectContainer.transform, false);

    // For a replay, both TransitionViews have initializeInOutPosition cleared. A first setup runs
    // TransitionIn instead.
    if (transitionFinished) {
      var card = m_activeGameViewController.m_card;
      var cardTransitionView = card.GetComponent<TransitionView>();
      var cardArea = m_activeGameViewController.CardArea;
      var cardAreaTransitionView = cardArea.GetComponent<TransitionView>();

      cardTransitionView.initializeInOutPosition = false;
      cardAreaTransitionView.initializeInOutPosition = false;
    }
    else {
      TransitionIn(null, true);
    }

    m_activeGameViewController.gameObject.SetActive(true);

    // Sibling index sets draw order among the container's children.
    m_activeGameViewController.GetRectTransform().SetSiblingIndex(3);

    // The controller is created from the summary data, linked to the view and this scene, and only
    // then given the config through NewGame.
    m_gameController = new ScratcherController(m_gameSummaryData);
    m_gameController.SetScratcherViewController(m_activeGameViewController, this);
    m_gameController.NewGame(m_gameConfig);

    if (transitionFinished) {
      m_activeGameViewController.OnGameCreated(this, m_gameController);
    }
  }


}

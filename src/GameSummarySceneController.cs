/*
 * Scene controller for the game summary. Before base initialization it marks the game summary
 * scene state and takes the background from the last game's stage. Once the scene loads, it tells
 * the view controller that the transition in is complete.
 */
using UnityEngine;
using Velrilix.Framework.Casual.Bingo;
using Bingo.ReferenceData;
using BingoPopGame;

public class GameSummarySceneController : BaseSceneController
{
  public static string sceneName = "GameSummaryScene";

  public GameSummaryViewController viewController;

  public override void Initialize()
  {
    gameSceneID = UserController.GameSceneState.GameSummary;

    // Set before base.Initialize, and the last game config must be a BPGameLogicConfig for this
    // cast.
    LastBackgroundSprite = ((BPGameLogicConfig)Game.m_GameSummaryData.m_lastGameConfig).StageData.BackgroundSpritePath;

    base.Initialize();
  }

  public override string GetBackgroundSpritePath()
  {
    return ((BPGameLogicConfig)Game.m_GameSummaryData.m_lastGameConfig).StageData.BackgroundSpritePath;
  }


  public override void OnSceneLoaded()
  {
    base.OnSceneLoaded();

    viewController.OnTransitionInComplete();
  }

  void Update()
  {
    //don't do anything. Needs to be here for the scene to initialize properly.
  }
}

/*
 * Runs the chain of screens after a game. The path goes from the jackpot view, to the quick-daub
 * summary, to the detailed summary, to the level-up animation, to the postcard view, and finally
 * to ExitSummaryView. Each step hands the next step to its view as a Setup callback or as
 * onDialogHidden, so each screen starts only when the one before it is hidden, and a skipped step
 * calls the next one directly. The summary data is taken from BingoPop on Awake and OnEnable and
 * cleared on disable.
 */
using UnityEngine;
using Velrilix;
using System.Collections.Generic;
using Velrilix.Core;
using Velrilix.Library.Inventory;
using Bingo.Game;
using Velrilix.Framework.Casual;
using BingoPopGame;

public class GameSummaryViewController : MonoBehaviour
{
   protected BingoPopGame.BPGameSummaryData m_gameSummaryData;

   void Awake()
   {
      GetGameSummaryData();
   }

   void Start()
   {
   }

   public void OnTransitionInComplete()
   {
      // The chain starts only if this object is still active when its transition in finishes.
      if(this.gameObject.activeSelf)
      {
         TryJackpotScreen();
      }
   }

   private void GetGameSummaryData()
   {
      // An existing reference is kept. OnDisable clears it, so re-enabling fetches BingoPop's
      // current summary.
      if (m_gameSummaryData != null)
         return;

      if (BingoPop.Get() != null)
         m_gameSummaryData = BingoPop.Get().m_GameSummaryData;
   }

   private void OnDisable()
   {
      m_gameSummaryData = null;
   }

   private void OnEnable()
   {
      GetGameSummaryData();
   }
   
   public void TryJackpotScreen()
   {
      if( m_gameSummaryData.m_TotalJackpotsWon > 0)
      {
         JackpotWinningView view = (JackpotWinningView)WindowController.InstantiateWindowController(JackpotWinningView.JackpotWinningPrefab);
         view.Setup(ShowQuickDaubSummary);
         view.Show();
      }
      else
      {
         ShowQuickDaubSummary();
      }
   }

   public void TryLevelUp()
   {
      int previousLevel = m_gameSummaryData.m_startingUserLevel;
      int currentLevel = BingoPop.Get().Inventory.Level;

      // The animation plays only when the inventory level is above the level at the start of the
      // game; it is set up with the earlier level.
      if (previousLevel < currentLevel)
      {
         GameObject levelUpObject = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(LevelUpAnimation.LevelUpAnimationPrefab));

         levelUpObject.transform.SetParent(CasualSceneManager.GetCanvas().transform, false);

         LevelUpAnimation view = levelUpObject.GetComponent<LevelUpAnimation>();
         view.Setup(previousLevel, TryPostcardScreen);
         view.Show(); 

         if (BingoPop.Get().m_adjust != null)
         {
            Dictionary<string, string> callbackParams = new Dictionary<string, string>()
            {
               { "level_up", currentLevel.ToString() }
            };
            // Events go out only when the current level is exactly 3, 5 or 10, so a jump from 2 to
            // 4 sends none.
            switch(currentLevel)
            {
               case 3:
                  BingoPop.Get().m_adjust.SendAdjustEvent(AdjustEventsConstants.LEVEL_UP_3, callbackParams);
                  break;
               case 5:
                  BingoPop.Get().m_adjust.SendAdjustEvent(AdjustEventsConstants.LEVEL_UP_5, callbackParams);
                  break;
               case 10:
                  BingoPop.Get().m_adjust.SendAdjustEvent(AdjustEventsConstants.LEVEL_UP_10, callbackParams);
                  break;
            }
         }
      }
      else
      {
         TryPostcardScreen();
      }
      
   }
   
   public void ShowQuickDaubSummary()
   {
      if (m_gameSummaryData.GetBPGameLogicConfig().QuickDaubEnabled())
      {
         QuickDaubSummaryView view = (QuickDaubSummaryView)WindowController.InstantiateWindowController(QuickDaubSummaryView.Prefab);
         view.Setup(m_gameSummaryData);
         view.onDialogHidden = ShowGameSummary;
         view.Show();
      }
      else
      {
         this.ShowGameSummary();
      }

   }

   public void ShowGameSummary()
   {
      // Pending scoreboard events are sent and then cleared before the summary opens, so calling
      // this again does not send them twice.
      DispatchGameScoreboardEvents();

      DetailedGameSummaryView view = (DetailedGameSummaryView)WindowController.InstantiateWindowController(DetailedGameSummaryView.Prefab);
      view.Setup(m_gameSummaryData);
      view.onDialogHidden = TryLevelUp;
      view.Show();
   }

   public void TryPostcardScreen()
   {
      bool bHasPostcard = HasPostcardsToAdd();

      if (bHasPostcard)
      {  
         BPGameLogicConfig config =  m_gameSummaryData.GetBPGameLogicConfig();
         // When the stage skips the postcard screen, the chain goes straight to exit, just as it
         // does when there are no postcards.
         if (config.StageData.skipPostcardScreen == false)
         {
            HighStakesPostcardView view = (HighStakesPostcardView)WindowController.InstantiateWindowController(HighStakesPostcardView.HighStakesPostcardViewPrefab);

            view.Setup(config.StageData);
            view.onDialogHidden = ExitSummaryView;
            view.Show();
         }
         else 
         {
            ExitSummaryView();
         }
      }
      else
      {
         ExitSummaryView();
      }
   }

   public bool HasPostcardsToAdd()
   {
      BPGameLogicConfig config = m_gameSummaryData.GetBPGameLogicConfig();

      // With no stage data, or in SpecialObject mode, there are never postcards to add.
      if( config.StageData == null || config.StageData.ruleSet == Bingo.ReferenceData.RDMode.GameMode.SpecialObject)
      {
         return false;
      }

      Stage stageData = config.StageData;
      string stageRef = stageData.stageRef;
      InventoryController inventory = BingoPop.Get().Inventory;
      int unMergedCount = inventory.QuantityOfItem(stageData.UnmergedPuzzleName());

      if( unMergedCount <= 0)
      {
         return false;
      }

      int completedCount = inventory.QuantityOfItem(stageData.CompletedPuzzleName());

      // This returns true only when at least one unmerged piece exists and fewer completed puzzles
      // than the stage total are held. For example, 2 unmerged and 3 of 5 completed gives true.
      if (completedCount >= stageData.GetTotalPuzzleCount())
      {
         return false;
      }

      return true;
   }   

   public void ExitSummaryView()
   {

      // The daily game is marked as played before the game flow moves on.
      BingoPop.Get().dailyGamePlayedController.SetGamePlayed(BingoPop.Get());
      BingoPop.Get().gameFlowController.GoToNextStep();
   }

   public void DelayExitSummaryView()
   {
      // Exits after a one-second delay.
      VelrilixTimer.SetTimeout(1.0f, ExitSummaryView);
   }

   protected void DispatchGameScoreboardEvents()
   {
      BPScoreboardEventBusController scoreboardEventBusController = BingoPop.Get().scoreboardEventBusController;

      Dictionary<BPScoreboardEvents.EventType, int> gameSummaryEvents = m_gameSummaryData.GetPendingScoreboardEvents();

      scoreboardEventBusController.DispatchEvents(gameSummaryEvents);

      m_gameSummaryData.ClearPendingScoreboardEvents();
   }
}

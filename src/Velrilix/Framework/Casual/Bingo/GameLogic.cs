using System;
using System.Collections.Generic;

using UnityEngine;

namespace Velrilix.Framework.Casual.Bingo
{
  /// <summary>
  /// Runs the round's state machine, bingo validation and reward granting; it talks to the UI only
  /// through the BingoCallbackData it was given.
  /// </summary>
  public class GameLogic
  {

    public enum Type
    {
      Offline = 0,
      Online = 1,
      Tutorial = 2
    }

    public enum GameState
    {
      Idle = 0,
      Waiting,
      Starting,
      InProgress,
      RoundOver,
    }

    protected GameData m_gameData;
    protected GameState m_currentState = GameState.Idle;
    protected GameLogicConfig m_gameConfig;
    protected PowerupLogic m_powerupLogic;
    protected CollectionLogic m_collectionLogic;
    protected BingoValidator m_validator;

    private BingoCallbackData m_callbacks;
    private int m_nTotalBingos2CallsOld = 0;
    protected int m_nNumBingosForLastCall = 0;

    /**
     ** The base constructor for all game logic methods.  The idea is that to 
     ** do some basics such as ball calling, validating balls, overall game logic etc.
     ** This is a start and will be inherited by respective server or client commands (daub or autodaub)
     ** The intention is that there will be no direct communication with the UI.  Such communication will be 
     * done via the callbacks interface.
     */
    public GameLogic()
    {
    }
    
    

    public GameData GetGameData()
    {
      return m_gameData;
    }

    protected virtual GameData CreateGameData(GameLogicConfig logicData, GameSummaryData gameSummaryData)
    {
      return new GameData(logicData, gameSummaryData);
    }

    /// <summary>
    ///  Start-up:  Call this method to prepare for game start (using the configuration data)
    ///  It will invoke a method used for create a specified amount of cards using the GameLogicConfig.
    ///  The result of this call (success) will depend on the legitimiacy of this GameLogicConfig
    ///  object in terms of memory and such like.
    /// </summary>
    public virtual void Configure(GameLogicConfig logicData, GameSummaryData  gameSummaryData)
    {
      m_gameConfig = logicData;
      m_gameData = CreateGameData(logicData, gameSummaryData);

      m_validator = new BingoValidator(logicData.m_sbingoPatterns);

      // Cell state changes and ball calls go through this class first so bingos and powerups get
      // processed; the other callbacks go straight to the UI.
      var gameDataCallbacks = new BingoCallbackData()
      {
        m_cellCallbacks = new CellCallbackData()
        {
          m_OnCellStateChanged = OnCellStateChanged,
          m_OnCellRewardAdded = m_callbacks.m_cellCallbacks.m_OnCellRewardAdded
        },
        m_cardCallbacks = new CardCallbackData()
        {
          m_OnBallCalled = OnBallCalled,
          m_OnCardStateChanged = m_callbacks.m_cardCallbacks.m_OnCardStateChanged,
          m_OnBingosChanged = m_callbacks.m_cardCallbacks.m_OnBingosChanged
        },
        m_powerupCallbacks = m_callbacks.m_powerupCallbacks
      };

      m_gameData.SetupCallbacks(gameDataCallbacks);
      // Cards are built only after the callbacks are in place, so events raised while building
      // reach their handlers.
      m_gameData.ConfigureCards();


      m_powerupLogic = CreatePowerupLogic(logicData.m_powerupConfig);
      
      //subscribe to card and game callbacks, set the callbacks for the powerup logic
      m_powerupLogic.SetupCallbacks(m_callbacks.m_powerupCallbacks);
      
      //cache a list of the powerups we support on this Stage as defined by the server
      m_gameData.ConfigurePowerups(logicData.GetPowerups());

      m_collectionLogic = CreateCollectionLogic(logicData.m_collectionConfig);

      m_gameData.ConfigureCollectionItems(logicData.GetCollectionEvents());
      
      if ( m_callbacks.m_powerupCallbacks.m_OnPowerupsRolled != null )
      {
        m_callbacks.m_powerupCallbacks.m_OnPowerupsRolled(m_gameData.m_gamePowerups);
      }

    }

    protected virtual PowerupLogic CreatePowerupLogic(PowerupLogicConfig logicData)
    {
      return new PowerupLogic(m_gameData, logicData);
    }

    protected virtual CollectionLogic CreateCollectionLogic(CollectionLogicConfig config)
    {
      return new CollectionLogic(m_gameData, config);
    }

    public void SetupCallbacks(BingoCallbackData callbacks)
    {
      m_callbacks = callbacks;
    }


    /// <summary>
    /// Interface calls these method in order to propagate changes back to the UI.
    /// This is set as an apposed to an accessors so we can construct the GameLogic 
    /// and GameConfig objects with unique scope on each page without static instances 
    /// confusing the issue
    /// </summary>
    public List<CardData> GetCards()
    {
      return m_gameData.m_bingoCards;
    }
    /// <summary>
    /// Call this method to do finalize any game start methods. It includes 
    /// any daubable free cells.
    /// </summary>
    public virtual void OnGameStarted()
    {
      if ( m_powerupLogic != null )
      {
        m_powerupLogic.OnGameStarted();
      }
      
      if (m_gameConfig.m_bFreeCenterDaub)
      {
        foreach (CardData cardData in m_gameData.m_bingoCards)
        {
          // Integer division picks the centre cell, e.g. column 2 and row 2 on a 5x5 card.
          cardData.AddFreeDaub(m_gameConfig.m_columns / 2, m_gameConfig.m_rows / 2, true);
        }
      }
    }
    /// <summary>
    /// Use this method to change the current game state.  This wil also prepare the 
    /// start of a new round when moving from RoundOver to Waiting(i.e. New Round) 
    /// </summary>
    public virtual void SetGameState(GameState newState)
    {
      if (m_currentState != newState)
      {
        m_currentState = newState;
        if (m_currentState == GameState.InProgress)
        {
          OnGameStarted();
        }
        else if (m_currentState == GameState.RoundOver)
        {
          m_gameData.m_roundEndTime = m_gameConfig.m_fRoundEndTime;
        }
      }
    }

    /// <summary>
    /// Use this method to retrieve the current game state.
    /// </summary>
    public GameState GetGameState()
    {
      return m_currentState;
    }

    /// <summary>
    /// Returns whether the game is currently in progress.
    /// </summary>
    public virtual bool Update(float deltaTime)
    {
      if (m_currentState != GameState.InProgress)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Ends the round when the round end conditions are met.
    /// </summary>
    protected virtual bool ProcessGameLogic()
    {
      // Check to see if we need to bail
      if (CheckRoundEndConditions())
      {
        OnRoundEnded();
        return false;
      }
      
      return true;
    }

    /// <summary>
    /// Use this to check the round end conditions.  This includes the maximum number of balls 
    /// have been called on the cards.  Or if the player has exceeded the maximum number 
    /// of bingos allowed per game (i.e. below)
    /// </summary>
    protected virtual bool CheckRoundEndConditions()
    {
      // The player has finished the game if they hote their maximum allowed number of bingos.
      if (PlayerFinishedGame())
      {
        return true;
      }

      // Uses the same last-index test as CallBall, so the round ends once the last allowed ball
      // has been called.
      if (m_gameData.m_currentBallIndex >= m_gameData.m_totalRoundCallLimit - 1)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Use this to test whether the player has won, typically when checking for bingos.  It 
    /// tests for bingos that they have won across all cards regardless of rounds
    /// </summary>
    public virtual bool PlayerFinishedGame()
    {
      if (m_gameData.GetTotalPlayerBingos() >= m_gameData.m_maxPlayerBingos)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Use this to reset the number of bingos called since last collection on server...
    /// </summary>
    private void UpdateNumBingosForLastCall()
    {
      m_nTotalBingos2CallsOld = m_nTotalBingos2CallsOld + m_nNumBingosForLastCall;
      m_nNumBingosForLastCall = m_gameData.GetTotalRoundBingos() - m_nTotalBingos2CallsOld;
    }

    /// <summary>
    /// Use this to call a new ball at start of game, or at any time on new call interval...
    /// </summary>
    protected bool CallNewBall()
    {
      bool isOkToCall = m_gameData.CallBall();
      if (isOkToCall)
      {
        UpdateNumBingosForLastCall();
      }
      return isOkToCall;
    }

    /// <summary>
    /// Rewards are granted even when validateBingo is false, but never for a card already at its
    /// bingo cap.
    /// </summary>
    protected void OnCellStateChanged(CardCellData cell, bool validateBingo = true)
    {
      CardData card = m_gameData.m_bingoCards[cell.m_cardIndex];

      // Don't daub on a full card.
      if (cell.m_cellState != CardCellData.CellState.Blank 
      &&  card.m_validBingos.Count >= card.m_maxBingos)
      {
        return;
      }

      // Check for bingo.
      if (cell.m_cellState != CardCellData.CellState.Blank && validateBingo)
      {
        DoBingoCheck(cell.m_cardIndex);
      }

      // Grant the rewards for daubing this cell.
      if (cell.m_cellState != CardCellData.CellState.Blank)
      {
        GrantCellRewards(cell);
      }

      // Propogate the callback..
      if (m_callbacks.m_cellCallbacks.m_OnCellStateChanged != null)
      {
        m_callbacks.m_cellCallbacks.m_OnCellStateChanged(cell, validateBingo);
      }
    }

    /// <summary>
    /// Use this do determine if any cards have near bingos and record them as such...
    /// </summary>
    public int UpdateNearBingos()
    {
      List<CardData> cards = m_gameData.m_bingoCards;
      // Returns one list per card in card order, so index i lines up with cards[i].
      List<List<BingoData>> nearBingos = GetAllNearBingos(1);
      int nTotalNearBingos = 0;
      for (int i = 0; i < cards.Count; i++)
      {
        cards[i].m_nearBingos = nearBingos[i];
        nTotalNearBingos += nearBingos[i].Count;
      }
      return nTotalNearBingos;
    }

    public int GetPowerupInterval()
    {
      return m_powerupLogic.GetPowerupInterval();
    }

    /// <summary>
    /// Validates the card for new bingos and records them.
    /// </summary>
    protected virtual void DoBingoCheck(int cardIndex)
    {
      CardData card = m_gameData.m_bingoCards[cardIndex];
      // The validator receives the called numbers so it can judge which cells count.
      List<BingoData> newBingos = m_validator.ValidateBingo(cardIndex, card, m_gameData.m_calledNumbers);

      int oldBingos = card.m_validBingos.Count;

      // This will automatically handle adding the bingos to the card.
      if (newBingos.Count > 0 && card.UpdateBingoCount(newBingos))
      {
        // Track the overall game state stuff.
        m_gameData.RecordNewBingo(card);

        Action<int> callback = m_callbacks.m_cardCallbacks.m_OnBingosChanged;
        if (callback != null)
        {
          callback(newBingos.Count);
        }
      }
    }

    /// <summary>
    /// Use this to check for cards that have 1 missing point in any bingo.  Useful for encouraging 
    /// greater user engagment (i.e. to stay until the end -- it helps prevents user modification)
    /// </summary>
    protected List<List<BingoData>> GetAllNearBingos(int maxMissingDaubs)
    {
      List<CardData> cards = m_gameData.m_bingoCards;
      List<List<BingoData>> allNearBingos = new List<List<BingoData>>();
      foreach (CardData card in cards)
      {
        allNearBingos.Add(m_validator.GetNearBingos(card, m_gameData.m_calledNumbers, maxMissingDaubs));
      }

      return allNearBingos;
    }

    /// <summary>
    /// Grants the rewards on a daubed cell, dropping card cell rewards, and clears them from the cell.
    /// </summary>
    protected void GrantCellRewards(CardCellData cellData)
    {
      List<CardCellReward> allRewards = cellData.GetCellRewards();
      if (allRewards != null && allRewards.Count > 0)
      {
        //Use this backwards iteration to remove items of same type.  You cannot remove from an 
        //iterator safely...
        for (int i = allRewards.Count - 1; i >= 0; i--)
        {
          CardCellReward cardReward = allRewards[i];
          int cardRewType = cardReward.RewardType;

          //Only card cell reward, ignore this cardReward if it is anything else
          if( cardRewType != (int)CardCellReward.ERewardType.BingoTile )
          {
            continue;
          }
          allRewards.RemoveAt (i);
        }
        m_gameData.GrantCardCellRewards(cellData.m_cardIndex, allRewards);

        // We requeued those rewards up in the game data, or we destroyed them and need
        // to get rid of them.  Either way, kill them.
        cellData.ClearRewards();
      }
    }

    /// <summary>
    /// Tell the powerup logic that a new ball was called.
    /// </summary>
    protected virtual void OnBallCalled(List<BallData> ballData, List<BallData> nextBallData)
    {
      if (m_powerupLogic != null)
      {
        m_powerupLogic.OnBallCalled(ballData);
      }
      if (m_callbacks.m_cardCallbacks.m_OnBallCalled != null)
      {
        m_callbacks.m_cardCallbacks.m_OnBallCalled(ballData, nextBallData);
      }
    }

    /// <summary>
    /// Daubs the touched cell if its number has been called and the card
    /// has not reached its maximum number of bingos.
    /// </summary>
    public void OnCellTouched(int column, int row, int cardIndex)
    {

      // Checks the bingo cap before the number, so a full card ignores every touch.
      if (m_gameData.m_bingoCards[cardIndex].GetBingoCount() >= m_gameData.m_bingoCards[cardIndex].m_maxBingos)
      {
        return;
      }

      // GetCellNumber takes row before column, while DaubCard takes column before row.
      int cellNumber = m_gameData.m_bingoCards[cardIndex].GetCellNumber(row, column);
      if (m_gameData.m_calledNumbers.Contains(cellNumber))
      {
        m_gameData.m_bingoCards[cardIndex].DaubCard(column, row, false, true);
      }
    }

    /// <summary>
    /// Moves the game into the RoundOver state if it is not there already.
    /// </summary>
    protected void OnRoundEnded()
    {
      if (m_currentState == GameState.RoundOver)
        return;

      SetGameState(GameState.RoundOver);
    }

  }
}//Velrilix.Framework.Casual.Bingo

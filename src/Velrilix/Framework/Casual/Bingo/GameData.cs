/*
 * Holds one bingo round's cards, ball sequence, called numbers and bingo counts, and steps through
 * the ball sequence. The constructor copies limits from the config, then ConfigureCards has a
 * generator fill the balls and cards. Card events are wired back through protected forwarders that
 * relay to the delegates stored by SetupCallbacks. Each CallBall advances m_currentBallIndex by
 * one call's worth of balls and hands them to OnBallCalled. That method logs their numbers, tells
 * every card, then raises the ball-called delegate.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Velrilix.Framework.Casual.Bingo
{
  public class GameData 
  {
    public static int MaxBallCallCount = 75;
    /// <summary>
    /// Thirteen patterns separated by semicolons; each is five comma-separated rows of five
    /// characters, forming a 5x5 grid.
    /// </summary>
    public const string defaultBingoPattern = "XOOOO,XOOOO,XOOOO,XOOOO,XOOOO;OXOOO,OXOOO,OXOOO,OXOOO,OXOOO;OOXOO,OOXOO,OOXOO,OOXOO,OOXOO;OOOXO,OOOXO,OOOXO,OOOXO,OOOXO;OOOOX,OOOOX,OOOOX,OOOOX,OOOOX;XXXXX,OOOOO,OOOOO,OOOOO,OOOOO;OOOOO,XXXXX,OOOOO,OOOOO,OOOOO;OOOOO,OOOOO,XXXXX,OOOOO,OOOOO;OOOOO,OOOOO,OOOOO,XXXXX,OOOOO;OOOOO,OOOOO,OOOOO,OOOOO,XXXXX;XOOOO,OXOOO,OOXOO,OOOXO,OOOOX;OOOOX,OOOXO,OOXOO,OXOOO,XOOOO;XOOOX,OOOOO,OOOOO,OOOOO,XOOOX";

    public bool m_bChargedForGame = false;
  
    public string m_stageReference = string.Empty;
    protected int m_totalRoundBingos = 0;
    public int m_totalRoundCallLimit = 0;

    public float m_roundEndTime = 10;

    public int m_maxPlayerBingos = 16;
    public int m_maxRoundBingos = 999;
    public float m_minGameTime = -100.0f;
    public int m_currentBallIndex = -1;  // This is -1 until a ball has been called.

    public List<CardData> m_bingoCards = new List<CardData>();
    public List<BallData> m_bingoBalls = new List<BallData>();
    public List<PowerupData> m_gamePowerups = new List<PowerupData>();
    public List<int> m_calledNumbers = new List<int>();

 
    protected Action<CardCellData, bool> m_onCellStateChanged;
    private Action<CardData> m_onCardStateChanged;
    private Action<CardCellData> m_onCellRewardAdded;
    private Action<List<BallData>, List<BallData>> m_onBallCalled;

    protected GameSummaryData m_gameSummaryData;
    protected GameLogicConfig m_logicData;
    protected ICardGenerator m_cardGenerator;

    public GameData(GameLogicConfig logicData, GameSummaryData gameSummaryData)
    {
      m_logicData = logicData;
      m_gameSummaryData = gameSummaryData;

      m_totalRoundCallLimit = logicData.m_totalBalls;
      m_stageReference = logicData.m_sStageRef;
      // Caps bingos across all cards: with the config defaults of 4 cards and 4 bingos per card
      // this gives 16, replacing the field default.
      m_maxPlayerBingos = logicData.m_totalCards * logicData.m_maxBingosPerCard;
      m_maxRoundBingos = logicData.m_maxBingosPerRound;
    }

    //card creation for server
    public virtual void ConfigureCards()
    {
      m_cardGenerator = CreateCard();
      // The generator replaces m_bingoBalls and m_bingoCards through out parameters, discarding
      // the empty lists from the field initializers. The forwarders passed in read the stored
      // delegates at call time, so they do nothing until SetupCallbacks has stored non-null ones.
      m_cardGenerator.ConfigureCards(m_logicData, OnCardStateChanged, OnCellRewardAdded, OnCellStateChanged,
        out m_bingoBalls, out m_bingoCards);
    }

    /// <summary>
    /// Factory hook; overriding it changes how cards and the ball sequence are generated without
    /// touching ConfigureCards.
    /// </summary>
    public virtual ICardGenerator CreateCard()
    {
      return new StandardCardGenerator(); 
    }
  
    public void SetupCallbacks(BingoCallbackData callbacks)
    {
      m_onBallCalled = callbacks.m_cardCallbacks.m_OnBallCalled;
      m_onCardStateChanged = callbacks.m_cardCallbacks.m_OnCardStateChanged;
      m_onCellStateChanged = callbacks.m_cellCallbacks.m_OnCellStateChanged;
      m_onCellRewardAdded = callbacks.m_cellCallbacks.m_OnCellRewardAdded;
    }

    public virtual void ConfigurePowerups(List<PowerupData> powerups)
    {
      m_gamePowerups.AddRange(powerups);
    }

    public virtual void ConfigureCollectionItems(List<CollectionEventConfigData> events)
    {
      if ( events == null || events.Count == 0 )
      {
        Debug.Log("No collection events active");
        return;
      }
    }
    
    //used for bonus rounds where we need to ensure none of the cells are pre-daubed
    //we add powerups to all cells while keeping their original state
    public virtual void AddRewardToAllCells(CardCellReward reward)
    {
      // The same reward object is added to every cell of every card, and each cell's daub state is
      // left as it was.
      for (int cardIndex = 0; cardIndex < this.m_bingoCards.Count; ++cardIndex)
      {
        foreach (List<CardCellData> cells in m_bingoCards[cardIndex].m_cells)
        {
          foreach (CardCellData cell in cells)
          {
            cell.AddReward(reward);
          }
        }
      }
    }
    
    public virtual void AddCardCellReward(CardCellReward reward)
    {
      for ( int cardIndex = 0; cardIndex < m_bingoCards.Count; ++cardIndex )
      {
        // Placement is left to each card, with one SpawnRewardOnCard call per card.
        m_bingoCards[cardIndex].SpawnRewardOnCard(reward);
      }  
    }

    /// <summary>
    /// Returns false once the ball list or call limit is used up. With one ball per call and a
    /// limit of 29 over 29 balls, the first call moves the index from -1 to 0 and each later call
    /// moves it on by one; the call reaching index 28 succeeds and the next stops here, so 29 calls
    /// succeed.
    /// </summary>
    public virtual bool CallBall()
    {
      if (m_currentBallIndex >= (m_bingoBalls.Count - 1) 
      ||  m_currentBallIndex >= m_totalRoundCallLimit - 1)
      {
        return false;
      }
      List<BallData> previousBalls = new List<BallData>();
      List<BallData> currentBall = new List<BallData>();
      List<BallData> nextBalls = new List<BallData>();

      // Archive the balls that have been called already.
      if (m_currentBallIndex >= 0)
      {
        // Collects the previous call's balls and leaves the index on the first ball of this call;
        // with two balls per call, index 0 becomes 2 after archiving balls 0 and 1.
        for (int i = 0; i < m_logicData.m_numBallsPerCall && m_currentBallIndex < m_totalRoundCallLimit; i++)
        {
          previousBalls.Add(m_bingoBalls[m_currentBallIndex]);
          ++m_currentBallIndex;
        }
      }
      else
      {
        ++m_currentBallIndex;
      }

      // Archiving the last call's balls can push the index to the end: with two per call and a
      // limit of 29, index 27 becomes 29 and false is returned without raising a call.
      if (m_currentBallIndex >= m_bingoBalls.Count || m_currentBallIndex >= m_totalRoundCallLimit)
      {
        return false;
      }

      for (int i = 0; i < m_logicData.m_numBallsPerCall; i++)
      {
        int currentNextBallIndex = m_currentBallIndex + i;
        // Never pass in a ball that is too far down the list.
        if (currentNextBallIndex >= m_totalRoundCallLimit)
        {
          break;
        }
        // Ensure that we don't pass in a ball that doesn't exist.
        if (currentNextBallIndex >= 0 && currentNextBallIndex <= (m_bingoBalls.Count - 1))
        {
          currentBall.Add(m_bingoBalls[currentNextBallIndex]);
        }
      }

      // Find the balls on the NEXT call.  We don't technically have to do this, but 
      // it can be useful for visually depicting where the balls are headed.
      for (int i = 0; i < m_logicData.m_numBallsPerCall; i++)
      {
        // Looks one full call ahead: with two balls per call at index 2 this picks balls 4 and 5,
        // if they exist and are within the limit.
        int futureBallsIndex = m_currentBallIndex + m_logicData.m_numBallsPerCall + i;
        if (futureBallsIndex >= 0 && futureBallsIndex <= (m_bingoBalls.Count - 1) 
        &&  futureBallsIndex < m_totalRoundCallLimit)
        {
          nextBalls.Add(m_bingoBalls[futureBallsIndex]);
        }
      }

      OnBallCalled(previousBalls, currentBall, nextBalls);

      return true;
    }
  
    //used to call cell touches from the player
    public void DaubCell(int column, int row, int cardIndex)
    {
      // No check against the called numbers is made here; the card's DaubCard decides what happens
      // to the cell.
      m_bingoCards[cardIndex].DaubCard(column, row, false, true);
    }
  
    protected void OnCardStateChanged(CardData cardData)
    {
      //propagate state up from the CardData 
      if (m_onCardStateChanged != null)
      {
        m_onCardStateChanged(cardData);
      }
    }
    protected void OnCellRewardAdded(CardCellData cell)
    {
      //propagate state up from the CardData 
      if (m_onCellRewardAdded != null)
      {
        m_onCellRewardAdded(cell);
      }
    }
    protected void OnCellStateChanged(CardCellData cell, bool validateBingo)
    {
      //propagate state up from the CardData 
      if (m_onCellStateChanged != null)
      {
        m_onCellStateChanged(cell, validateBingo);
      }
    }
    //Accessors
    public int GetTotalRoundBingos()
    {
      return m_totalRoundBingos;
    }
    public int GetTotalPlayerBingos()
    {
      int totalBingos = 0;
      foreach (CardData card in m_bingoCards)
      {
        totalBingos += card.m_validBingos.Count;
      }
      return totalBingos;
    }
    //Helpers for tracking rewards
    public void GrantCardCellRewards(int cardIndex, List<CardCellReward> newRewards)
    {
      m_gameSummaryData.AddCardCellRewards(cardIndex, newRewards);
    }
    public void RecordNewBingo(CardData cardData)
    {
      // Adds one per call however many bingos the card just gained, while the summary receives the
      // card's full current total, overwriting its earlier value for that index.
      m_totalRoundBingos++;
      m_gameSummaryData.UpdateTotalBingos(cardData.m_cardIndex, cardData.m_validBingos.Count);
    }

    protected virtual void OnBallCalled(List<BallData> lastBalls, List<BallData> currentBalls, List<BallData> nextBalls)
    {
      if ( currentBalls != null )
      {
        for ( int callIndex = 0; callIndex < currentBalls.Count; ++callIndex)
        {
          // Numbers are recorded before the cards are told, so anything a card does in response,
          // such as a bingo check against m_calledNumbers, already sees them.
          m_calledNumbers.Add(currentBalls[callIndex].m_callNumber);
        }
      }
      foreach (CardData cardData in m_bingoCards)
      {
        cardData.OnBallCalled(currentBalls);
      }
      if (m_onBallCalled != null)
      {
        m_onBallCalled(currentBalls, nextBalls);
      }
    }
  }
}//Velrilix.Framework.Casual.Bingo

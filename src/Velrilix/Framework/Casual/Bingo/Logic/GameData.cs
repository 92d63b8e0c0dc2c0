using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Velrilix.Framework.Casual.Bingo.Logic
{
    #region Ball Data
    /// <summary>
    /// One called ball. The column is derived from the number, assuming numbers are split evenly
    /// over columns.
    /// </summary>
    public class BallData
    {
        public int m_column;		//the column that the ball was called from
        public int m_callNumber;	//the number that the ball called
        public int m_callIndex;		//the index of this number in the list of total calls

        public BallData(int callNumber, int callIndex, int columnCount)
        {
            //store the call number and the call index
            m_callNumber = callNumber;
            m_callIndex = callIndex;

            //Calculate the column that the number was called from.
            //We need to determine how many numbers one column will call out of the possible 75 balls. 
            int callCountPerColum = (int)(GameData.MaxBallCallCount / columnCount);

            //Next we take the number (callNumber) and divide it by the amount per column and floor the answer to determine the column.
            //This converts an int to a float, so we need to make sure that the answer is cast to an int.
            m_column = Mathf.FloorToInt( (float)(callNumber - 1) / (float)callCountPerColum);
        }
    }
    #endregion

    #region Game Data
    //used to pass in balls & cards
    public class GameData
    {
        /// <summary>
        /// Patterns are separated by ';' and rows by ','; X marks a required cell. The thirteen
        /// entries are five columns, five rows, two diagonals and the four corners.
        /// </summary>
        public const string defaultBingoPattern = "XOOOO,XOOOO,XOOOO,XOOOO,XOOOO;OXOOO,OXOOO,OXOOO,OXOOO,OXOOO;OOXOO,OOXOO,OOXOO,OOXOO,OOXOO;OOOXO,OOOXO,OOOXO,OOOXO,OOOXO;OOOOX,OOOOX,OOOOX,OOOOX,OOOOX;XXXXX,OOOOO,OOOOO,OOOOO,OOOOO;OOOOO,XXXXX,OOOOO,OOOOO,OOOOO;OOOOO,OOOOO,XXXXX,OOOOO,OOOOO;OOOOO,OOOOO,OOOOO,XXXXX,OOOOO;OOOOO,OOOOO,OOOOO,OOOOO,XXXXX;XOOOO,OXOOO,OOXOO,OOOXO,OOOOX;OOOOX,OOOXO,OOXOO,OXOOO,XOOOO;XOOOX,OOOOO,OOOOO,OOOOO,XOOOX";

        public static int MaxBallCallCount = 75;

        /// <summary>
        /// -1 means no ball has been called yet; CallBall increments it before reading.
        /// </summary>
        public int m_currentBallIndex = -1;
        public List<CardData> m_bingoCards = new List<CardData>();
        public List<BallData> m_bingoBalls = new List<BallData>();
        public List<PowerupData> m_gamePowerups = new List<PowerupData>();
        protected int m_totalRoundBingos = 0;
        public int m_playerBingoCount = 0;
        public int m_totalRoundCallLimit = 0;
        public List<int> m_calledNumbers = new List<int>();
        protected System.Action<CardCellData, bool> m_onCellStateChanged;
        private System.Action<CardData> m_onCardStateChanged;
        private System.Action<CardCellData> m_onCellRewardAdded;
        private System.Action<BallData, BallData> m_onBallCalled;

        protected GameSummaryData m_gameSummaryData;

        protected GameLogicConfig m_logicData;
        protected CardGenerator m_cardGenerator;

        public string m_stageReference = string.Empty;

        public float m_roundEndTime = 10f;
        public int m_maxPlayerBingos = 16;
        /// <summary>
        /// Cap on bingos across the whole round; only checked in Pattern and Classic modes.
        /// </summary>
        public int m_maxRoundBingos	= 999;					//total amount of bingos that can be won in a round
        /// <summary>
        /// Round-wide bingo total; nothing shown here increments it.
        /// </summary>
        public float m_minGameTime = -100;
        public string m_seatQueryURL;				//query the server to reserve a seat
        public string m_bingoQueryURL;				//Query the server to get card data and start a game
        public int m_gameID;						//ID of the server game
        public bool m_bChargedForGame = false;

        public GameData(GameLogicConfig logicData, GameSummaryData gameSummaryData) 
        {
            m_logicData = logicData;
            m_gameSummaryData = gameSummaryData;
            m_totalRoundCallLimit = logicData.m_totalBalls;
            m_stageReference = logicData.m_sStageRef;
            // Example: 4 cards with 4 bingos each lets the player win 16 bingos before the round
            // ends.
            m_maxPlayerBingos = logicData.m_totalCards * logicData.m_maxBingosPerCard;
            m_maxRoundBingos = logicData.m_maxBingosPerRound;
         }

        public virtual void ConfigureCards()
        {
            m_cardGenerator = CreateCard();

            // The generator fills both the ball sequence and the cards through out parameters,
            // replacing any previous lists.
            m_cardGenerator.ConfigureCards(m_logicData, OnCardStateChanged, OnCellRewardAdded, OnCellStateChanged, out m_bingoBalls, out m_bingoCards);
        }

        public virtual CardGenerator CreateCard()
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

        /// <summary>
        /// Adds the same reward instance to every cell on every card.
        /// </summary>
        public virtual void AddRewardToAllCells(CardCellReward reward)
        {
            for (int iCard = 0, cCards = m_bingoCards.Count; iCard < cCards; ++iCard)
            {
                foreach (List<CardCellData> cellRow in m_bingoCards[iCard].m_cells)
                {
                    foreach (CardCellData cell in cellRow)
                    {
                        cell.AddReward(reward);
                    }
                }
            }
        }

        public virtual void AddCardCellReward(CardCellReward reward)
        {
            for (int iCard = 0; iCard < m_bingoCards.Count; ++iCard)
            {
                var winningCard = m_bingoCards[iCard];
                winningCard.SpawnRewardOnCard(reward);
            }
        }

		/// <summary>
		/// Returns false and calls nothing once the prepared balls or the round call limit run out,
		/// whichever comes first.
		/// </summary>
		public virtual bool CallBall()
		{
			//Use the config to call a ball

			//Need a check to stop calling balls when a round is won ( or bingo is reached )
			if(m_currentBallIndex >= m_bingoBalls.Count - 1 ||
			   m_currentBallIndex >= (m_totalRoundCallLimit - 1))
			{
				return false;
			}

            //store the last called ball
            BallData lastBallData = null;

            if (m_currentBallIndex >= 0)
            {
                lastBallData = m_bingoBalls[m_currentBallIndex];
            }

			//call another ball, index keeps track of array index
			m_currentBallIndex++;

            //store the next ball
            BallData nextBallData = null;

            // Always true right after the increment, so the next ball passed on is the one just
            // called.
            if (m_currentBallIndex >= 0 && m_currentBallIndex <= m_bingoBalls.Count - 1)
            {
                nextBallData = m_bingoBalls[m_currentBallIndex];
            }

            OnBallCalled(lastBallData, m_bingoBalls[m_currentBallIndex], nextBallData);

			return true;
		}

        public void DaubCell(int column, int row, int cardIndex)
        {
            m_bingoCards[cardIndex].DaubCard(column, row, false, true);
        }

        protected void OnCardStateChanged(CardData cardData)
        {
            if (m_onCardStateChanged != null)
            {
                m_onCardStateChanged.Invoke(cardData);
            }
        }

        protected void OnCellRewardAdded(CardCellData cell)
        {
            if (m_onCellRewardAdded != null)
            {
                m_onCellRewardAdded.Invoke(cell);
            }
        }

        protected void OnCellStateChanged(CardCellData cell, bool validateBingo)
        {
            if (m_onCellStateChanged != null)
            {
                m_onCellStateChanged.Invoke(cell, validateBingo);
            }
        }

        public int GetTotalRoundBingos()
        {
            return m_totalRoundBingos;
        }

        public int GetTotalPlayerBingos()
        {
            int nCount = 0;
            foreach(CardData cardData in m_bingoCards)
            {
                nCount += cardData.m_validBingos.Count;
            }
            return nCount;
        }

        public void GrantCardCellRewards(int cardIndex, System.Collections.Generic.IList<CardCellReward> newRewards)
        {
            m_gameSummaryData.AddCardCellRewards(cardIndex, newRewards);
        }

        public void RecordNewBingo(CardData cardData)
        {
            // Increment the bingo totals for display.
            m_gameSummaryData.UpdateTotalBingos(cardData.m_cardIndex, cardData.m_validBingos.Count);
        }

        /// <summary>
        /// The number is recorded before the cards react, so any bingo check run from a card's
        /// response already includes it.
        /// </summary>
        protected void OnBallCalled(BallData lastBall, BallData currentBall, BallData nextBall)
        {
            //add the number to the list of called numbers
            m_calledNumbers.Add(currentBall.m_callNumber);

            foreach (CardData card in m_bingoCards)
            {
                card.OnBallCalled(currentBall);
            }

            //raise the called ball event
            if (m_onBallCalled != null)
            {
                m_onBallCalled.Invoke(currentBall, nextBall);
            }
        }
    }
    #endregion

}

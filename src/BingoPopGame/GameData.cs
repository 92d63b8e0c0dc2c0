using System.Collections.Generic;
using Bingo.ReferenceData;
using System;

namespace BingoPopGame
{
    #region GameData

    /**
    * Wrapper class for data used by games in the actual Pop Bingo game.
    */
    public class GameData
    {
        public static int   MaxBallCallCount = 75;
        private static string defaultBingoPattern = "XOOOO,XOOOO,XOOOO,XOOOO,XOOOO;OXOOO,OXOOO,OXOOO,OXOOO,OXOOO;OOXOO,OOXOO,OOXOO,OOXOO,OOXOO;OOOXO,OOOXO,OOOXO,OOOXO,OOOXO;OOOOX,OOOOX,OOOOX,OOOOX,OOOOX;XXXXX,OOOOO,OOOOO,OOOOO,OOOOO;OOOOO,XXXXX,OOOOO,OOOOO,OOOOO;OOOOO,OOOOO,XXXXX,OOOOO,OOOOO;OOOOO,OOOOO,OOOOO,XXXXX,OOOOO;OOOOO,OOOOO,OOOOO,OOOOO,XXXXX;XOOOO,OXOOO,OOXOO,OOOXO,OOOOX;OOOOX,OOOXO,OOXOO,OXOOO,XOOOO;XOOOX,OOOOO,OOOOO,OOOOO,XOOOX";

        public string m_seatQueryURL;
        public string m_bingoQueryURL;

        //A list of the bingo cards that the player is using.
        public List<CardData> m_bingoCards              = new List<CardData>();

        //A list of all the balls that can be called that will yield a unique bingo.
        public List<BallData> m_bingoBalls              = new List<BallData>(); 

        // A list of all the unique balls that have been called.
        public List<int> m_calledNumbers                = new List<int>();

        //The id of the game_config
        public int m_gameID;

        //How long until the round should end.
        public float m_roundEndTime                     = 60f;

        //Powerup cost
        public int m_totalPowerupCost;

        //How many balls to call before powerups
        public int m_callsBeforePowerup                 = 7;

        //How many balls have been called since the last powerup
        public int m_powerupCallLevel                   = 0;
        public int m_powerupUseCount                    = 0;

        public int    m_maxPlayerBingos                 = 16;
        public int    m_maxRoundBingos                  = 999;
        public float  m_minGameTime                     = -100;
        public string m_stageReference                  = string.Empty;

        //The index of the latest called ball.
        public int m_currentBallIndex                   = -1;
        //The list of winners.
        public List<WinnerData> m_winners               = new List<WinnerData>();

        public int m_selectedPowerupIndex;
        public List<PowerupData> m_gamePowerups         = new List<PowerupData>();

        public int m_playerBingoCount;
        public bool m_bAutoUsePowerup                   = false;
        public bool m_bChargedForGame;
        protected int m_totalRoundBingos;
        public int m_totalRoundCallLimit;
        public int m_availableExtraCalls;

        protected Action<CardCellData, bool> m_onCellStateChanged = null;
        Action<CardData> m_onCardStateChanged = null;
        Action<BallData> m_onBallCalled       = null;

        protected GameSummaryData   m_gameSummaryData   = null;
        protected GameLogicConfig   m_logicData         = null;
        protected CardGenerator     m_cardGenerator     = null;

        public GameData(GameLogicConfig logicData, GameSummaryData gameSummaryData)
        {
            m_logicData = logicData;
            m_gameSummaryData = gameSummaryData;

            m_totalRoundCallLimit = logicData.m_totalBalls;

            if (logicData.StageData != null)
            {
                m_stageReference = logicData.StageData.stageRef;
            }

            // The player cap is the total card count times the per-card cap, for example 4 cards
            // times 4 bingos gives 16.
            m_maxPlayerBingos = logicData.m_totalCards * logicData.m_maxBingosPerCard;
            m_maxRoundBingos = logicData.m_maxBingosPerRound;

            m_availableExtraCalls = logicData.m_availableExtraCalls;
            // A config with no StageData keeps the default powerup call interval.
            if (logicData.StageData != null)
            {
                m_callsBeforePowerup = logicData.StageData.m_powerupCallInterval;
            }
        }

        /**
        * Configures the cards based on the data that the player currently has, and the configuration from
        * the server. Also assigns callbacks for cells to call when their data changes.
        * @return void
        */
        public virtual void ConfigureCards()
        {
            bool bNumberRiggingEnabled = (m_logicData.m_riggedGameData != null && m_logicData.m_riggedGameData.ShouldRigNumbers());
            // Rigged numbers force the standard generator even when the RNG feature is on.
            if (m_logicData.m_rngFeatureEnabled && !bNumberRiggingEnabled)
            {
                m_cardGenerator = new RNGCardGenerator();
            }
            else
            {
                m_cardGenerator = new StandardCardGenerator();
            }

            // This replaces m_bingoBalls and m_bingoCards wholesale, so anything set on the old
            // cards is lost.
            m_cardGenerator.ConfigureCards(m_logicData, OnCardStateChanged, OnCellStateChanged, out m_bingoBalls, out m_bingoCards);
        }



        /**
        * Configures the powerups based on the data from the server.
        * @param List<PowerupData> powerups
        * @return void
        */
        public void ConfigurePowerups(List<PowerupData> powerups)
        {
            // Appends rather than replaces, so calling this twice keeps the earlier powerups in
            // the queue, and the index restarts at 0.
            m_gamePowerups.AddRange(powerups);
            m_selectedPowerupIndex = 0;
        }

        /**
        * Assigns bonus rewards to every cell in the board, that will be given when the
        cell is daubed.
        * @param List<GameRewardData> cellRewards - The rewards that every cell will grant when daubed.
        * @return void
        */
        public void AddCellRewards(List<GameRewardData> cellRewards)
        {
            for (int i = 0; i < m_bingoCards.Count; i++)
            {
                m_bingoCards[i].PlaceRewardsOnEveryCell(cellRewards);
            }
        }

        /**
        * Assigns callbacks to this classes dependencies. The callbacks need to stored in case new
        * cards or balls are created.
        * @param onCellStateChanged - The callback for when a cell changes state.
        * @param onCardStateChanged - The callback for when a card changes state.
        * @param onBallCalled - The callback for when a ball is called.
        * @return void
        */
        public void SetupCallbacks(Action<CardCellData, bool> onCellStateChanged, Action<CardData> onCardStateChanged, Action<BallData> onBallCalled)
        {
            m_onBallCalled = onBallCalled;
            m_onCardStateChanged = onCardStateChanged;
            m_onCellStateChanged = onCellStateChanged;
        }

        /**
        * Calls the next ball in the game data.
        * @return bool - Whether or not another ball can be called.
        */
        public virtual bool CallBall()
        {
            // Stops at whichever runs out first, the ball list or the call limit; both compare the
            // last index, because the index starts at -1.
            if ((m_currentBallIndex >= m_bingoBalls.Count - 1) || (m_currentBallIndex >= m_totalRoundCallLimit - 1))
            {
                return false;
            }

            BallData lastBall = null;
            if (m_currentBallIndex >= 0)
            {
                lastBall = m_bingoBalls[m_currentBallIndex];
            }

            // Advances the index before notifying, so handlers that read m_currentBallIndex see
            // the ball being called.
            m_currentBallIndex++;
            OnBallCalled(lastBall, m_bingoBalls[m_currentBallIndex]);

            return true;
        }

        /**
        * Gets the powerup that will be triggered the next time the player is supposed
        * to trigger a powerup.
        * @return - The powerup to use.
        */
        public PowerupData GetCurrentPowerUp()
        {
            if (m_gamePowerups.Count > m_selectedPowerupIndex)
            {
                return m_gamePowerups[m_selectedPowerupIndex];                
            }

            return null;
        }

        /**
        * Called when a cell is touched by the player. Attempts to daub the specified cell.
        * @param int column - The cell's column.
        * @param int row - The cell's row.
        * @param int cardIndex - The cards where the cell is located.
        * @return void
        */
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

        protected void OnCellStateChanged(CardCellData cell, bool validateBingo)
        {
            if (m_onCellStateChanged != null)
            {
                m_onCellStateChanged.Invoke(cell, validateBingo);
            }
        }

        //Getters to fetch data
        public int GetTotalRoundBingos()
        {
            return m_totalRoundBingos;
        }

        public int GetTotalPlayerBingos()
        {
            int totalPlayerBingos = 0;
            foreach (CardData cardData in m_bingoCards)
            {
                totalPlayerBingos += cardData.m_validBingos.Count;
            }

            return totalPlayerBingos;
        }

        /**
        * Called when a player claimed a (bingo)win but might be first or someone before.
        * @param WinnerData winnerData 
        * @return void
        */
        public void ReportWinner(WinnerData winnerData)
        {
            m_winners.Add(winnerData);
            m_totalRoundBingos++;
        }

        /**
        * Sets the game data in the specified card.
        * @param CardData cardData - The card that was found to have a valid new bingo.
        * @param bool fromExtraCalls - If the new bingo came from extra unlocked calls.
        * @return void
        */
        public void RecordNewBingo(CardData cardData, bool fromExtraCalls)
        {
            m_gameSummaryData.UpdateTotalBingos(cardData.m_cardIndex, cardData.m_validBingos.Count, fromExtraCalls);
        }

        //Event handlers
        protected void OnBallCalled(BallData lastBall, BallData currentBall)
        {
            // Records the number before cards react, because cell handlers validate bingos against
            // m_calledNumbers.
            m_calledNumbers.Add(currentBall.m_callNumber);
            // Counts calls since the last powerup; SpawnPowerup resets this to 0.
            m_powerupCallLevel++;

            foreach (CardData card in m_bingoCards)
            {
                card.OnBallCalled(currentBall);
            }

            if (m_onBallCalled != null)
            {
                m_onBallCalled.Invoke(currentBall);
            }
        }


    }

    #endregion
}

using System.Collections.Generic;
using UnityEngine;
using Bingo.ReferenceData;
using System;

namespace BingoPopGame
{
    #region GameLogic
    /**
    * The basic game logic class that handles a single bingo round in the game.
    */
    public class GameLogic
    {
        protected static string     LeaderboardBingoCategory                = "bingos";

        protected GameData          m_gameData                              = null;
        protected GameState         m_currentState                          = GameState.Idle;

        protected GameLogicConfig   m_gameConfig                            = null;

        protected PowerupLogic      m_powerupLogic;
        protected GameBotController m_robotController                       = null;
        protected GameSummaryData   m_gameSummaryData                       = null;
        protected BingoValidator    m_validator                             = null;

        public int m_nearBingoCount;

        Action<CardCellData> m_onCellStateChanged                           = null;
        Action<CardData> m_onCardStateChanged                               = null;
        Action<BallData> m_onBallCalled                                     = null;
        Action<PowerupData, int> m_onPowerupChanged                         = null;
        Action<List<GameRewardData>> m_onCellRewarded                       = null;
        Action<WinnerData, bool> m_onBingosChanged                          = null;
        Action<bool, int> m_onExtraCallsPurchased                           = null;


        public enum GameState
        {
            Idle,
            Waiting,
            Starting,
            InProgress,
            RoundOver,
            ExtraCalls,
            ExtraCallsPending
        }

        public enum Type
        {
            Offline,
            Online,
            Tutorial
        }


        /**
        * Default Constructor
        */
        public GameLogic()
        {
        }

        /**
        * Gets the data used by the game.
        * @return GameData - The game logic's data.
        */
        public GameData GetGameData()
        {
            return m_gameData;
        }

        /**
        * Configures the game based on data from the server and their current cards.
        * Configures callbacks for cells and to be invoked for various events
        * @param GameLogicConfig logicData - The map of the game.
        * @param GameSummaryData gameSummaryData - The summary of the game for the player.
        */
        public virtual void Configure(GameLogicConfig logicData, GameSummaryData gameSummaryData)
        {
            m_gameSummaryData = gameSummaryData;
            m_gameConfig = logicData;

            if (m_gameConfig.StageData.ruleSet == RDMode.GameMode.SpecialObject)
            {
                m_validator = new BingoValidator_SpecialObject(new List<string>());
            }
            else
            {
                m_validator = new BingoValidator(m_gameConfig.StageData.bingoPatterns);
            }

            switch (logicData.StageData.patternType)
            {
                case RDMode.PatternType.Blackout:
                    {
                        m_powerupLogic = new PowerupLogicPatternStage();
                        break;
                    }
                default:
                    {
                        m_powerupLogic = new PowerupLogic();
                        break;
                    }
            }

            m_gameData.ConfigurePowerups(logicData.GetPowerups());
        }

        /**
        * Assigns callbacks that should be invoked for various events.
        * @param Action<CardCellData> onCellStateChanged - Invoked when a cell changes state.
        * @param Action<CardData> onCardStateChanged - Invoked when a card changes state.
        * @param Action<BallData> onBallCalled - Invoked when a ball is called.
        * @param Action<PowerupData, int> onPowerupChanged - Invoked when the powerup level changes.
        * @param Action<List<GameRewardData>> onCellRewarded - Invoked when the cell has been granted rewards.
        * @param Action<WinnerData, bool> onBingosChanged - Invoked when a player registers a bingo.
        * @param Action<bool, int> onExtraCallsPurchased - Invoked when the extra calls have been purchased.
        * @return void
        */
        public void SetupCallbacks(Action<CardCellData> onCellStateChanged, Action<CardData> onCardStateChanged, Action<BallData> onBallCalled, Action<PowerupData, int> onPowerupChanged, Action<List<GameRewardData>> onCellRewarded, Action<WinnerData, bool> onBingosChanged, Action<bool, int> onExtraCallsPurchased)
        {
            m_onExtraCallsPurchased = onExtraCallsPurchased;
            m_onCellStateChanged    = onCellStateChanged;
            m_onCardStateChanged    = onCardStateChanged;
            m_onBallCalled          = onBallCalled;
            m_onPowerupChanged      = onPowerupChanged;
            m_onCellRewarded        = onCellRewarded;
            m_onBingosChanged       = onBingosChanged;
        }

        /**
        * Gets the cards used by the game.
        * @return List<CardData> - The bingo cards.
        */
        public List<CardData> GetCards()
        {
            return m_gameData.m_bingoCards;
        }

        /**
        * Gets notified when the game starts.
        * @return void
        */
        public virtual void OnGameStarted()
        {
            //Setup callbacks from the cells on the card.
            for (int iCardIndex = 0; iCardIndex < m_gameData.m_bingoCards.Count; iCardIndex++)
            {
                foreach (List<CardCellData> col in m_gameData.m_bingoCards[iCardIndex].m_cells)
                {
                    foreach (CardCellData cell in col)
                    {
                        // Give the cells their special cell rewards
                        cell.AddRewards(m_gameConfig.GetCellReward(iCardIndex));
                    }
                }
            }
            //Let define the initial value of the powerup
            OnPowerupLevelChanged();

        }

        /**
        * Sets the game's current state.
        * @param GameState newState - The new game state.
        * @return void
        */
        public void SetGameState(GameState newState)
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
                    // Near bingos are measured only on the first round end, so after extra calls
                    // the earlier count is kept.
                    if (!m_gameSummaryData.m_extraCallsPurchased)
                    {
                        m_nearBingoCount = ComputeNearBingos();
                        m_gameSummaryData.m_nearBingoCount = m_nearBingoCount;
                    }

                    m_gameData.m_roundEndTime = m_gameConfig.m_fRoundEndTime;
                }
            }
        }

        /**
        * Gets the currect game state.
        * @return - the current game state.
        */
        public GameState GetGameState()
        {
            return m_currentState;
        }

        /**
        * Runs bingo game logic, should be extended to implement specific
        * logic in different modes.
        * @param float deltaTime - The amount of time to calculation.
        * @return bool - Whether or not the round is being played.
        */
        public virtual bool Update(float deltaTime)
        {
            if (m_currentState == GameState.InProgress || m_currentState == GameState.ExtraCalls)
            {
                return true;
            }

            return false;
        }

        /**
        * This will specificly process the game logic and allow the derived clasess to
        override it.
        */
        protected virtual bool ProcessGameLogic()
        {
            if (CheckRoundEndConditions())
            {
                OnRoundEnded();
                return false;
            }

            return true;
        }

        /**
        * Determines whether or not the player has either reached their maximum number of bingos
        * for the current game, or all the balls of the round have been called, or
        * the round has reached its maximum number of bingos.
        * @return bool - Whether or not the round is over.
        */
        protected bool CheckRoundEndConditions()
        {
            if (PlayerFinishedGame())
            {
                return true;
            }
            // The call limit is checked by index, so AddExtraCalls raising the limit lets this
            // check pass again.
            if (m_gameData.m_currentBallIndex >= m_gameData.m_totalRoundCallLimit - 1)
            {
                return true;
            }
            // The round-wide bingo cap applies only to Pattern and Classic modes.
            if (m_gameConfig.m_gameMode == RDMode.GameMode.Pattern || m_gameConfig.m_gameMode == RDMode.GameMode.Classic)
            {
                if (m_gameData.GetTotalRoundBingos() >= m_gameData.m_maxRoundBingos)
                {
                    return true;
                }
            }

            return false;
        }

        public virtual bool PlayerFinishedGame()
        {
            if (m_gameData.GetTotalPlayerBingos() >= m_gameData.m_maxPlayerBingos)
            {
                return true;
            }

            return false;
        }

        public void AddExtraCalls(int count)
        {
            m_gameData.m_totalRoundCallLimit += count;
        }

        /**
        * Asks for a new ball to be called from the game data.
        */
        protected bool CallNewBall()
        {
            return m_gameData.CallBall();
        }

        /**
        * A callback for when a cell state changes.
        * @param CardCellData cell - The cell that changed.
        * @param bool validateBingo - Whether or not to validate bingo on a daub.
        * @return void
        */
        protected void OnCellStateChanged(CardCellData cell, bool validateBingo = true)
        {
            CardData cardData = m_gameData.m_bingoCards[cell.m_cardIndex];
            if (cell.m_cellState != CardCellData.CellState.Blank)
            {
                // The state is read after the daub, so a locked card skips the bingo check, the
                // rewards and the UI callback.
                if (cardData.m_validBingos.Count >= cardData.m_maxBingos)
                {
                    return;
                }
            }

            if (cell.m_cellState != CardCellData.CellState.Blank)
            {
                if (validateBingo)
                {
                    // The bingo check runs before rewards are granted, so a completed bingo is
                    // recorded before this cell's rewards are handed out.
                    DoBingoCheck(cell.m_cardIndex);
                }
            }
            if (cell.m_cellState != CardCellData.CellState.Blank)
            {
                GrantCellRewards(cell);
            }

            if (m_onCellStateChanged != null)
            {
                m_onCellStateChanged.Invoke(cell);
            }
        }

        protected int ComputeNearBingos()
        {
            var cards = m_gameData.m_bingoCards;
            var allNearBingos = GetAllNearBingos(1);
            var ret = 0;
            for (int i = 0; i < cards.Count; ++i)
            {
                cards[i].m_nearBingos = allNearBingos[i];
                ret += allNearBingos[i].Count;
            }

            return ret;
        }

        /**
        * Validates a new bingo.
        * @param int - cardIndex
        * @return void
        */
        protected void DoBingoCheck(int cardIndex)
        {
            CardData card = m_gameData.m_bingoCards[cardIndex];
            List<BingoData> validBingos = m_validator.ValidateBingo(cardIndex, card, m_gameData.m_calledNumbers);
            // Taken before the update so firstBingo is true only when this card goes from zero
            // bingos.
            int lastCardBingoCount = card.m_validBingos.Count;

            if (validBingos.Count > 0)
            {
                if (card.UpdateBingoCount(validBingos))
                {
                    m_gameData.RecordNewBingo(card, m_gameSummaryData.m_extraCallsPurchased);

                    // Adds one winner entry for each call that changes the count, even if several
                    // bingos were added at once.
                    AddWinner(new WinnerData(-1, m_gameConfig.m_userID, m_gameConfig.m_userFacebookID, m_gameConfig.m_userDauber, true), lastCardBingoCount == 0);
                }
            }
        }

        public void PurchaseExtraCalls()
        {
            string itemName = "purchased_" + m_gameConfig.m_availableExtraCalls + "_extra_calls";
            string subItem = m_gameConfig.StageData.stageRef;
            if (m_gameConfig.m_availableExtraCalls <= 0)
            {
                Debug.LogWarning("Extra call purchase not available.");
                // The failure callback still fires so the UI can react when no extra calls can be
                // bought.
                OnExtraCallsPurchased(false, m_gameConfig.m_availableExtraCalls);
            }
            else
            {
                if (m_gameConfig.m_extraCallsByIAP)
                {
                    BingoPop.Get().stores.Purchase(m_gameConfig.m_extraCallStoreItem, delegate (bool purchaseSuccess)
                    {
                        // The callback passes the configured count, while the calls added come
                        // from m_gameData.m_availableExtraCalls.
                        OnExtraCallsPurchased(purchaseSuccess, m_gameConfig.m_availableExtraCalls);
                    }, itemName, subItem, "three_more_calls_reward_group");
                }

                else
                {
                    BingoPop.Get().stores.Purchase("tokens", m_gameConfig.m_extraCallCherryCost, delegate (bool purchaseSuccess)
                    {
                        OnExtraCallsPurchased(purchaseSuccess, m_gameConfig.m_availableExtraCalls);
                    }, itemName, subItem);
                }
            }


        }

        protected void OnExtraCallsPurchased(bool bWasPurchased, int count)
        {
            if (bWasPurchased)
            {
                // The state changes before the limit is raised. ExtraCalls differs from RoundOver,
                // so the near-bingo count is not redone here.
                SetGameState(GameLogic.GameState.ExtraCalls);
                AddExtraCalls(m_gameData.m_availableExtraCalls);
                m_gameSummaryData.m_extraCallsPurchased = true;
            }

            if (m_onExtraCallsPurchased != null)
            {
                m_onExtraCallsPurchased.Invoke(bWasPurchased, count);
            }
        }

        protected List<List<BingoData>> GetAllNearBingos(int maxMissingDaubs)
        {
            List<CardData>  cards       = m_gameData.m_bingoCards;
            List<List<BingoData>> ret   = new List<List<BingoData>>();

            foreach (CardData thisCard in cards)
            {
                ret.Add(m_validator.GetNearBingos(thisCard, m_gameData.m_calledNumbers, maxMissingDaubs));
            }

            return ret;
        }

        protected void GrantCellRewards(CardCellData cellData)
        {
            //Is there a reward to grant?
            if (cellData.GetCellRewards().Count > 0)
            {
                List<GameRewardData> rewards = cellData.GetCellRewards();

                // Walks the list backwards so RemoveAt does not shift entries still to be visited.
                for (int iReward = rewards.Count - 1; iReward >= 0; iReward--)
                {
                    switch (rewards[iReward].m_type)
                    {
                        case RDRewardGroup.eRewardType.MapTile:
                        case RDRewardGroup.eRewardType.SpecialTile:
                            {
                                CardData cardData = m_gameData.m_bingoCards[cellData.m_cardIndex];
                                cardData.m_specialObjectsCollected++;
                                break;
                            }
                        case RDRewardGroup.eRewardType.PowerupTile:
                            {
                                if (rewards[iReward].m_rewardData.ItemName == "instant_bingo")
                                {
                                    // Instant bingo entries are removed from the cell's own list,
                                    // so they are left out of the summary and the callback.
                                    rewards.RemoveAt(iReward);
                                }
                                break;
                            }
                    }
                }

                bool prepurchasedExtraCall = m_gameSummaryData.m_extraCallsPurchased;
                m_gameSummaryData.AddRewards(rewards, prepurchasedExtraCall);

                if (m_onCellRewarded != null)
                {
                    // This passes the cell's live list, which ClearCellRewards empties right
                    // after, so handlers must copy it if they keep it.
                    m_onCellRewarded.Invoke(cellData.GetCellRewards());
                }

                cellData.ClearCellRewards();
            }

            // Counts every daub that reaches this point, whether or not the cell held rewards.
            m_gameSummaryData.TrackGoalProgress("daub_numbers", 1);
        }

        protected void OnCardStateChanged(CardData cardData)
        {
            if (m_onCardStateChanged != null)
            {
                m_onCardStateChanged.Invoke(cardData);
            }
        }

        protected virtual void OnBallCalled(BallData ballData)
        {
            if (m_onBallCalled != null)
            {
                m_onBallCalled.Invoke(ballData);
            }
        }

        protected void OnPowerupLevelChanged()
        {
            if (m_onPowerupChanged != null)
            {
                PowerupData powerup = m_gameData.GetCurrentPowerUp();

                m_onPowerupChanged.Invoke(powerup, m_gameData.m_powerupCallLevel);
            }
        }

        /**
        * Called when a cell is touched, attempts to daub the specified cell.
        * @param int column - The touched cell's column
        * @param int row - The touched cell's row
        * @param int cardIndex - The index of the card that the cell exists on.
        * @return void
        */
        public void OnCellTouched(int column, int row, int cardIndex)
        {
            if(m_gameData.m_bingoCards[cardIndex].GetBingoCount() >= m_gameData.m_bingoCards[cardIndex].m_maxBingos)
            {
                //Can't daub more.
                return;
            }

            int buttonValue = m_gameData.m_bingoCards[cardIndex].GetCellNumber(row, column);
            // Only numbers already called can be daubed by touch, and touches on a locked card are
            // ignored above.
            if (m_gameData.m_calledNumbers.Contains(buttonValue))
            {
                m_gameData.m_bingoCards[cardIndex].DaubCard(column, row, false, true);
            }
        }

        /**
        * Adds a player to the winner list
        * @param WinnerData winner - the winning player.
        * @return void
        */
        public virtual void AddWinner(WinnerData winner, bool firstBingo)
        {
            // Rank is the order of reports, starting at 1.
            winner.m_rank = m_gameData.m_winners.Count + 1;
            m_gameData.ReportWinner(winner);

            if (m_onBingosChanged != null)
            {
                m_onBingosChanged.Invoke(winner, firstBingo);
            }
        }

        public void SpawnPowerup()
        {
            // The call counter resets even when no powerup is left to spawn.
            m_gameData.m_powerupCallLevel = 0;
            PowerupData powerupData = m_gameData.GetCurrentPowerUp();

            if (powerupData == null)
            {
                return;
            }

            m_powerupLogic.SpawnPowerup(powerupData, GetGameData());
            m_gameData.m_selectedPowerupIndex++;
            
            OnPowerupLevelChanged();
        }

        protected void OnRoundEnded()
        {
            // Guards against ending twice, so missed daubs are recorded once per round.
            if (m_currentState == GameState.RoundOver)
                return;

            m_gameSummaryData.SetNumberOfMissedDaubs(m_gameData.m_bingoCards, m_gameData.m_calledNumbers);
            SetGameState(GameState.RoundOver);
        }
    }
    #endregion
}

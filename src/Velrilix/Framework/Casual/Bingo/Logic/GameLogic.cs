/*
 * Holds the rules of a bingo round on top of a GameData instance. From a config it builds the game
 * data, a pattern validator and the powerup logic, and it sits between the game data's events and
 * the outer callbacks. Ball calls and cell state changes from the game data come here first, so
 * this class can run bingo checks, grant cell rewards and notify the powerup logic before passing
 * the event on. Card state and cell reward events go straight to the outer callbacks.
 * SetupCallbacks must come before Configure, because Configure copies entries from the stored
 * callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Velrilix.Framework.Casual.Bingo.Logic
{
    public class GameLogic
    {
        /// <summary>
        /// Idle is the default value, so a new instance reports Idle until SetGameState is called.
        /// </summary>
        public enum GameState
        {
            Idle,
            Waiting,
            Starting,
            InProgress,
            RoundOver,
        }

        public enum Type
        {
            Offline,
            Online,
            Tutorial
        }

        /// <summary>
        /// Each Configure call replaces it. Most methods read it without a null check, so they need
        /// Configure to have run first.
        /// </summary>
        protected GameData m_gameData;
        protected GameState m_currentState;
        protected GameLogicConfig m_gameConfig;
        protected PowerupLogic m_powerupLogic;
        protected BingoValidator m_validator = null;
        /// <summary>
        /// The outer callbacks. Configure reads their members, so they must be set through
        /// SetupCallbacks beforehand.
        /// </summary>
        private BingoCallbackData m_callbacks;
        protected static string LeaderboardBingoCategory = "bingos";

        public GameLogic()
        {
        }

        public GameData GetGameData()
        {
            return m_gameData;
        }

        public virtual void Configure(GameLogicConfig logicData, GameSummaryData gameSummaryData)
        {
            m_gameConfig = logicData;
            m_gameData = new GameData(logicData, gameSummaryData);

            m_validator = new BingoValidator(logicData.m_sbingoPatterns);

            // Setup internal callbacks for our processing.
            BingoCallbackData internalCallbacks = new BingoCallbackData()
            {
                m_cellCallbacks = new CellCallbackData() 
                { 
                    m_OnCellStateChanged = OnCellStateChanged,
                    m_OnCellRewardAdded = m_callbacks.m_cellCallbacks.m_OnCellRewardAdded,
                },
                m_cardCallbacks = new CardCallbackData() 
                {
                    m_OnBallCalled = OnBallCalled,
                    m_OnCardStateChanged = m_callbacks.m_cardCallbacks.m_OnCardStateChanged, 
                    m_OnBingosChanged = m_callbacks.m_cardCallbacks.m_OnBingosChanged,
                },
                m_powerupCallbacks = m_callbacks.m_powerupCallbacks
            };

            // Cell state and ball call events are routed to this class's handlers, while card
            // state and cell reward events bypass it. GameData does not read the bingos-changed
            // entry; DoBingoCheck raises that event itself.
            m_gameData.SetupCallbacks(internalCallbacks);

            // Cards and the ball list are generated here, before the powerup logic is created, so
            // the game data that logic receives already holds them.
            m_gameData.ConfigureCards();

            m_powerupLogic = CreatePowerupLogic(logicData.m_powerupConfig);

            m_powerupLogic.SetupCallbacks(m_callbacks.m_powerupCallbacks);

            // Appends the config's purchased powerups to the game data's list.
            m_gameData.ConfigurePowerups(logicData.GetPowerups());
        }

        protected virtual PowerupLogic CreatePowerupLogic(PowerupLogicConfig logicData)
        {
            return new PowerupLogic(m_gameData, logicData);
        }

        public void SetupCallbacks(BingoCallbackData callbacks)
        {
            m_callbacks = callbacks;
        }

        public List<CardData> GetCards() { return m_gameData.m_bingoCards; }

        public virtual void OnGameStarted()
        {
            if (m_powerupLogic != null)
            {
                m_powerupLogic.OnGameStarted();
            }
        }

        /// <summary>
        /// Does nothing when the state is unchanged, so the side effects below run once per
        /// transition.
        /// </summary>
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
                    // GameController reads this value to count down to the quit.
                    m_gameData.m_roundEndTime = m_gameConfig.m_fRoundEndTime;
                }
            }
        }

        public GameState GetGameState()
        {
            return m_currentState;
        }

        /// <summary>
        /// Only reports whether the round is in play. Because the method is virtual, subclasses can
        /// override it to add per-frame work.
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
        /// Returns false once the round has ended, after the state has moved to RoundOver.
        /// </summary>
        protected virtual bool ProcessGameLogic()
        {
            if (CheckRoundEndConditions())
            {
                OnRoundEnded();

                return false;
            }

            return true;
        }

        protected bool CheckRoundEndConditions()
        {
            if (PlayerFinishedGame())
            {
                return true;
            }

            // Stop calling stuff when we run out of balls.
            if (m_gameData.m_currentBallIndex >= (m_gameData.m_totalRoundCallLimit - 1))
            {
                // Ball indexes are zero-based. With a limit of 29, the round ends once the ball at
                // index 28, the 29th ball, has been called.
                return true;
            }

            // Only stop calling stuff if we're already online gaming.
            if (m_gameConfig.m_eGameMode == GameLogicConfig.GameMode.Pattern || m_gameConfig.m_eGameMode == GameLogicConfig.GameMode.Classic)
            {
                // Too many server bingos
                if (m_gameData.GetTotalRoundBingos() >= m_gameData.m_maxRoundBingos)
                {
                    // The round-wide bingo cap is checked only in Pattern and Classic modes; the
                    // other modes never end the round on it.
                    return true;
                }
            }

            return false;
        }

        public virtual bool PlayerFinishedGame()
        {
            // The player is done once every card has reached its bingo limit.
            if (m_gameData.GetTotalPlayerBingos() >= m_gameData.m_maxPlayerBingos)
            {
                // The limit is the config's card count times its bingos per card, for example 4
                // cards with 4 each gives 16. It is compared with the sum of every card's valid
                // bingos.
                return true;
            }

            return false;
        }

        protected bool CallNewBall()
        {
            return m_gameData.CallBall();
        }

        protected void OnCellStateChanged(CardCellData cell, bool validateBingo = true)
        {
            // The card is looked up by the cell's own card index, so that index must lie within
            // the card list.
            var cardData = m_gameData.m_bingoCards[cell.m_cardIndex];

            if (cell.m_cellState != CardCellData.CellState.Unmarked)
            {
                if (cardData.m_validBingos.Count >= cardData.m_maxBingos)
                {
                    // A marked cell on a card that already has its maximum bingos is dropped
                    // entirely: there is no check, no reward and no outer notification.
                    return;
                }
            }

            if (cell.m_cellState != CardCellData.CellState.Unmarked && validateBingo)
            {
                // The bingo check runs only for a marked cell, and only when the caller asked for
                // validation.
                DoBingoCheck(cell.m_cardIndex);
            }

            // Could get reward from normal daub or triggered by solution check.
            if (cell.m_cellState != CardCellData.CellState.Unmarked)
            {
                // Rewards are granted whenever the cell is marked, even when validateBingo is
                // false.
                GrantCellRewards(cell);
            }

            if (m_callbacks.m_cellCallbacks.m_OnCellStateChanged != null)
            {
                m_callbacks.m_cellCallbacks.m_OnCellStateChanged.Invoke(cell, validateBingo);
            }
        }

        public int UpdateNearBingos()
        {
            var cards = m_gameData.m_bingoCards;
            // A near bingo here is a pattern that is missing at most one daub.
            var allNearBingos = GetAllNearBingos(1);

            int nNearBingos = 0;
            for (int iCard = 0, cCards = cards.Count; iCard < cCards; ++iCard)
            {
                cards[iCard].m_nearBingos = allNearBingos[iCard];
                nNearBingos += allNearBingos[iCard].Count;
            }

            return nNearBingos;
        }

        public int GetPowerupInterval()
        {
            return m_powerupLogic.GetPowerupInterval();
        }


        protected virtual void DoBingoCheck(int cardIndex)
        {
            // Daub listeners will trigger bingo check, don't call this twice
            // from code or else you'll get duplicates!
            var cardData = m_gameData.m_bingoCards[cardIndex];

            // Get the amount of current bingos
            List<BingoData> validBingos = m_validator.ValidateBingo(cardIndex, cardData, m_gameData.m_calledNumbers);

            // A bingo is recorded and announced only when the card reports that its count was
            // updated. The event carries the number of bingos the validator found on this card,
            // not a game total.
            if (validBingos.Count > 0 && cardData.UpdateBingoCount(validBingos))
            {
                // Writes the card's current valid bingo count into the summary under its card
                // index, overwriting that card's previous total.
                m_gameData.RecordNewBingo(cardData);

                var bingoCountChanged = m_callbacks.m_cardCallbacks.m_OnBingosChanged;
                // Raise the BingoCountChanged event
                if (bingoCountChanged != null)
                {
                    bingoCountChanged.Invoke(validBingos.Count);
                }
            }
        }

        /// <summary>
        /// Returns one list per card, in card order, so entry i of the result belongs to card i.
        /// UpdateNearBingos relies on this alignment.
        /// </summary>
        protected List<List<BingoData>> GetAllNearBingos(int maxMissingDaubs)
        {
            var allCards = m_gameData.m_bingoCards;

            var allNearBingos = new List<List<BingoData>>();

            foreach (var cardData in allCards)
            {
                allNearBingos.Add(m_validator.GetNearBingos(cardData, m_gameData.m_calledNumbers, maxMissingDaubs));
            }

            return allNearBingos;
        }

        protected void GrantCellRewards(CardCellData cellData)
        {
            // Give the player their powerups if valid
            var foundRewards = cellData.GetCellRewards();
            if (foundRewards != null && foundRewards.Count > 0)
            {
                // Walks backwards so that RemoveAt does not shift the entries still to be visited.
                for (int iReward = foundRewards.Count - 1; iReward >= 0; --iReward)
                {
                    var reward = foundRewards[iReward];

                    if (reward.RewardType == 2)
                    {
                        foundRewards.RemoveAt(iReward);
                    }
                }

                // The remaining rewards go to the summary under this cell's card.
                m_gameData.GrantCardCellRewards(cellData.m_cardIndex, foundRewards);

                // Clearing after granting stops the same rewards from being granted again if the
                // cell changes state later.
                cellData.ClearRewards();
            }
        }

        protected virtual void OnBallCalled(BallData ballData, BallData nextBallData)
        {
            if (m_powerupLogic != null)
            {
                // The powerup logic sees each ball before the outer listeners do.
                m_powerupLogic.OnBallCalled(ballData);
            }

            if (m_callbacks.m_cardCallbacks.m_OnBallCalled != null)
            {
                m_callbacks.m_cardCallbacks.m_OnBallCalled.Invoke(ballData, nextBallData);
            }
        }

        public void OnCellTouched(int column, int row, int cardIndex)
        {
            // Bingo complete no need to do anything.
            if (m_gameData.m_bingoCards[cardIndex].GetBingoCount() >= m_gameData.m_bingoCards[cardIndex].m_maxBingos)
            {
                return;
            }

            // GetCellNumber takes the row first, while DaubCard below takes the column first.
            int cellNumber = m_gameData.m_bingoCards[cardIndex].GetCellNumber(row, column);

            // Only daub cells that have been called
            if (m_gameData.m_calledNumbers.Contains(cellNumber))
            {
                // Touches on numbers that have not been called are ignored silently.
                m_gameData.m_bingoCards[cardIndex].DaubCard(column, row, false, true);
            }
        }

        protected void OnRoundEnded()
        {
            if (m_currentState == GameState.RoundOver)
            {
                return;
            }

            SetGameState(GameState.RoundOver);
        }
    }
}

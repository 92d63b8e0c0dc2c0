/*
 * Runs the rules of one bingo round and sits between the game data, the powerup logic and the UI
 * listeners. Configure picks a bingo validator and hooks the data's cell, card and powerup events
 * into this class's handlers. Those handlers apply round rules: quick daub timing, bingo checks,
 * cell rewards and winner ranking. They then forward each event to the listeners given to
 * SetupCallbacks. State changes drive the round: entering InProgress seeds cell rewards, and the
 * round-end checks or OnRoundEnded move it to RoundOver, where near bingos and the end time are
 * recorded. Buying extra calls raises the call limit and switches to ExtraCalls.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Bingo;
using Velrilix.Framework;
using Velrilix.Framework.Casual.Bingo;

namespace BingoPopGame
{
    public class BPGameLogic
    {
        /// <summary>
        /// Round phases. Only InProgress and ExtraCalls let Update report the round as running, and
        /// only InProgress and RoundOver have side effects in SetGameState.
        /// </summary>
        public enum GameState : int
        {
            Idle = 0,
            Waiting,
            Starting,
            InProgress,
            RoundOver,
            ExtraCalls,
            ExtraCallsPending,
        };

        public enum Type : int
        {
            Offline = 0,
            Online,
            Tutorial
        };

        /// <summary>
        /// Configure, GetCards and every handler dereference this, so it must be set before
        /// Configure is called.
        /// </summary>
        protected BPGameData m_gameData;

        protected GameState m_currentState;

        protected BPGameLogicConfig m_gameConfig;

        protected BPPowerupLogic m_powerupLogic;
        protected GameBotController m_robotController;

        protected BPGameSummaryData m_gameSummaryData;

        protected BingoValidator m_validator;

        /// <summary>
        /// Filled in when the round first reaches RoundOver, as the total of cells-one-short bingos
        /// across all cards; it is also copied into the summary.
        /// </summary>
        public int m_nearBingoCount;

        #region Callbacks

        /// <summary>
        /// Listener hooks given to SetupCallbacks. Each is null-checked before it is called, so any
        /// of them may be left unset.
        /// </summary>
        private System.Action<CardCellData> m_onCellStateChanged;
        private System.Action<CardData> m_onCardStateChanged;
        private System.Action<IList<BallData>, IList<BallData>> m_onBallCalled;
        private System.Action<PowerupData> m_onPowerupChanged;
        private System.Action<List<CardCellReward>> m_onCellRewarded;
        private System.Action<WinnerData, bool> m_onBingosChanged;
        private System.Action<bool, int> m_onExtraCallsPurchased;

        #endregion // Callbacks

        #region InitializationAndConfiguration

        public BPGameLogic()
        {

        }

        public BPGameData GetGameData()
        {
            return m_gameData;
        }

        /// <summary>
        /// The order matters here. Cell and card callbacks are installed before ConfigureCards, and
        /// the powerup logic is built only after the cards exist. The powerup logic gets the same
        /// powerup callback set, so its events also come back through this class.
        /// </summary>
        public virtual void Configure( BPGameLogicConfig logicData, BPGameSummaryData gameSummaryData )
        {
            m_gameSummaryData = gameSummaryData;
            m_gameConfig = logicData;

            // The SpecialObject rule set uses its own validator; every other rule set validates
            // against the configured pattern set.
            if(m_gameConfig.StageData.ruleSet == Bingo.ReferenceData.RDMode.GameMode.SpecialObject)
            {
                m_validator = new BingoValidator_SpecialObject(string.Empty);
            }
            else
            {
                m_validator = new BingoValidator(m_gameConfig.m_sbingoPatterns);
            }
            

            BingoCallbackData bingoCallbacks = new BingoCallbackData
            {
                m_cellCallbacks = new CellCallbackData
                {
                    m_OnCellStateChanged = OnCellStateChanged
                },
                m_cardCallbacks = new CardCallbackData
                {
                    m_OnBallCalled = OnBallCalled,
                    m_OnCardStateChanged = OnCardStateChanged,
                },
                m_powerupCallbacks = new PowerupCallbackData
                {
                    m_OnPowerupLevelChanged = OnPowerupLevelChanged,
                    m_OnPowerupActivated = OnPowerupActivated
                },
            };

            m_gameData.SetupCallbacks( bingoCallbacks );
            m_gameData.ConfigureCards();


            m_powerupLogic = new BPPowerupLogic(m_gameData, m_gameConfig.m_powerupConfig);
            m_powerupLogic.SetupCallbacks( bingoCallbacks.m_powerupCallbacks );
            m_gameData.ConfigurePowerups(logicData.GetPowerups());
        }

        public void SetupCallbacks( System.Action<CardCellData> onCellStateChanged, System.Action<CardData> onCardStateChanged, System.Action<IList<BallData>, IList<BallData>> onBallCalled, System.Action<PowerupData> onPowerupChanged, System.Action<List<CardCellReward>> onCellRewarded, System.Action<WinnerData, bool> onBingosChanged, System.Action<bool, int> onExtraCallsPurchased )
        {
            m_onExtraCallsPurchased = onExtraCallsPurchased;

            m_onCellStateChanged = onCellStateChanged;
            m_onCardStateChanged = onCardStateChanged;
            m_onBallCalled = onBallCalled;
            m_onPowerupChanged = onPowerupChanged;
            m_onCellRewarded = onCellRewarded;

            m_onBingosChanged = onBingosChanged;
        }
        #endregion // InitializationAndConfiguration

        #region CoreFunctionality

        public List<CardData> GetCards()
        {
            return m_gameData.m_bingoCards;
        }

        /// <summary>
        /// Every cell on card iCard receives the full reward list that the config returns for that
        /// card index. Rewards are added, not replaced, so entering InProgress again would stack a
        /// second copy.
        /// </summary>
        public virtual void OnGameStarted()
        {
            int cardLength = m_gameData.m_bingoCards.Count;
            for( int iCard = 0; iCard < cardLength; iCard++ )
            {
                foreach( List<CardCellData> row in m_gameData.m_bingoCards[iCard].m_cells )
                {
                    foreach( CardCellData cell in row )
                    {
                        foreach(var reward in m_gameConfig.GetCellReward(iCard))
                        {
                            // Add Cell Rewards from Config file
                            cell.AddReward(reward);
                        }
                    }
                }
            }

            // Pushes the first upcoming powerup to the listener so the UI starts with it shown.
            OnPowerupLevelChanged( m_powerupLogic.GetNextPowerup() );
        }

        /// <summary>
        /// Setting the current state again does nothing, so the InProgress and RoundOver side
        /// effects run once per transition.
        /// </summary>
        public void SetGameState( GameState newState )
        {
            if( m_currentState != newState )
            {
                m_currentState = newState;

                if( m_currentState == GameState.InProgress )
                {
                    OnGameStarted();
                }
                else if( m_currentState == GameState.RoundOver )
                {
                    // Near bingos are counted only when no extra calls have been bought. A
                    // RoundOver reached after extra calls keeps the count from the first round
                    // end.
                    if( !m_gameSummaryData.m_extraCallsPurchased )
                    {
                        m_nearBingoCount = ComputeNearBingos();
                        m_gameSummaryData.m_nearBingoCount = m_nearBingoCount;
                    }

                    m_gameData.m_roundEndTime = m_gameConfig.m_fRoundEndTime;
                }
            }
        }

        public GameState GetGameState()
        {
            return m_currentState;
        }

        /// <summary>
        /// Returns true only while balls may still be called (InProgress or ExtraCalls). In every
        /// other state it returns false, and the base class does no other work.
        /// </summary>
        public virtual bool Update( float deltaTime )
        {
            
            if( m_currentState != GameState.InProgress && m_currentState != GameState.ExtraCalls )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false and ends the round as soon as any end condition holds; otherwise returns
        /// true so calling can go on.
        /// </summary>
        protected virtual bool ProcessGameLogic()
        {
            if( CheckRoundEndConditions())
            {
                OnRoundEnded();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks run in order: the player's bingo cap, then the call limit, then the round-wide
        /// bingo cap, which applies only in Pattern and Classic modes.
        /// </summary>
        protected bool CheckRoundEndConditions()
        {
            // Check if player has won maximum possible bingos.
            if (PlayerFinishedGame())
            {
                return true;
            }

            // Check if all balls have been called.
            if( m_gameData.m_currentBallIndex >= ( m_gameData.m_totalRoundCallLimit - 1 ) )
            {
                return true;
            }

            // Check if all possible bingos have been won
            if( m_gameConfig.m_eGameMode == Bingo.ReferenceData.RDMode.GameMode.Pattern || m_gameConfig.m_eGameMode == Bingo.ReferenceData.RDMode.GameMode.Classic )
            {
                if( m_gameData.GetTotalRoundBingos() >= m_gameData.m_maxRoundBingos )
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


        

        /// <summary>
        /// Only raises the limit. The end check above reads it on the next pass.
        /// </summary>
        public void AddExtraCalls( int count )
        {
            m_gameData.m_totalRoundCallLimit += count;
        }

        protected bool CallNewBall()
        {
            return m_gameData.CallBall();
        }

        /// <summary>
        /// Handles every cell change coming from the game data. The order is fixed: quick daub
        /// timing, then the bingo check, then reward granting, then the listener. A daub that
        /// completes a bingo is therefore counted before its rewards are granted.
        /// </summary>
        protected void OnCellStateChanged( CardCellData cell, bool validateBingo = true )
        {
            CardData cardData = m_gameData.m_bingoCards[cell.m_cardIndex];
            // Once a card has its maximum bingos, any cell change to a set state is dropped. No
            // quick daub, bingo check, reward or listener call happens for it. A change back to
            // Blank still goes through.
            if( ( cell.m_cellState != CardCellData.CellState.Blank ) && ( cardData.m_validBingos.Count >= cardData.m_maxBingos ) )
            {
                return;
            }

            // Track quick daubs. Look at the time the daub was made and compare to the time the cell number was called
            // and see if the time for daubing is less than any of the quick daub tier limits.
            if(m_gameConfig.QuickDaubEnabled() && cell.m_cellState == CardCellData.CellState.Daubbed )
            {
                m_gameSummaryData.numManualDaubs++;

                BPCardCellData bingoCell = cell as BPCardCellData;
                if( bingoCell != null )
                {
                    // Measured on Time.fixedTime against the time the cell's number was called.
                    // For example, called at 10.0 and daubed at 11.5 gives 1.5 seconds.
                    float elapsedTime = Time.fixedTime - bingoCell.calledAt;
                    Bingo.ReferenceData.QuickDaubTier tier = GetQuickDaubTierFromDaubTime( elapsedTime );
                    if( tier != null )
                    {
                        bingoCell.quickDaubType = tier.quickDaubType;
                        m_gameSummaryData.AddQuickDaubToTotals( tier.quickDaubType );
                    }
                }
            }

            // Callers can pass validateBingo false to change a cell without running a bingo check,
            // but rewards and the listener still apply.
            if( cell.m_cellState != CardCellData.CellState.Blank && validateBingo )
            {
                DoBingoCheck( cell.m_cardIndex );
            }

            // Grant cell rewards
            if( cell.m_cellState != CardCellData.CellState.Blank )
            {
                GrantCellRewards( cell );
            }

            if (m_onCellStateChanged != null)
            {
                m_onCellStateChanged(cell);
            }
        }

        // Returns the total number of near-bingos (one daub away from completing a Bingo) on all cards.
        protected int ComputeNearBingos()
        {
            // Card i's near-bingo list is index i of the result, because GetAllNearBingos builds
            // it by walking the same card list in order. For example, cards with 3 and 1 near
            // bingos give 4.
            List<CardData> cards = m_gameData.m_bingoCards;
            List<List<BingoData>> nearBingos = GetAllNearBingos(1);

            int iMissingBingos = 0;
            for( int i = 0; i < cards.Count; i++ )
            {
                cards[i].m_nearBingos = nearBingos[i];
                iMissingBingos += nearBingos[i].Count;
            }
            return iMissingBingos;
        }

        protected void DoBingoCheck( int cardIndex )
        {
            CardData cardData = m_gameData.m_bingoCards[cardIndex];
            // The validator sees every called number, not only daubed ones; what counts as a valid
            // bingo is decided inside the validator.
            List<BingoData> bingoData = m_validator.ValidateBingo( cardIndex, cardData, m_gameData.m_calledNumbers );

            // Need at least 1 bingo.
            int iPrevValidBingos = cardData.m_validBingos.Count;
            if( bingoData.Count > 0 )
            {
                // A bingo is recorded and a winner added only when the card's count actually
                // changes. Repeat checks on an already-counted pattern do not create new winners.
                if( cardData.UpdateBingoCount( bingoData ) )
                {
                    m_gameData.RecordNewBingo( cardData, m_gameSummaryData.m_extraCallsPurchased );
                    AddWinner(new WinnerData(-1, m_gameConfig.m_userID, m_gameConfig.m_userFacebookID, m_gameConfig.m_userDauber, true), iPrevValidBingos == 0 );
                }
            }
        }


        /// <summary>
        /// The outcome always arrives through OnExtraCallsPurchased. It comes at once with false
        /// when none are available; otherwise it comes from the store callback, either as a
        /// real-money item or as a token cost.
        /// </summary>
        public void PurchaseExtraCalls()
        {
            // This string and the stage reference are passed through to the store purchase call as
            // labels.
            string itemWasPurchased = "purchased_" + m_gameConfig.m_availableExtraCalls.ToString() + "_extra_calls";
            string displayString = m_gameConfig.StageData.stageRef;
            if( m_gameConfig.m_availableExtraCalls <= 0 )
            {
                Debug.Log( "Extra call purchase not available." );
                OnExtraCallsPurchased( false, m_gameConfig.m_availableExtraCalls );
            }
            else if( m_gameConfig.m_extraCallsByIAP ) // Buy extra calls with Real-money IAP
            {
                BingoPop.Get().stores.Purchase( m_gameConfig.m_extraCallStoreItem,
                delegate(bool purchaseSuccess)
                {
                    OnExtraCallsPurchased( purchaseSuccess, m_gameConfig.m_availableExtraCalls );
                }, itemWasPurchased, displayString, m_gameConfig.m_extraCallStoreItem.rewardGroupName );
            }
            else    // Buy extra calls with tokens
            {
                BingoPop.Get().stores.Purchase( "tokens", m_gameConfig.m_extraCallCherryCost,
                delegate(bool purchaseSuccess)
                {
                    OnExtraCallsPurchased( purchaseSuccess, m_gameConfig.m_availableExtraCalls );
                }, itemWasPurchased, displayString );
            }
        }

        /// <summary>
        /// Picks the tightest tier the daub still fits. With tiers of 1.0, 2.5 and 5.0 seconds, a
        /// 2.0-second daub gets 2.5 and a 0.5-second daub gets 1.0. A daub over 5.0 gets null, so
        /// no quick daub type is set.
        /// </summary>
        public Bingo.ReferenceData.QuickDaubTier GetQuickDaubTierFromDaubTime( float daubTime )
        {
            Bingo.ReferenceData.QuickDaubTier tierToRet = null;
            foreach(var tier in m_gameConfig.StageData.quickDaubTiers)
            {
                // If the current daub time is less than or equal to the max time for this tier, and if it is less than the 
                // max time of the current best tier, then set it.
                if( daubTime <= tier.maxDaubSeconds )
                {
                    if( tierToRet == null || tier.maxDaubSeconds < tierToRet.maxDaubSeconds)
                    {
                        tierToRet = tier;
                    }
                }
            }

            return tierToRet;
        }

        /// <summary>
        /// On success, the state switches to ExtraCalls before the limit grows so calling resumes.
        /// The added amount comes from the game data's m_availableExtraCalls, while the listener
        /// gets the count passed in. The listener is called whether or not the purchase succeeded.
        /// </summary>
        protected void OnExtraCallsPurchased( bool bWasPurchased, int count )
        {
            if( bWasPurchased )
            {
                SetGameState( GameState.ExtraCalls );
                AddExtraCalls( m_gameData.m_availableExtraCalls );
                // Once set, this flag stops later near-bingo recounts and tags later bingos and
                // rewards as earned with extra calls.
                m_gameSummaryData.m_extraCallsPurchased = true;
            }

            if (m_onExtraCallsPurchased != null)
            {
                m_onExtraCallsPurchased(bWasPurchased, count);
            }
        }

        /// <summary>
        /// Returns one list per card in card order, each holding the bingos that are at most
        /// maxMissingDaubs short.
        /// </summary>
        protected List<List<BingoData>> GetAllNearBingos( int maxMissingDaubs )
        {
            List<CardData> cards = m_gameData.m_bingoCards;
            List<List<BingoData>> nearBingos = new List<List<BingoData>>();
            foreach( CardData card in cards )
            {
                nearBingos.Add( m_validator.GetNearBingos( card, m_gameData.m_calledNumbers, maxMissingDaubs ) );
            }
            return nearBingos;
        }

        /// <summary>
        /// Runs for every non-blank cell change. Reward handling happens only for cells of the
        /// BPCardCellData type that still hold rewards, and the rewards are cleared afterwards so
        /// they cannot be granted twice.
        /// </summary>
        protected void GrantCellRewards( CardCellData cellData )
        {
            BPCardCellData bingopopCellData = cellData as BPCardCellData;

            if( bingopopCellData != null && bingopopCellData.GetCellRewards().Count > 0 )
            {
                List<BPCardCellReward> rewards = bingopopCellData.GetCellRewards();
                // Walks backwards so that RemoveAt does not shift entries that are still to be
                // visited.
                for( int i = rewards.Count - 1; i >= 0; i-- )
                {
                    switch( (EBPRewardType)rewards[i].RewardType )
                    {
                        case EBPRewardType.MapTile:
                        case EBPRewardType.SpecialTile:
                        {
                            CardData cardData = m_gameData.m_bingoCards[cellData.m_cardIndex];
                            // Map and special tiles are counted on the card only; they stay in the
                            // list and are still added to the summary.
                            cardData.m_specialObjectsCollected++;
                        }
                        break;
                        case EBPRewardType.PowerupTile:
                        {
                            // Powerup tile rewards named instant_bingo are dropped from the list
                            // before the totals are added and before the listener is told.
                            if( rewards[i].GetReward().ItemName == "instant_bingo" )
                            {
                                rewards.RemoveAt( i );
                            }
                        }
                        break;
                    }
                }

                bool extraCallsUsed = m_gameSummaryData.m_extraCallsPurchased;
                m_gameSummaryData.AddRewards( rewards, extraCallsUsed );

                if (m_onCellRewarded != null)
                {
                    // The listener gets its own copy, taken before ClearRewards empties the cell's
                    // list.
                    m_onCellRewarded(new List<CardCellReward>(cellData.GetCellRewards()));
                }

                cellData.ClearRewards();
            }

            // Track scoreboard event progress.
            m_gameSummaryData.TrackScoreboardEventProgress( BPScoreboardEvents.EventType.DaubNumbers, 1 );
        }

        protected void OnCardStateChanged( CardData cardData )
        {
            if (m_onCardStateChanged != null)
            {
                m_onCardStateChanged(cardData);
            }
        }

        /// <summary>
        /// The powerup logic sees each called ball before the listener does, so any powerup
        /// progress it reports arrives first.
        /// </summary>
        protected virtual void OnBallCalled( List<BallData> ballData, List<BallData> nextBallData )
        {
            if( m_powerupLogic != null )
            {
                m_powerupLogic.OnBallCalled( ballData );
            }

            if (m_onBallCalled != null)
            {
                m_onBallCalled(ballData, nextBallData);
            }
        }

        protected void OnPowerupLevelChanged( PowerupData powerupData )
        {
            if (m_onPowerupChanged != null)
            {
                m_onPowerupChanged(powerupData);
            }
        }


        /// <summary>
        /// Tells the listener with null only when no further powerup is queued. Otherwise nothing
        /// is sent from here.
        /// </summary>
        protected void OnPowerupActivated( PowerupData powerupData )
        {
            PowerupData nextPowerup = m_powerupLogic.GetNextPowerup(); 
            if( nextPowerup == null && m_onPowerupChanged != null )
            {
                m_onPowerupChanged( null );
            }
        }


        // Attempts to daub a cell at the specified column, row and card.
        public void OnCellTouched( int column, int row, int cardIndex )
        {
            // A card that has reached its bingo cap ignores touches.
            if( m_gameData.m_bingoCards[cardIndex].GetBingoCount() >= m_gameData.m_bingoCards[cardIndex].m_maxBingos )
            {
                return;
            }

            // Only daub the cell if its number has been called.
            int cellNumber = m_gameData.m_bingoCards[cardIndex].GetCellNumber( row, column );
            // A touch on an uncalled number is ignored silently; the resulting state change comes
            // back through OnCellStateChanged.
            if( m_gameData.m_calledNumbers.Contains( cellNumber ) )
            {
                m_gameData.m_bingoCards[cardIndex].DaubCard( column, row, false, true );
            }
        }

        // Adds the winner to the winner list and notifies the bingo listeners.
        public virtual void AddWinner( WinnerData winner, bool firstBingo )
        {
            // Rank is taken before ReportWinner, so the first winner gets rank 1 and the third
            // gets rank 3.
            winner.m_rank = m_gameData.m_winners.Count + 1;
            m_gameData.ReportWinner( winner );

            if (m_onBingosChanged != null)
            {
                m_onBingosChanged(winner, firstBingo);
            }
        }

        protected void OnRoundEnded()
        {
            // Guards against ending twice. Missed daubs are counted only on the first end, and
            // before the state change triggers the near-bingo count.
            if( m_currentState == BPGameLogic.GameState.RoundOver )
            {
                return;
            }
            
            m_gameSummaryData.SetNumberOfMissedDaubs( m_gameData.m_bingoCards, m_gameData.m_calledNumbers );

            SetGameState( BPGameLogic.GameState.RoundOver );
        }
        #endregion
    };
}

/*
 * Holds one card cell: its call number, position, daub state and rewards, and reports changes
 * through two callbacks given by its owner. A called ball with the matching number sets
 * m_numberCalled and, when auto daub is on, daubs the cell; otherwise a touch daubs it, but only
 * once its number is called and while it is Blank. Every state change goes through SetState, which
 * raises the state-changed callback with the validateBingo flag; callback exceptions are logged as
 * warnings rather than thrown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velrilix.Framework.Casual.Bingo.Logic
{
    public class CardCellData
    {
        //cell states
        public enum CellState
        {
            Blank,
            Daubbed,
            FreeDaub,
            Bingo
        }

        public int m_column;
        public int m_row;
        public int m_callNumber;
        public int m_cardIndex = -1;
        public CellState m_cellState;
        /// <summary>
        /// Set to true by OnBallCalled on a matching number; OnCellTouched requires it.
        /// </summary>
        public bool m_numberCalled;
        public bool m_enableAutoDaub; //set to true if the entire game is Auto Daub enabled

        Action<CardCellData, bool> m_onCellStateChanged;
        Action<CardCellData> m_onCellRewardAdded;

        /// <summary>
        /// Null until the first AddReward, so GetCellRewards returns null for a cell that never had
        /// a reward.
        /// </summary>
        List<CardCellReward> m_rewards;

        public bool m_instantBingo; //this cause you to GOT BINGO when you click it

        /// <summary>
        /// State starts as Blank, the enum's first value, and m_instantBingo and m_numberCalled
        /// start false.
        /// </summary>
        public CardCellData(int callNumber, int column, int row, int cardIndex, Action<CardCellData, bool> onCellStateChanged, Action<CardCellData> onCellRewardAdded, bool bEnableAutoDaub)
        {
            m_enableAutoDaub = bEnableAutoDaub;
            m_cardIndex = cardIndex;
            m_onCellStateChanged = onCellStateChanged;
            m_onCellRewardAdded = onCellRewardAdded;
            m_callNumber = callNumber;
            m_column = column;
            m_row = row;
        }

        /// <summary>
        /// Get the list of rewards for this cell, if any.
        /// If there are no rewards, this should return null.
        /// </summary>
        virtual public IList<CardCellReward> GetCellRewards()
        {
            return m_rewards;
        }

        /// <summary>
        /// Clears the rewards.
        /// </summary>
        public void ClearRewards()
        {
            // Empties the list but leaves m_instantBingo as it was.
            if(null != m_rewards)
            {
                m_rewards.Clear();
            }
        }

        public void AddReward(CardCellReward reward)
        {
            if(null == m_rewards)
            {
                m_rewards = new List<CardCellReward>();
            }
            m_rewards.Add(reward);

            // A BingoTile reward marks the cell so the validator's special-case scan counts it as
            // a bingo once it is daubed.
            if (reward.RewardType == (int)CardCellReward.ERewardType.BingoTile)
            {
                m_instantBingo = true;
            }

            OnCellRewardAdded();
        }
        
        public void OnCellTouched()
        {
            // A touch is ignored on any daubed, free-daubed or bingo cell, and on a cell whose
            // number has not been called.
            if(m_cellState != CellState.Blank || m_numberCalled == false)
            {
                return;
            }

            SetState(CellState.Daubbed);
        }

        /// <summary>
        /// Did a ball get called
        /// </summary>
        public void OnBallCalled(BallData newBall)
        {
            //check to see whether this is the ball we are looking for
            if(newBall.m_callNumber != m_callNumber)
            {
                return;
            }

            m_numberCalled = true;

            //if auto-daub, then daub this cell
            if (m_enableAutoDaub)
            {
                DaubCell(false);
            }
        }

        public void DaubCell(bool bFromPowerup, bool validateBingo = true)
        {
            // Bingo is final: later daubs, from balls or powerups, leave it unchanged.
            if(m_cellState == CellState.Bingo)
            {
                return;
            }

            // A powerup daub becomes FreeDaub, which bingo checks accept even though the cell's
            // number was not called.
            if (bFromPowerup)
            {
                SetState(CellState.FreeDaub, validateBingo);
            }
            else
            {
                SetState(CellState.Daubbed, validateBingo);
            }
        }

        private void SetState(CellState state, bool validateBingo = true)
        {
            // State is written before the callback so listeners read the new value.
            m_cellState = state;
            OnCellStateChanged(validateBingo);
        }

        protected void OnCellRewardAdded()
        {
            if (m_onCellRewardAdded != null)
            {
                try
                {
                    m_onCellRewardAdded(this);
                }
                catch (Exception ex)
                {
                    Debug.LogWarning("CardCell: " + ex.Message);
                }
            }
        }

        protected void OnCellStateChanged(bool validateBingo)
        {
            if(m_onCellStateChanged != null)
            {
                // Catching here keeps a failing listener from interrupting the daub; only the
                // message is logged.
                try
                {
                    m_onCellStateChanged(this, validateBingo);
                }
                catch(Exception ex)
                {
                    Debug.LogWarning("CardCell: " + ex.Message);
                }
            }
        }
    }
}

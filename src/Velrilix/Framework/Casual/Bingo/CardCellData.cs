/*
 * Holds one cell of a bingo card: its call number, position, daub state and attached rewards. It
 * reports each state change or added reward to the callbacks given at construction. A cell learns
 * that its number was called through OnBallCalled; after that, auto-daub or a touch moves it out
 * of Blank. SetState is the single path that changes m_cellState and fires the state callback. A
 * cell in the Bingo state ignores further daubs and touches.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library;

namespace Velrilix.Framework.Casual.Bingo
{	
	public class CardCellData
	{
		public enum CellState
		{
			Blank,
			Daubbed,
			FreeDaub,
			PowerupDaub,
			Bingo,
		};

		/// <summary>
		/// Stays -1 unless the owning card passes in its index.
		/// </summary>
		public int   m_cardIndex = -1;
		public int 	 m_column;
		public int 	 m_row;
		public int 	 m_callNumber;

		public CellState m_cellState = CellState.Blank;
		public bool 	 m_numberCalled = false;
		public bool 	 m_enableAutoDaub;

		/// <summary>
		/// Created lazily by AddReward, so GetCellRewards returns null for a cell that never
		/// received a reward.
		/// </summary>
		protected List<CardCellReward> m_rewards;
		private Action<CardCellData, bool> m_onCellStateChanged;
		private Action<CardCellData> m_onCellRewardAdded;

		public bool m_instantBingo = false;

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

		public virtual List<CardCellReward> GetCellRewards()
		{
			return m_rewards;
		}

		public void ClearRewards()
		{
			if(m_rewards != null)
			{
				m_rewards.Clear();
			}
		}

		public virtual void AddReward(CardCellReward reward)
		{
			if(m_rewards == null)
			{
				m_rewards = new List<CardCellReward>();
			}
			m_rewards.Add(reward);
			// A BingoTile reward marks the cell so that daubing it alone counts as a bingo when
			// the validator scans the card.
			if(reward.RewardType == (int)CardCellReward.ERewardType.BingoTile)
			{
				m_instantBingo = true;
			}
			OnCellRewardAdded();
		}

        // Allows other objects to respond to user input on a cell
		public void OnCellTouched()
		{
			// A touch only daubs a blank cell whose number has already been called. Daubed cells
			// and uncalled numbers are ignored.
			if(m_cellState != CellState.Blank || m_numberCalled == false)
			{
				return;
			}

			SetState(CellState.Daubbed, true);
		}

		public virtual void OnBallCalled(BallData newBall)
		{
			if (newBall.m_callNumber != m_callNumber)
			{
                // this ball does not belong to us. 
				return;
			}

			// Recorded even without auto-daub, so that a later touch is accepted.
			m_numberCalled = true;
			
			if (m_enableAutoDaub)
			{
				DaubCell(false, true);
			}
		}

		public void FreeDaub(bool validateBingo = true)
		{
			if (m_cellState == CellState.Bingo)
			{
				return;
			}
			SetState(CellState.FreeDaub, validateBingo);
		}

		public void DaubCell(bool bFromPowerup, bool validateBingo = true)
		{
			if (m_cellState == CellState.Bingo)
			{
				return;
			}
			if(bFromPowerup)
			{
				SetState(CellState.PowerupDaub, validateBingo);
			}
			else
			{
				SetState(CellState.Daubbed, validateBingo);
			}
		}

		private void SetState(CellState state, bool validateBingo)
		{
			m_cellState = state;
			OnCellStateChanged(validateBingo);
		}
		
		protected void OnCellRewardAdded()
		{
			if(m_onCellRewardAdded != null)
			{
				// Listener exceptions are logged and swallowed, so a failing handler does not
				// interrupt the reward or daub that triggered it.
				try
				{
					m_onCellRewardAdded(this);
				}
				catch(Exception e)
				{
					UnityEngine.Debug.Log("CardCell: " + e.Message);
				}
			}
		}

		protected void OnCellStateChanged(bool validateBingo)
		{
			if(m_onCellStateChanged != null)
			{
				try
				{
					m_onCellStateChanged(this, validateBingo);					
				}
				catch(Exception e)
				{
					UnityEngine.Debug.Log("CardCell: " + e.Message);
				}
			}
		}
	}
}

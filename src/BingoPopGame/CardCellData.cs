/*
 * Holds one bingo card cell: its call number, grid position, daub state and tile rewards. A
 * matching ball call marks the cell as called, and with auto-daub enabled it also daubs the cell.
 * Otherwise a touch daubs it once its number has been called. Each state change and each added
 * reward goes to the owner's callback. The flag sent with it says whether to check for a bingo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Bingo.ReferenceData;

namespace BingoPopGame
{
  public class CardCellData
  {
    public enum CellState
    {
      Blank,
      Daubbed,
      FreeDaub,
      Bingo
    }

    /// <summary>
    /// -1 is only the initializer; the constructor always overwrites it with cardIndex.
    /// </summary>
    public int m_cardIndex = -1;

    public int m_column;
    public int m_row;
    public int m_callNumber;

    public CellState m_cellState;
    /// <summary>
    /// Set only by a matching OnBallCalled. Manual touches need it.
    /// </summary>
    public bool m_numberCalled;

    public bool m_enableAutoDaub;
    private Action<CardCellData, bool> m_onCellStateChanged;
    public DauberStyle m_dauberStyle;

    public bool m_instantBingo;
    public bool m_specialBingo;

    protected List<GameRewardData> m_rewards = new List<GameRewardData>();

    public CardCellData(int callNumber, int column, int row, int cardIndex, 
      Action<CardCellData, bool> onCellStateChanged, bool bEnableAutoDaub, DauberStyle dauberStyle)
    {
      m_enableAutoDaub = bEnableAutoDaub;
      m_cardIndex = cardIndex;
      m_onCellStateChanged = onCellStateChanged;
      m_callNumber = callNumber;
      m_column = column;
      m_row = row;
      m_dauberStyle = dauberStyle;
    }

    public void OnCellTouched()
    {
      // Manual daubs are allowed only on a blank cell whose number has been called. Cells that are
      // already daubed, free-daubed or bingo are ignored.
      if (m_cellState != CellState.Blank || !m_numberCalled)
      {
        return;
      }

      // manual daub
      SetState(CellState.Daubbed, true);
    }

    public void OnBallCalled(BallData newBall)
    {
      // Every cell receives every ball; only the cell whose number matches reacts.
      if (newBall.m_callNumber != m_callNumber)
      {
        return;
      }

      m_numberCalled = true;

      // this is an auto daub
      if (m_enableAutoDaub)
      {
        DaubCell(false);
      }
    }

    public void ReportBingo()
    {
    }

    /// <summary>
    /// A cell already in the Bingo state is left unchanged. Otherwise the cell is daubed with no
    /// check of m_numberCalled or of a blank state, so powerups can daub uncalled cells. A daubed
    /// cell can also be set again, which fires the callback again.
    /// </summary>
    public void DaubCell(bool bFromPowerup, bool validateBingo = true)
    {
      if (m_cellState == CellState.Bingo)
      {
        return;
      }

      if (bFromPowerup)
      {
        SetState(CellState.FreeDaub, validateBingo);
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

    public void AddRewards(List<GameRewardData> rewards)
    {
      for(int i = 0; i < rewards.Count; i++)
      {
        AddReward(rewards[i]);
      }
    }

    public void AddReward(GameRewardData reward)
    {
      if (reward == null)
      {
        Debug.LogWarning("Null reward passed to CardCell");
        return;
      }
      else
      {
        switch (reward.m_type)
        {
          // look for special powerups
          case RDRewardGroup.eRewardType.PowerupTile:
            // Only a powerup tile named instant_bingo sets the instant flag. Other powerup tiles
            // are stored with no flag.
            if (reward.m_rewardData.ItemName == "instant_bingo")
            {
              m_instantBingo = true;
            }
            break;
          case RDRewardGroup.eRewardType.SpecialTile:
          case RDRewardGroup.eRewardType.MapTile:
            // Special and map tiles both set the same flag.
            m_specialBingo = true;
            break;
        }
      }

      // The reward is stored and reported without a bingo check, whatever its type.
      m_rewards.Add(reward);
      OnCellStateChanged(false);
    }

    public List<GameRewardData> GetCellRewards()
    {
      // Returns the live list, so changes made by the caller change this cell's rewards.
      return m_rewards;
    }

    public void ClearCellRewards()
    {
      m_rewards.Clear();
    }

    protected void OnCellStateChanged(bool validateBingo)
    {
      if (m_onCellStateChanged != null)
      {
        // Exceptions thrown by the callback are logged by message and swallowed, so a failing
        // handler cannot break daubing or reward setup.
        try
        {
          m_onCellStateChanged(this, validateBingo);
        }
        catch (Exception e)
        {
          Debug.LogWarning("CardCell: " + e.Message);
        }
      }
    }
  }
}

using System.Collections.Generic;

using UnityEngine;
using Newtonsoft.Json;

namespace Velrilix.Framework.Casual.Bingo
{
  /// <summary>
  /// Use this class to hold all the summary data after the round
  /// The networking class should populate this class from the 
  /// GameLogic.GameData (i.e. ticktock.game.gamedata)
  /// </summary>
  public class GameSummaryData
  {
    public GameLogicConfig m_lastGameConfig;

    /// <summary>
    /// Maps each card index to its latest bingo total, which is overwritten on every update rather
    /// than added to.
    /// </summary>
    protected Dictionary<int, int> m_bingoCounts = new Dictionary<int, int>();
    public int m_MaxBingoCount = 4;

    protected Dictionary<int, List<CardCellReward>> m_cardRewards = new Dictionary<int, List<CardCellReward>>();

    protected Dictionary<string, int> m_summarizedRewards;
    protected bool m_bDataFinalized = false;

    public GameSummaryData(GameLogicConfig gameConfig)
    {
      m_lastGameConfig = gameConfig;
    }
    /// <summary>
    /// Returns a copy, so callers can change it without touching the stored counts.
    /// </summary>
    public Dictionary<int, int> GetAllBingos()
    {
      Dictionary<int, int> bingoCounts = new Dictionary<int,int>();
      foreach (int cardIndex in m_bingoCounts.Keys)
      {
        bingoCounts.Add(cardIndex, m_bingoCounts[cardIndex]);
      }
      return bingoCounts;
    }

    public virtual void UpdateTotalBingos(int cardIndex, int totalBingos)
    {
      m_bingoCounts[cardIndex] = totalBingos;
    }

    public virtual void AddCardCellRewards(int cardIndex, List<CardCellReward> newRewards)
    {
      if (!m_cardRewards.ContainsKey(cardIndex))
      {
        m_cardRewards.Add(cardIndex, new List<CardCellReward>());
      }
      m_cardRewards[cardIndex].AddRange(newRewards);
    }

    /// <summary>
    /// Finalizes the round data once, creating the summarized rewards.
    /// </summary>
    public virtual void FinalizeRoundData()
    {
      // Only the first call has any effect until the object is replaced.
      if (m_bDataFinalized)
      {
        return;
      }
      m_summarizedRewards = new Dictionary<string, int>();
     
      m_bDataFinalized = true;
    }
    /// <summary>
    /// Pretty useful method.  Can be used to report animations and 
    /// updates to the user regarding their bingo state...
    /// </summary>
    public int GetBingoTierCount(int tier)
    {
      int count = 0;
      foreach (KeyValuePair<int, int> bingoCount in m_bingoCounts)
      {
        if (bingoCount.Value == tier + 1)
        {
          ++count;
        }
      }
      return count;
    }
    /// <summary>
    /// Get the total payout for a bingo tier. Stored as an int, always rounding down.
    /// </summary>
    public int GetBingoTierPayout(int tier)
    {
      if (m_lastGameConfig == null)
      {
        Debug.LogError("Can't get bingo payout tier -- invalid config");
        return 0;
      }
      
      // Determine how much a bingo of this tier is worth.
      int value = Mathf.FloorToInt(m_lastGameConfig.m_payoutMultipliers[tier] * m_lastGameConfig.m_currentBetPerCard);
      int tierValue = value * GetBingoTierCount(tier);
      return tierValue;
    }

    public virtual int GetTotalBingoPayout()
    {
      int runningTotal = 0;

      // Sums the tiers from 0 to m_MaxBingoCount - 1; the payout multiplier list must have at
      // least that many entries.
      for(int i = 0; i < m_MaxBingoCount; i++)
      {
        int tierCount = GetBingoTierCount(i);
        runningTotal += GetBingoTierPayout(i);
      }
      return runningTotal;
    }

    public virtual int GetXPFromTiles()
    {
      return 0;
    }
    public virtual int GetPremiumFromTiles()
    {
      return 0;
    }
    public virtual int GetCoinsFromTiles()
    {
      return 0;
    }
  }
}

/*
 * Converts between experience points and player level using three segments. Up to
 * MAX_XP_HAND_CRAFTED, levels come from the stored level-requirement table. Above that, a linear
 * curve adds one level per 6832 XP from 221642 XP at level 60, up to level 500. Beyond level 500
 * an exponential curve applies. GetXPForLevel mirrors this, but any table row for a level takes
 * priority over both formulas.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Velrilix.Library.ReferenceData;


namespace Bingo.ReferenceData
{
  public class LevelRequirements : DepotController<BPDataStoreController>, ILevelCalculator
  {
    protected int MAX_LEVEL_HAND_CRAFTED = 60;
    protected int MAX_XP_HAND_CRAFTED = 228473;
    protected int MAX_LEVEL_FOR_LINEAR_CURVE = 500;
    
    public LevelRequirements(BPDataStoreController controller) : base(controller) { }

    DepotEntity<RDLevelRequirement> m_LevelRequirements
    {
      get { return m_dataStoreController.Data.M25_LevelRequirements; }
    }

    private RDLevelRequirement GetDataForLevel(int level)
    {
      foreach (RDLevelRequirement data in m_LevelRequirements.GetDocuments())
      {
        if (data.Level == level)
        {
          return data;
        }
      }
      return null;
    }

    public int GetLevelForXP(int xp)
    {
      // Below this bound, the table decides the level; otherwise the linear formula is tried
      // first. Example: 235306 XP gives (235306 - 221642) / 6832 = 2, so level 62.
      if (xp <= MAX_XP_HAND_CRAFTED)
      {
        return LevelForXpHandCrafted(xp);
      }

      int ret = (int)((xp - 221642) / 6832.0) + 60;
      if (ret <= MAX_LEVEL_FOR_LINEAR_CURVE)
      {
        return ret;
      }

      // Inverse of the exponential branch of GetXPForLevel: level = 500 + ln(xp / 3227722) /
      // 0.0025. The linear curve reaches 221642 + 6832 * 440 = 3227722 at level 500, so the two
      // curves join there.
      ret = (int)(Math.Log(xp / 3227722.0, 2.718281828459045) / 0.0025) + MAX_LEVEL_FOR_LINEAR_CURVE;
      return ret;
    }

    public int LevelForXp(int xp)
    {
      return GetLevelForXP(xp);
    }

    public int XpForLevel(int level)
    {
      return GetXPForLevel(level);
    }

    public int GetXPForLevel(int level)
    {
      // A table row wins even for levels past 60. Only levels without a row fall through to the
      // formulas.
      RDLevelRequirement data = GetDataForLevel(level);
      if (data != null)
      {
        return data.XP;
      }
      else if (level <= MAX_LEVEL_FOR_LINEAR_CURVE)
      {
        // Linear branch, the inverse of the one in GetLevelForXP. Example: level 62 gives 221642 +
        // 6832 * 2 = 235306, which maps back to level 62.
        return (int)Math.Ceiling(221642.0 + 6832.0 * (level - MAX_LEVEL_HAND_CRAFTED));
      }
      else
      {
        return (int)Math.Ceiling(3227722.0 * Math.Pow(2.718281828459045, 0.0025 * (level - MAX_LEVEL_FOR_LINEAR_CURVE)));
      }
    }

    private int LevelForXpHandCrafted(int xp)
    {
      // Returns 0 when the entity is missing or no row's XP is at or below the given amount.
      int level = 0;
      if (m_LevelRequirements == null)
      {
        return level;
      }

      foreach (RDLevelRequirement data in m_LevelRequirements.GetDocuments())
      {
        // Keeps the highest Level whose XP threshold is met, so the result does not depend on
        // document order.
        if (data.Level > level && data.XP <= xp)
        {
          level = data.Level;
        }
      }

      return level;
    }
  }
}

/*
 * Finds the level-bonus record for a player level within one set. Among records whose setID
 * matches, it picks the one with the smallest MaxLevel that still covers the level. When none
 * covers it, it falls back to the record with the largest MaxLevel, and it returns null if no
 * record has that setID.
 */
using UnityEngine;
using Newtonsoft.Json;
using Velrilix.Library.ReferenceData;
using Velrilix.Library;


namespace Bingo.ReferenceData
{
  public class LevelBonuses : DepotController<BPDataStoreController>
  {
    public LevelBonuses(BPDataStoreController controller) : base(controller) { }

    DepotEntity<RDLevelBonus> m_LevelBonuses
    {
      get { return m_dataStoreController.Data.M25_LevelBonuses; }
    }


    public RDLevelBonus BonusesForLevel(int level, int setID)
    {
      int lowestMaxLevel = int.MaxValue;
      RDLevelBonus validSet = null;
      RDLevelBonus fallbackSet = null;
      foreach (RDLevelBonus data in m_LevelBonuses.GetDocuments())
      {
        if (data.setID != setID)
        {
          continue;
        }

        // Example: records in the set with MaxLevel 10, 20 and 30. Level 15 picks 20 whatever the
        // document order, while level 40 matches none and gets the fallback, 30.
        if (level <= data.MaxLevel && data.MaxLevel < lowestMaxLevel)
        {
          validSet = data;
          lowestMaxLevel = validSet.MaxLevel;
        }

        if (fallbackSet == null || fallbackSet.MaxLevel < data.MaxLevel)
        {
          fallbackSet = data;
        }
      }
      return (validSet != null) ? validSet : fallbackSet;
    }
  }
}

/*
 * Holds one bait's weighted list of reward-group names, filled through AddBaitReward, and draws
 * one group at random in proportion to its weight. The draw sums all weights, picks a value below
 * that total, then walks the list adding weights until the value falls within the running total. A
 * second path resolves every group's rewards into special object catalog items through the
 * BingoPop singleton.
 */
using System.Collections.Generic;
using Bingo.ReferenceData;
using UnityEngine;
using Velrilix.Framework.Casual;

public class SpecialObjectBait {
  protected class BaitReward {
    public float m_weight;
    public string m_rewardGroup = string.Empty;

    public BaitReward(float weight, string rewardGroup) {
      this.m_weight = weight;
      this.m_rewardGroup = rewardGroup;
    }
  }

  public int m_unlockBetAmount;
  public string m_type = "standard";
  public string m_imagePath = "Assets/Sprites/baitbetter.png";
  protected List<BaitReward> m_baitRewards = new List<BaitReward>();

  /// <summary>
  /// Returns the reward group to look at to see which special object item a user received.
  /// </summary>
  /// <returns>The reward group for special object item.</returns>
  public string GetRewardGroupForSpecialObjectItem() {
    float totalWeight = TotalWeight();
    // Unity's float Range includes both ends, so the draw stops just short of the total. With
    // weights 1 and 3, a value of 0.5 picks the first group and 2.0 the second.
    float randomValue = UnityEngine.Random.Range(0.0f, totalWeight - 0.001f);
    float runningWeightTotal = 0.0f;

    for (int index = 0; index < m_baitRewards.Count; index++) {
      runningWeightTotal += m_baitRewards[index].m_weight;
      if (randomValue <= runningWeightTotal) {
        return m_baitRewards[index].m_rewardGroup;
      }
    }
    // Reached when no entry covers the value, as with an empty list.
    return null;
  }

  public void AddBaitReward(float weight, string rewardGroup) {
    m_baitRewards.Add(new BaitReward(weight, rewardGroup));
  }

  public List<RDSpecialObjectItem> GetAllSpecialObjectItems() {
    List<RDSpecialObjectItem> specialObjectItems = new List<RDSpecialObjectItem>();

    //Add safety to make sure bingoPop is initialized 
    if (BingoPop.Get() == null) {
      return specialObjectItems;
    }
    foreach (BaitReward baitReward in m_baitRewards) {
      // A name with no matching group is skipped after a warning.
      RewardGroup rewardGroup = BingoPop.Get().m_rewardGroups.GetRewardGroup(baitReward.m_rewardGroup);
      if (rewardGroup == null) {
        Debug.LogWarning("WARNING: GetAllSpecialObjectItems() found a null reward group, this should not be.");
        continue;
      }
      List<Reward> rewards = rewardGroup.Rewards;
      foreach (Reward reward in rewards) {
        // Rewards that are not special object items are dropped, and items found in several groups
        // appear once per group.
        RDSpecialObjectItem specialObjectItem = BingoPop.Get().Catalogs.GetSpecialObjectItem(reward.ItemName);
        if (specialObjectItem != null) {
          specialObjectItems.Add(specialObjectItem);
        }
      }
    }
    return specialObjectItems;
  }

  private float TotalWeight() {
    float weight = 0.0f;
    for (int index = 0; index < m_baitRewards.Count; index++) {
      weight += m_baitRewards[index].m_weight;
    }
    return weight;
  }
}

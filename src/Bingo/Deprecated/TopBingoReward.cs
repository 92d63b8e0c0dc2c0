using System.Collections.Generic;
using UnityEngine;
using Bingo.ReferenceData;
using Velrilix.Framework.Casual;
using RDRewardGroup = Bingo.ReferenceData.RDRewardGroup;

namespace Bingo.Deprecated {
  /// <summary>
  /// Fixed amounts take priority over the per-card multiplier; a multiplier counts only when the
  /// matching base amount is zero or less.
  /// </summary>
  public struct TopBingoReward {
    /*
  coinBaseReward        """ Static amount of coin if value is > 0           """
  coinCostPerCardMultiplierReward   """ Used to multiply cherry investment into coins """
  cherryBaseReward        """ Static amount of cherries if value is > 0     """
  cherryCostPerCardMultiplierReward   """ Used to multiply cherry investment """
  medalRewardType         """ Type of medal given for completing this reward """
  */
    public string label;
    public int coinBaseReward;
    public int coinCostPerCardMultiplierReward;
    public int cherryBaseReward;
    public int cherryCostPerCardMultiplierReward;
    public RDRewardGroup.eRewardType medalRewardType;

    public TopBingoReward(string aLabel, RDRewardGroup.eRewardType medalReward) {
      label = aLabel;
      coinBaseReward = 0;
      coinCostPerCardMultiplierReward = 0;
      cherryBaseReward = 0;
      cherryCostPerCardMultiplierReward = 0;
      medalRewardType = medalReward;
    }
    /// <summary>
    /// Returns an empty list when no amounts are set. Example: coinCostPerCardMultiplierReward 3
    /// with investment 20 and no coin base gives one cash reward of 60.
    /// </summary>
    public List<Reward> GetRewards(int cherryInvestment) {
      List<Reward> rewards = new List<Reward>();
      if (coinBaseReward > 0 || coinCostPerCardMultiplierReward > 0) {
        var reward = new Reward("cash");
        reward.SetNumRewards(1);
        if (coinBaseReward > 0) {
          reward.SetQuantity(coinBaseReward);
        }
        else {
          // The product is not range checked, so large inputs can overflow int.
          reward.SetQuantity(cherryInvestment * coinCostPerCardMultiplierReward);
        }
        rewards.Add(reward);
      }
      // Token rewards are checked separately from cash, so one call can return both entries, cash
      // first.
      if (cherryBaseReward > 0 || cherryCostPerCardMultiplierReward > 0) {
        var reward = new Reward("tokens");
        reward.SetNumRewards(1);
        if (cherryBaseReward > 0) {
          reward.SetQuantity(cherryBaseReward);
        }
        else {
          reward.SetQuantity(cherryInvestment * cherryCostPerCardMultiplierReward);
        }
        rewards.Add(reward);
      }

      return rewards;
    }
  }
}

/*
 * Holds payout settings. Each SpecialObjectItemPayout ties a rarity and star rating to a maximum
 * value and a reward group, and the group keys lists of payouts by string.
 */
using Bingo.ReferenceData;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.ReferenceData;


public class SpecialObjectItemPayoutGroup{

    public Dictionary<string, List<SpecialObjectItemPayout>> itemPayouts = new Dictionary<string, List<SpecialObjectItemPayout>>();

}

public class SpecialObjectItemPayout
{
    public string m_rarityType = "common";
    public int m_starRating = 1;
    public float m_maxValue = 1;
    [EntityReference("RewardGroups", true)]
    public string m_rewardGroup = "fish_common_1_star";
}

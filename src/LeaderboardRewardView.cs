/*
 * Fills one row of a leaderboard rewards list. It sets the rank label, picks alternating
 * background colors from the row index, and fills a fixed set of prize slots from a reward group.
 * Setup runs these three steps in that order.
 */
using Bingo.ReferenceData;
using Bingo.Rewards;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardRewardView : MonoBehaviour
{
    [Header("Colors")]
    public Color m_rankMainBgColor;
    public Color m_rankAltBgColor;
    public Color m_rewardMainBgColor;
    public Color m_rewardAltBgColor;

    [Header("Components")]
    public BPText m_rankText;
    public Image m_rankBg;
    public Image m_rewardBg;
    public List<LeaderboardRewardPrizeView> m_prizes = new List<LeaderboardRewardPrizeView>();

    public void Setup(int rewardIndex, string rankText, Velrilix.Framework.Casual.RewardGroup rewardGroup)
    {
        SetRankText(rankText);
        SetBgColors(rewardIndex);
        InitializeRewards(rewardGroup);
    }

    protected void InitializeRewards(Velrilix.Framework.Casual.RewardGroup rewardGroup)
    {
        // Copying into a local list turns a null group or null Rewards into an empty list, so
        // every slot is hidden instead of the loop throwing.
        List<Velrilix.Framework.Casual.Reward> rewards = new List<Velrilix.Framework.Casual.Reward>();

        if (rewardGroup != null && rewardGroup.Rewards != null)
        {
            rewards.AddRange(rewardGroup.Rewards);
        }

        for (int i = 0; i < m_prizes.Count; i++)
        {
            LeaderboardRewardPrizeView prizeView = m_prizes[i];

            // Slots beyond the reward count are hidden, and rewards beyond the slot count are not
            // shown. For example, with 3 slots and 2 rewards, two slots are filled and the third
            // is hidden.
            if (i >= rewards.Count)
            {
                prizeView.gameObject.SetActive(false);
                continue;
            }

            int rewardAmount = rewards[i].GetQuantity();
            string rewardSpriteName = InventoryHelper.GetInventoryItemSpritePath(rewards[i].ItemName);

            // Slots are re-activated here because an earlier Setup may have hidden them.
            prizeView.Setup(TextHelper.AddThousandsSeperators(rewardAmount), rewardSpriteName);
            prizeView.gameObject.SetActive(true);
        }
    }

    protected void SetRankText(string rankText)
    {
        m_rankText.SetText(rankText);
    }

    protected void SetBgColors(int rewardIndex)
    {
        // Even indices take the main colors and odd ones the alternate colors. For example, index
        // 3 gives 1, which selects the alternate pair. A negative odd index gives -1, which also
        // selects the alternate pair.
        int colorSetIndex = rewardIndex % 2;

        m_rankBg.color = colorSetIndex == 0 ? m_rankMainBgColor : m_rankAltBgColor;
        m_rewardBg.color = colorSetIndex == 0 ? m_rewardMainBgColor : m_rewardAltBgColor;
    }
}

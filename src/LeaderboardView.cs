/*
 * One leaderboard page with a ranks view and a rewards view. Setup builds both from the same
 * leaderboard and then shows ranks. The Show methods activate one child and deactivate the other.
 * The IsDisplaying checks read the child's own active flag, so they keep their value even while
 * this page itself is inactive.
 */
using Bingo.ReferenceData;
using UnityEngine;
using Velrilix.Framework.Casual.Leaderboards;

public class LeaderboardView : MonoBehaviour
{
    public LeaderboardRanksView m_ranksView;
    public LeaderboardRewardsView m_rewardsView;

    public void Setup(Leaderboard leaderboard, GameObject rankViewPrefab, GameObject rewardViewPrefab)
    {
        m_ranksView.Setup(leaderboard, rankViewPrefab);
        m_rewardsView.Setup(leaderboard, rewardViewPrefab);
        ShowRanks();
    }

    public void ShowRanks()
    {
        m_ranksView.gameObject.SetActive(true);
        m_rewardsView.gameObject.SetActive(false);
    }

    public void ShowRewards()
    {
        m_rewardsView.gameObject.SetActive(true);
        m_ranksView.gameObject.SetActive(false);
    }

    public bool IsDisplayingRanks()
    {
        return m_ranksView.gameObject.activeSelf;
    }

    public bool IsDisplayingRewards()
    {
        return m_rewardsView.gameObject.activeSelf;
    }
}

/*
 * Lists a leaderboard's reward tiers and labels. Setup builds one row per reward entry when the
 * leaderboard has rewards, then sets the reward-type header and the description. Each row gets its
 * index, a label built from the entry's rank bounds, and its reward group. HasRewards turns true
 * once any row is created and is never reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Leaderboards;

public class LeaderboardRewardsView : MonoBehaviour
{
	protected const string RankRewardTypeText = "Rank";

	public RectTransform m_rewardsContainer;

	public BPText m_descriptionText;

	public BPText m_rewardTypeText;

	/// <summary>
	/// Stays false when rewards is null or no instantiated row carries a LeaderboardRewardView.
	/// </summary>
	protected bool m_hasRewards;

	protected List<LeaderboardRewardView> m_rewardViews = new List<LeaderboardRewardView>();

	public bool HasRewards
	{
		get
		{
			return this.m_hasRewards;
		}
	}

	public void Setup(Leaderboard leaderboard, GameObject rewardViewPrefab)
	{
		// Only the null check reads the rewards field; the rows themselves come from GetRewards().
		if (leaderboard.rewards != null)
		{
			this.GenerateRewardViews(leaderboard, rewardViewPrefab);
		}
		this.InitializeRewardTypeText(leaderboard.RewardType, leaderboard.DataType);
		this.InitializeDescriptionText(leaderboard.Description);
	}

	protected void GenerateRewardViews(Leaderboard leaderboard, GameObject rewardViewPrefab)
	{
		List<RewardScaleSetEntry> rewards = leaderboard.GetRewards();
		for (int i = 0; i < rewards.Count; i++)
		{
			RewardScaleSetEntry rewardEntry = rewards[i];
			// The loop index i is passed as the row's index, so rows are numbered 0, 1, 2 in the
			// order GetRewards returns them.
			LeaderboardRewardView rewardView = this.InstantiateRewardView(i, leaderboard.RewardType, rewardEntry, rewardViewPrefab);
			if (rewardView != null)
			{
                this.m_hasRewards = true;
				this.m_rewardViews.Add(rewardView);
			}
		}
	}

	protected LeaderboardRewardView InstantiateRewardView(int rewardIndex, Velrilix.Framework.Casual.LeaderboardRewardType rewardType, RewardScaleSetEntry rewardEntry, GameObject rewardViewPrefab)
	{
		GameObject rewardObject = UnityEngine.Object.Instantiate<GameObject>(rewardViewPrefab, this.m_rewardsContainer);
		LeaderboardRewardView rewardView = rewardObject.GetComponent<LeaderboardRewardView>();
		if (rewardView == null)
		{
			return null;
		}
		rewardView.Setup(rewardIndex, this.GetRankText(rewardType, rewardEntry.m_lowerRank, rewardEntry.m_upperRank), rewardEntry.m_rewardGroup);
		return rewardView;
	}

	protected void InitializeDescriptionText(string description)
	{
		if (!string.IsNullOrEmpty(description))
		{
			this.m_descriptionText.SetText(description, true, false);
		}
		else
		{
			// An empty description hides its label.
			this.m_descriptionText.gameObject.SetActive(false);
		}
	}

	protected void InitializeRewardTypeText(LeaderboardRewardType rewardType, string dataType)
	{
		// Score-based rewards show the leaderboard's data type as the header; every other reward
		// type shows "Rank".
		if (rewardType == LeaderboardRewardType.Score)
		{
			this.m_rewardTypeText.SetText(dataType, true, false);
		}
		else
		{
			this.m_rewardTypeText.SetText("Rank", true, false);
		}
	}

	/// <summary>
	/// For Score rewards only the lower bound is shown, e.g. 25000 gives "25,000". For rank
	/// rewards, equal bounds give a single number, e.g. 1 and 1 give "1", and a range gives "4 -
	/// 10".
	/// </summary>
	protected string GetRankText(LeaderboardRewardType rewardType, int lowerBound, int upperBound)
	{
		string result;
		if (rewardType == LeaderboardRewardType.Score)
		{
			result = TextHelper.AddThousandsSeperators(lowerBound);
		}
		else if (upperBound == lowerBound)
		{
			result = lowerBound.ToString();
		}
		else
		{
			result = lowerBound + " - " + upperBound;
		}
		return result;
	}
}

/*
 * Shows a stage's daily leaderboard: the jackpot amount from the first reward and one row per
 * world leader. Setup moves the rewards CollectionChanged subscription from the old leaderboard
 * data to the new, so later reward changes redraw through UpdateView. OnDestroy removes the
 * subscription. Every lookup first checks BoardExists, because the data, its board map or the
 * daily key may be absent.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Bingo.ReferenceData;

public class CardSelectLeaderboardSection : CardSelectSection
{
	public BPText jackpotTextLabel;
	
	public StageLeaderboardData leaderboardData;
	public CardSelectLeaderView[] leaderViews;
	
	public void Setup(Stage stageData)
	{
		if (BoardExists())
		{
			// Unsubscribing from the previous data first keeps repeated Setup calls from leaving
			// handlers on old boards.
			leaderboardData.leaderboardBoardData["daily"].rewards.CollectionChanged -= OnRewardsChanged;
		}
		
		leaderboardData = BingoPop.Get().networkDataController.stageLeaderboards.GetLeaderboardData(stageData, true, false, null);
		UpdateView();
		
		if (BoardExists())
		{
			leaderboardData.leaderboardBoardData["daily"].rewards.CollectionChanged += OnRewardsChanged;
		}
	}
	
	private bool BoardExists()
	{
		return leaderboardData != null && leaderboardData.leaderboardBoardData != null && leaderboardData.leaderboardBoardData.ContainsKey("daily");
	}
	
	protected override void OnDestroy()
	{
		if (BoardExists())
		{
			leaderboardData.leaderboardBoardData["daily"].rewards.CollectionChanged -= OnRewardsChanged;		
		}
	}
	
	void OnRewardsChanged(System.Object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
	{
		UpdateView();
	}
	
	void UpdateView()
	{	
		if (BoardExists() && leaderboardData.leaderboardBoardData["daily"].rewards.Count > 0)
		{
			jackpotTextLabel.SetText(leaderboardData.leaderboardBoardData["daily"].rewards[0].amount.ToString(), false, false);
		}
		else
		{
			// With no daily board or no rewards, the jackpot text is cleared.
			jackpotTextLabel.SetText(string.Empty, true, false);
		}
		
		if (BoardExists())
		{
			int offsetIndex = 0;

			// If the top world leader's rank is above 3, the first entry is skipped, so rows start
			// at the second leader. For example, ranks 5, 6 and 7 fill rows with 6 and 7.
			if(leaderboardData.leaderboardBoardData["daily"].worldLeaders.Count > 0 && leaderboardData.leaderboardBoardData["daily"].worldLeaders[0].rank > 3)
			{
				offsetIndex = 1;
			}

			for (int i = 0; i < leaderViews.Length; i++)
			{
				if((i + offsetIndex) < leaderboardData.leaderboardBoardData["daily"].worldLeaders.Count)
				{
					leaderViews[i].gameObject.SetActive(true);
					leaderViews[i].SetLeader( leaderboardData.leaderboardBoardData["daily"].worldLeaders[i + offsetIndex] );	
				}
				else
				{
					// Rows beyond the available leaders are hidden.
					leaderViews[i].gameObject.SetActive(false);
				}
			}
		}
	}
}

/*
 * Fills the card-select leaderboard panel for the lobby's current stage. Start hides every entry
 * view, then either passes UpdateView as the callback for the stage's leaderboard data or shows
 * the no-data visual at once. From the returned boards, the one that has entries and ends soonest
 * fills the entry views.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using BingoPopGame;
using Velrilix.Framework.Casual.Leaderboards;

public class CardSelectLeaderboardView : MonoBehaviour
{
	public LeaderboardEntityView[] leaderViews;
	public GameObject NoDataVis;

	// Use this for initialization
	void Start () 
	{
		HideAllLeaderViews();

		Stage stageData = BingoPop.Get().lobbyController.currentStage;

		if (stageData.HasLeaderboards()) {
			stageData.GetLeaderboardViewData (UpdateView);
		}
		else {
			SetupNoDataVis (true);
		}
	}

	protected void UpdateView( List<Leaderboard> leaderboardsData ) {
		// A null list changes nothing, leaving every entry hidden and the no-data visual as it
		// was.
		if (leaderboardsData != null) {
			Leaderboard leaderboard = GetShortestLeaderboardWithRanks(leaderboardsData);
			InitializeLeaderboardEntities(leaderboard);
		}
	}

	protected Leaderboard GetShortestLeaderboardWithRanks(List<Leaderboard> leaderboardsData) {
		Leaderboard shortestLeaderboardWithRanks = null;
		var currentTime = BingoPop.Get().m_time.UtcNow();
		for (int i = 0; i < leaderboardsData.Count; i++) {
			var current = leaderboardsData[i];
			// Boards with no ranked entries are skipped; if none remain, the result is null.
			if (current.top.Count <= 0)
				continue;

			var currentTimeLeft = current.endTime - currentTime;
			if (shortestLeaderboardWithRanks == null)
			{
				shortestLeaderboardWithRanks = current;
			}
			else if (currentTimeLeft < (shortestLeaderboardWithRanks.endTime - currentTime))
			{
				shortestLeaderboardWithRanks = current;
			}
		}
		return shortestLeaderboardWithRanks;
	}

	protected void InitializeLeaderboardEntities(Leaderboard leaderboard) {
		int numberOfPlaceholdersShown = 0;

		for (int i = 0; i < leaderViews.Length; i++) {
			// Views past the board's entry count stay hidden from Start and count as placeholders;
			// a null board makes every view a placeholder.
			if ((leaderboard != null) && (i < leaderboard.top.Count)) {
				leaderViews [i].gameObject.SetActive (true);
				leaderViews [i].Setup (leaderboard.top[i]);
			}
			else {
				numberOfPlaceholdersShown++;
			}
		}

		SetupNoDataVis (numberOfPlaceholdersShown >= leaderViews.Length);

	}

	protected void HideAllLeaderViews() {
		for (int i = 0; i < leaderViews.Length; i++) {
			leaderViews [i].gameObject.SetActive (false);
		}
	}

	protected void SetupNoDataVis(bool noDataAvailable) {
		if (NoDataVis != null) {
			if (noDataAvailable) {
				NoDataVis.SetActive (true);
			} else {
				NoDataVis.SetActive (false);
			}
		}
	}
}

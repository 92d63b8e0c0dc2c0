/*
 * Builds the rank list for one leaderboard and keeps its timer label current. Setup stores the end
 * time, adds a row for the local player when they are not in the top entries, then one row per top
 * entry, and sets the header. It then either keeps the leaderboard's custom message or draws the
 * countdown once. Each frame, Update shows the custom message if there is one, otherwise refreshes
 * the countdown while an end time exists, otherwise hides the timer. Rows come from a prefab
 * placed under m_ranksContainer and are tracked in m_entityViews.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Framework.Casual.Leaderboards;

public class LeaderboardRanksView : MonoBehaviour
{
	public BPText m_scoreType;

	public BPText m_timer;

	public RectTransform m_ranksContainer;

	protected DateTime m_endTime;

	protected string customMessage;

	/// <summary>
	/// Holds every row created by Setup, with the player's own row first when it exists.
	/// </summary>
	protected List<LeaderboardEntityView> m_entityViews = new List<LeaderboardEntityView>();

	private void Update()
	{
		// A custom message takes precedence over the countdown and is rewritten every frame.
		if (this.customMessage != null)
		{
			this.m_timer.gameObject.SetActive(true);
			this.m_timer.SetText(this.customMessage, true, false);
		}
		else if (this.m_timer != null && this.m_endTime != default(DateTime))
		{
			// default(DateTime) stands for "no end time", which leads to the branch that hides the
			// timer.
			this.UpdateTimer(this.m_endTime);
		}
		else if (this.m_timer.gameObject.activeSelf)
		{
			this.m_timer.gameObject.SetActive(false);
		}
	}

	public void Setup(Leaderboard leaderboard, GameObject rankPrefab)
	{
		this.m_endTime = leaderboard.endTime;
		// The player's own row is instantiated before the top rows, so it becomes the first child
		// of the container.
		if (!leaderboard.IsSelfTopRanked())
		{
			this.CreateUnrankedSelfEntityView(leaderboard.self, rankPrefab);
		}
		this.CreateTopEntitiesViews(leaderboard.top, rankPrefab);
		this.InitializeHeader(leaderboard.DataType);
		if (leaderboard.customMessage != null)
		{
			this.customMessage = leaderboard.customMessage;
		}
		else
		{
			this.UpdateTimer(this.m_endTime);
		}
	}

	protected LeaderboardEntityView InstantiateEntityView(LeaderboardEntity scoreEntry, GameObject rankPrefab)
	{
		GameObject rankObject = UnityEngine.Object.Instantiate<GameObject>(rankPrefab, this.m_ranksContainer);
		LeaderboardEntityView entityView = rankObject.GetComponent<LeaderboardEntityView>();
		// A prefab without a LeaderboardEntityView yields null.
		if (entityView == null)
		{
			return null;
		}
		entityView.Setup(scoreEntry);
		return entityView;
	}

	protected LeaderboardEntityView InstantiateFakeEntityView(GameObject rankPrefab)
	{
		GameObject rankObject = UnityEngine.Object.Instantiate<GameObject>(rankPrefab, this.m_ranksContainer);
		LeaderboardEntityView entityView = rankObject.GetComponent<LeaderboardEntityView>();
		if (entityView == null)
		{
			return null;
		}
		entityView.Setup();
		return entityView;
	}

	protected void CreateUnrankedSelfEntityView(LeaderboardEntity selfEntry, GameObject rankPrefab)
	{
		LeaderboardEntityView item;
		// A score above zero gets a real row; a score of 0 or less gets the placeholder row from
		// the parameterless Setup.
		if (selfEntry.score > 0)
		{
			item = this.InstantiateEntityView(selfEntry, rankPrefab);
		}
		else
		{
			item = this.InstantiateFakeEntityView(rankPrefab);
		}
		this.m_entityViews.Add(item);
	}

	protected void CreateTopEntitiesViews(List<LeaderboardEntity> entries, GameObject rankPrefab)
	{
		for (int i = 0; i < entries.Count; i++)
		{
			LeaderboardEntity scoreEntry = entries[i];
			LeaderboardEntityView leaderboardEntityView = this.InstantiateEntityView(scoreEntry, rankPrefab);
			// Null rows are skipped, so m_entityViews holds only rows that were set up.
			if (leaderboardEntityView != null)
			{
				this.m_entityViews.Add(leaderboardEntityView);
			}
		}
	}

	protected void InitializeHeader(string leaderboardDataType)
	{
		if (!string.IsNullOrEmpty(leaderboardDataType))
		{
			this.m_scoreType.SetText(leaderboardDataType, true, false);
		}
		else
		{
			// An empty data type hides the header rather than showing a blank label.
			this.m_scoreType.gameObject.SetActive(false);
		}
	}

	protected void UpdateTimer(DateTime endTime)
	{
		// Remaining time is measured against the game clock's UtcNow, so endTime is expected in
		// UTC.
		TimeSpan timeSpan = endTime - BingoPop.Get().m_time.UtcNow();
		// A past end time shows zero in minutes/seconds. More than 48 hours uses days/hours, e.g.
		// 50h. More than 1 hour up to 48 uses hours/minutes. One hour or less uses
		// minutes/seconds, e.g. 30 minutes.
		if (timeSpan.TotalSeconds < 0.0)
		{
			this.m_timer.SetText("Ends in: " + BingoPop.Get().m_time.TimeSpanToMinutesSecondsString(new TimeSpan(0L)), false, false);
		}
		else if (timeSpan.TotalHours > 48.0)
		{
			this.m_timer.SetText("Ends in: " + BingoPop.Get().m_time.TimeSpanToDaysHoursString(timeSpan), false, false);
		}
		else if (timeSpan.TotalHours <= 48.0 && timeSpan.TotalHours > 1.0)
		{
			this.m_timer.SetText("Ends in: " + BingoPop.Get().m_time.TimeSpanToHoursMinutesString(timeSpan), false, false);
		}
		else
		{
			this.m_timer.SetText("Ends in: " + BingoPop.Get().m_time.TimeSpanToMinutesSecondsString(timeSpan), false, false);
		}
		// Reactivates the label in case Update hid it earlier.
		if (!this.m_timer.gameObject.activeSelf)
		{
			this.m_timer.gameObject.SetActive(true);
		}
	}
}

/*
 * Builds a wrapper window that hosts a leaderboard view and keeps a callback for jumping to a
 * linked event. CreateWindow instantiates the wrapper, then loads the inner leaderboard prefab
 * from Resources under the wrapper's container and fills it with the leaderboards. After that it
 * stores the callback and shows the wrapper. LoadLinkedEvent later invokes the stored callback, if
 * one was given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Framework.Casual.Leaderboards;

public class ClubsLeaderboardWindowView : WindowController
{
	public static string WrapperWindowPrefab = "Prefabs/Clubs/clubleaderboards/ClubsLeaderboardWrapperWindow";

	public static string LeaderboardWindowPrefab = LeaderboardWindowView.LeaderboardWindowPrefab;

	public RectTransform m_leaderboardWindowContainer;

	public Action m_gotoLinkedEvent;

	public void Setup(Action gotoLinkedEvent)
	{
		base.Setup();
		this.m_gotoLinkedEvent = gotoLinkedEvent;
	}

	public static WindowController CreateWindow(List<Leaderboard> leaderboards, Action gotoLinkedEvent)
	{
		// A null or empty list creates nothing and returns null, so callers must handle a null
		// window.
		if (leaderboards == null || leaderboards.Count <= 0)
		{
			return null;
		}
		ClubsLeaderboardWindowView clubsLeaderboardWindowView = WindowController.InstantiateWindowController(ClubsLeaderboardWindowView.WrapperWindowPrefab, -1, WindowView.WindowTheme.Unset) as ClubsLeaderboardWindowView;
		if (clubsLeaderboardWindowView == null)
		{
			return null;
		}
        // The cast and GetComponent assume the resource at LeaderboardWindowPrefab is a GameObject
        // carrying a LeaderboardWindowView; the inner view is parented under the container so it
        // lays out inside the wrapper.
        GameObject leaderboardObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(ClubsLeaderboardWindowView.LeaderboardWindowPrefab), clubsLeaderboardWindowView.m_leaderboardWindowContainer.transform);
        LeaderboardWindowView leaderboardWindowView = leaderboardObject.GetComponent<LeaderboardWindowView>();
		leaderboardWindowView.Setup(leaderboards);
		// The callback is stored by this class's Setup, which runs base.Setup first.
		clubsLeaderboardWindowView.Setup(gotoLinkedEvent);
		clubsLeaderboardWindowView.SetBackButtonAsCloseButton();
		clubsLeaderboardWindowView.Show();
		return clubsLeaderboardWindowView;
	}

	public void LoadLinkedEvent()
	{
		// With no callback the click does nothing.
		if (this.m_gotoLinkedEvent != null)
		{
			this.m_gotoLinkedEvent();
		}
	}
}

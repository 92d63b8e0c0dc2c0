/*
 * Rebuilds the list of pending join requests from a template row per request, scrolling to the top
 * and hiding the template. RefreshList sorts the passed list in place by creation time before
 * building rows, so the oldest request comes first. Its ClearList destroys previous rows, forgets
 * the stored list, and creates the item list itself when it does not exist yet. Each row reports
 * accept, reject or block through the shared callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Clubs;

public class ClubRequestList : MonoBehaviour
{
	public Transform m_container;
	public ClubRequestListItem m_clubRequestTemplate;
	public ScrollRect m_scrollRect;

	private List<ClubJoinRequestData> requestsData;
	private List<ClubRequestListItem> m_clubRequestListItems;

	private bool m_isSetup;

	public void Setup()
	{
		m_clubRequestListItems = new List<ClubRequestListItem>();
		m_isSetup = true;
	}

	public void RefreshList(List<ClubJoinRequestData> clubRequestsData, Action<ClubJoinRequestData, Club.ClubJoinAction> actionCallback)
	{
		if (!m_isSetup)
		{
			Setup();
		}
		if (m_clubRequestTemplate == null)
		{
			Debug.LogError("Club Template not found");
			return;
		}
		if (m_container == null)
		{
			Debug.LogError("Club List container not found");
			return;
		}
		if(clubRequestsData == null)
		{
			Debug.LogError("Club Data not found");
			return;
		}

		// ClearList drops the previously stored list without emptying it, so the same list
		// instance may be passed in again.
		ClearList();
		m_scrollRect.verticalNormalizedPosition = 1;
		requestsData = clubRequestsData;
		// Sorts the caller's own list, not a copy. Comparing createAt ascending means a request
		// created earlier appears higher in the list.
		requestsData.Sort((ClubJoinRequestData x, ClubJoinRequestData y) => {
			return x.createAt.CompareTo(y.createAt);
		});

		foreach (ClubJoinRequestData data in requestsData)
		{
			ClubRequestListItem item = Instantiate(m_clubRequestTemplate, m_container, false) as ClubRequestListItem;

			item.Setup(data, actionCallback);
			m_clubRequestListItems.Add(item);
			item.gameObject.SetActive(true);
		}

		// Hidden after cloning, so the template never shows as a request row.
		m_clubRequestTemplate.gameObject.SetActive(false);
	}

	public void ClearList()
	{
		if (m_clubRequestListItems != null)
		{
			foreach (ClubRequestListItem item in m_clubRequestListItems)
			{
				Destroy(item.gameObject);
			}
			m_clubRequestListItems.Clear();

		}
		else
		{
			// Creating the list here lets ClearList run before Setup and leaves an empty list
			// ready for new rows.
			m_clubRequestListItems = new List<ClubRequestListItem>();
		}

		// Drops the caller's previous list without emptying it.
		if (requestsData != null)
		{
			requestsData = null;
		}

	}
}

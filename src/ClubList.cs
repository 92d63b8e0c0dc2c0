/*
 * Rebuilds a scrollable list of clubs by cloning a template row once per club under a container,
 * then scrolls to the top and hides the template. RefreshList calls Setup on first use, logs an
 * error and stops when the template, container or data is missing, and destroys the previous
 * call's clones before making new ones. ClearList can also be called on its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Clubs;

public class ClubList : MonoBehaviour
{
	public Transform m_container;
	public ClubListItem m_clubTemplate;
	public ScrollRect m_scrollRect;

	private List<ClubData> m_clubData;
	private List<ClubListItem> m_clubListItems;

	private bool m_isSetup;

	public void Setup()
	{
		m_clubListItems = new List<ClubListItem>();
		m_isSetup = true;
	}

	public void RefreshList(List<ClubData> clubData, BingoPop game, Action<string, string> actionCallback)
	{
		if (!m_isSetup)
		{
			Setup();
		}
		if (m_clubTemplate == null)
		{
			Debug.LogError("Club Template not found");
			return;
		}
		if (m_container == null)
		{
			Debug.LogError("Club List container not found");
			return;
		}
		if (clubData == null)
		{
			Debug.LogError("Club Data not found");
			return;
		}

		// ClearList drops the list stored by the previous call without emptying it, so the same
		// list instance may be passed in again.
		ClearList();
		// A normalized vertical position of 1 is the top of the scroll view, so each refresh
		// starts at the first club.
		m_scrollRect.verticalNormalizedPosition = 1;
		m_clubData = clubData;

		foreach (ClubData data in m_clubData)
		{
			// Passing false keeps the template's local layout values under the container instead
			// of preserving its world position.
			ClubListItem item = Instantiate(m_clubTemplate, m_container, false) as ClubListItem;
			item.Setup(data, game, actionCallback);
			m_clubListItems.Add(item);
			item.gameObject.SetActive(true);
		}

		// Hidden after cloning, so the template itself never appears as a row; each clone was
		// activated separately above.
		m_clubTemplate.gameObject.SetActive(false);
	}

	public void ClearList()
	{
		if (m_clubListItems != null)
		{
			foreach (ClubListItem item in m_clubListItems)
			{
				Destroy(item.gameObject);
			}

			m_clubListItems.Clear();
		}
		if (m_clubData != null)
		{
			m_clubData = null;
		}
	}
}

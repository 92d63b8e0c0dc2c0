/*
 * Rebuilds the member roster by cloning a template row per member under a container, scrolling to
 * the top and hiding the template. RefreshList sets up the item list on first use and logs and
 * stops when the template, container or data is missing. ClearList only destroys the clones and
 * empties the item list, and does nothing before Setup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Clubs;

public class ClubMemberList : MonoBehaviour
{
	public Transform m_container;
	public ClubMemberListItem m_clubMemberTemplate;
	public ScrollRect m_scrollRect;

	private List<ClubMemberData> m_clubMembersData;
	private List<ClubMemberListItem> m_clubMemberListItems;

	private bool m_isSetup;

	public void Setup()
	{
		m_clubMemberListItems = new List<ClubMemberListItem>();
		m_isSetup = true;
	}

	public void RefreshList(List<ClubMemberData> clubMembersData, Action<ClubMemberData> actionCallback)
	{
		if (!m_isSetup)
		{
			Setup();
		}
		if (m_clubMemberTemplate == null)
		{
			Debug.LogError("Club Template not found");
			return;
		}
		if (m_container == null)
		{
			Debug.LogError("Club List container not found");
			return;
		}
		if(clubMembersData == null)
		{
			Debug.LogError("Club Data not found");
			return;
		}

		// Destroys the previous refresh's rows first, so repeated refreshes replace rows rather
		// than stacking them.
		ClearList();
		m_scrollRect.verticalNormalizedPosition = 1;
		m_clubMembersData = clubMembersData;

		// Each row gets the same callback, which receives that row's member record on click.
		foreach (ClubMemberData data in m_clubMembersData)
		{
			ClubMemberListItem item = Instantiate(m_clubMemberTemplate, m_container, false) as ClubMemberListItem;
			item.Setup(data, actionCallback);
			m_clubMemberListItems.Add(item);
			item.gameObject.SetActive(true);
		}

		// Hidden after cloning, so the template never shows as a member row.
		m_clubMemberTemplate.gameObject.SetActive(false);
	}

	public void ClearList()
	{
		if (m_clubMemberListItems != null)
		{
			foreach (ClubMemberListItem item in m_clubMemberListItems)
			{
				Destroy(item.gameObject);
			}
			m_clubMemberListItems.Clear();
		}
	}
}

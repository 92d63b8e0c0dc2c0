/*
 * Fills one member row: profile picture when a Facebook id is present, name, level, dauber sprite,
 * owner badge and role label. On click it hands the whole member record to the list's callback.
 * Setup needs the member's clubUserData to be a BPClubUserData, and every view field except the
 * profile picture to be assigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Clubs;

public class ClubMemberListItem : MonoBehaviour
{
	private ClubMemberData m_memberData;
	private Action<ClubMemberData> m_actionCallback;

	public BPProfilePicture m_profilePicture;
	public GameObject m_ownerIcon;
	public BPDynamicImage m_dauberIcon;
	public BPText m_userDisplayName;
	public BPText m_roleText;
	public BPText m_memberLevelText;

	public void Setup(ClubMemberData memberData, Action<ClubMemberData> clubActionCallback)
	{
		m_memberData = memberData;
		m_actionCallback = clubActionCallback;

		BPClubUserData data = memberData.clubUserData as BPClubUserData;

		if (m_profilePicture != null && !String.IsNullOrEmpty(data.facebookID))
		{
			m_profilePicture.SetFacebookId(data.facebookID);
		}

		m_userDisplayName.SetText(data.name);

		m_memberLevelText.SetText("LEVEL " + data.level);

        // Falls back to the classic dauber's sprite path when the member has no dauber set.
        string path = string.Empty;
        if (!String.IsNullOrEmpty(data.dauberName))
        {
            path = InventoryHelper.GetInventoryItemSpritePath(data.dauberName);
        }
        else
        {
            path = InventoryHelper.GetInventoryItemSpritePath("dauber_classic");
        }

        m_dauberIcon.SetBaseSprite(path);

		if (!String.IsNullOrEmpty(memberData.role))
		{
			string role = memberData.role;	
			// The badge shows only when the role string equals the OWNER enum name.
			m_ownerIcon.SetActive(role == Club.ClubRole.OWNER.ToString()); 
			// Capitalizes only the first letter: "ADMIN" becomes "Admin". The empty check above
			// guarantees there is a first character.
			m_roleText.SetText(role.Substring(0, 1).ToUpper() + role.Substring(1).ToLower());
		}
		else
		{
			// With no role, both the owner badge and the role label are hidden.
			m_ownerIcon.SetActive(false);
			m_roleText.gameObject.SetActive(false);
		}
	}

	public void OnClubMemberButtonClick()
	{
		if (m_actionCallback != null)
		{
			m_actionCallback(m_memberData);
		}
	}
}

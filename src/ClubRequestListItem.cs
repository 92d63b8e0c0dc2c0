/*
 * Fills one join-request row with the applicant's profile picture, name, level and dauber sprite.
 * Its accept, reject and block buttons call the shared callback with the stored request and the
 * matching ClubJoinAction. Setup needs the request's clubUserData to be a BPClubUserData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Clubs;

public class ClubRequestListItem : MonoBehaviour
{
	private ClubJoinRequestData requestData;
	private Action<ClubJoinRequestData, Club.ClubJoinAction> m_actionCallback;

	public BPProfilePicture m_profilePicture;
	public BPDynamicImage m_dauberIcon;
	public BPText m_userDisplayName;
	public BPText m_userLevelText;

	public void Setup(ClubJoinRequestData data, Action<ClubJoinRequestData, Club.ClubJoinAction> requestActionCallback)
	{
		requestData = data;
		BPClubUserData userData = requestData.clubUserData as BPClubUserData;
		m_actionCallback = requestActionCallback;

		if (m_profilePicture != null && !String.IsNullOrEmpty(userData.facebookID))
		{
			m_profilePicture.SetFacebookId(userData.facebookID);
		}

		m_userDisplayName.SetText(userData.name);

		m_userLevelText.SetText("LEVEL " + userData.level);

        // Uses the classic dauber's sprite when the applicant has no dauber set.
        if (!String.IsNullOrEmpty(userData.dauberName))
        {
            m_dauberIcon.SetBaseSprite(InventoryHelper.GetInventoryItemSpritePath(userData.dauberName));
        }
        else
        {
            m_dauberIcon.SetBaseSprite(InventoryHelper.GetInventoryItemSpritePath("dauber_classic"));
        }
	}

	/// <summary>
	/// The click handlers do nothing until Setup has stored a callback.
	/// </summary>
	public void OnAcceptButtonClick()
	{
		if (m_actionCallback != null)
		{
			m_actionCallback(requestData, Club.ClubJoinAction.ACCEPT);
		}
	}

	public void OnRejectButtonClick()
	{
		if (m_actionCallback != null)
		{
			m_actionCallback(requestData, Club.ClubJoinAction.REJECT);
		}
	}

	public void OnBlockButtonClick()
	{
		if (m_actionCallback != null)
		{
			m_actionCallback(requestData, Club.ClubJoinAction.BLOCK);
		}
	}
}

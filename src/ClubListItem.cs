/*
 * Fills one club row from club data: its name, a "current / max" member count, an icon loaded
 * asynchronously, and a Join or Apply label by privacy. Button clicks are forwarded to the list's
 * callback with the club id and an action string. Every view field is optional and skipped when
 * unassigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Clubs;

public class ClubListItem : MonoBehaviour
{
	public BPText m_clubNameText;
	public Image m_clubIconImage;
	public BPText m_memberCountText;
	public BPText joinButtonText;

	private ClubData m_club;

	private Action<string, string> m_actionCallback;

	public void Setup(ClubData club, BingoPop game, Action<string, string> clubActionCallback)
	{
		m_club = club;

		if (m_clubNameText != null)
		{
			m_clubNameText.SetText(club.name);
		}

		if (m_memberCountText != null)
		{
			m_memberCountText.SetText(club.currentMemberCount+" / "+club.maxMemberCount);
		}

		if (m_clubIconImage != null)
		{
			string path = club.icon;
			game.Resources.LoadSprite(path, new Action<bool, Sprite>((bool success, Sprite sprite) =>
			{
				// On a failed load the image keeps whatever sprite it already had.
				if (success)
				{
					m_clubIconImage.sprite = sprite;
				}
			}));
		}

		if (joinButtonText != null)
		{
			if (!club.isPrivate)
			{
				joinButtonText.SetText("Join");
			}
			else
			{
				joinButtonText.SetText("Apply");
			}
		}

		m_actionCallback = clubActionCallback;
	}

	public void OnClubButtonClick(string action)
	{
		if (m_actionCallback != null)
		{
			// A "join" click on a private club is sent as "apply", matching the Apply label chosen
			// in Setup.
			if (action == "join" && m_club.isPrivate)
			{
				action = "apply";
			}
			m_actionCallback(m_club.id, action);
		}
	}
}

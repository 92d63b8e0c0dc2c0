/*
 * Shows a club's profile: title, motto, member count and fill bar, icon and member list, plus a
 * join button labelled by privacy. Setup stores the parent controller, game, callback and club and
 * fills the fixed fields. It then starts asynchronous loads of the members and the icon;
 * OnMembersQueried either fills the list or reports the code through the parent
 * ClubViewController. The motto ticker starts once showing finishes and stops when hiding begins.
 * OnJoinClick forwards the club ID and an action string to the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.View;
using Velrilix.Library.Clubs;

public class ClubInfoView : CasualView
{
    public BPText clubTitle;
    public BPText clubMotto;
    public TickertapeObject mottoTickertape;
    public BPText memberCountText;
    public Image memberBarFill;
    public Image clubIcon;
    public ClubMemberList clubMemberList;
    public BPText joinButtonText;

    private BingoPop game;
    private Club currentClub;
    private Action<string, string> m_actionCallback;

    public void Setup(CasualViewController viewController, Club club, Action<string, string> actionCallback)
    {
        // A null club returns before any field is set, leaving the view as it was.
        if (club == null)
        {
            return;
        }

        m_parentController = viewController;
        game = m_parentController.GetSceneController().m_ActiveGame as BingoPop;
        m_actionCallback = actionCallback;
        currentClub = club;

        clubTitle.SetText(currentClub.Name);
        clubMotto.SetText(currentClub.Description);
        memberCountText.SetText(currentClub.CurrentMemberCount + " / " + currentClub.MaxMemberCount);
        // E.g. 20 of 40 members fills half the bar; a max of 0 gives an empty bar.
        memberBarFill.fillAmount = (currentClub.MaxMemberCount != 0) ? ((float)currentClub.CurrentMemberCount / (float)currentClub.MaxMemberCount) : 0f;

        if (!currentClub.IsPrivate)
        {
            joinButtonText.SetText("Join");
        }
        else
        {
            joinButtonText.SetText("Apply");
        }

        club.GetClubMembers(OnMembersQueried);

        if (clubIcon != null)
        {
            game.Resources.LoadSprite(club.Icon, (success, sprite) =>
            {
                if (success == true)
                {
                    clubIcon.sprite = sprite;
                }
            });
        }
    }

    private void OnMembersQueried(ClubResponseCode code, System.Collections.Generic.List<ClubMemberData> members)
    {
        if (code == ClubResponseCode.SUCCESS)
        {
            clubMemberList.RefreshList(members, null);
        }
        else
        {
            ClubViewController ctrlr = m_parentController as ClubViewController;
            ctrlr.ShowErrorPopup(code);
        }
    }

    protected override void OnHideStart(Action onHideStart)
    {
        base.OnHideStart(onHideStart);
        mottoTickertape.StopAnimation();
    }

    protected override void OnShowFinished(Action onShowComplete)
    {
        base.OnShowFinished(onShowComplete);
        // The ticker is set up before its animation starts, and only after the show transition has
        // finished.
        mottoTickertape.Setup();
        mottoTickertape.StartAnimation();
    }

    public void OnJoinClick(string action)
    {
        if (m_actionCallback != null)
        {
            // A "join" request becomes "apply" for a private club; other action strings pass
            // through unchanged.
            if (action == "join")
            {
                if (currentClub.IsPrivate)
                {
                    action = "apply";
                }
            }

            m_actionCallback(currentClub.ClubID, action);
        }
    }
}

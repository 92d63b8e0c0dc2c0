/*
 * Tabbed members screen for a club, with a members panel and a requests panel registered on the
 * ClubTabView base. Setup registers both panels with members marked active, initializes their
 * views, clears the lists and calls Refresh. Refresh shows the requests tab only to admins of
 * private clubs and starts asynchronous loads of members and join requests. Each tab click reloads
 * that tab's data before switching, and switchingTabs lets only one switch run at a time.
 * Selecting a member opens an update window whose result either reloads the members or, for one's
 * own entry, goes to the parent's OnClubLeft.
 */
using Velrilix.Library.Clubs;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.View;

public class ClubMemberView : ClubTabView
{
    [Header("Tab Graphics")]
    public Sprite activeSprite;
    public Sprite inactiveSprite;

    [Header("Members Tab")]
    public Image m_membersTabImage;
    public GameObject m_clubMembersTabContent;
    public CasualView m_clubMembersView;
    public ClubMemberList m_clubMemberList;

    [Header("Requests Tab")]
    public Image m_requestsTabImage;
    public GameObject m_requestsTabContent;
    public CasualView m_requestsView;
    public ClubRequestList m_clubRequestsList;
    public BPText m_noRequestsText;

    public GameObject m_requestsNotifcation;

    private BingoPop game;
    private Club m_club;
    private ClubsController clubsController;
    private bool isUserAdmin;

    private string HelpImagePath = "Sprites/Clubs/clubsMembers";

    /// <summary>
    /// Set while a tab click waits for its reload; further tab clicks are ignored until the
    /// completion callback clears it.
    /// </summary>
    private bool switchingTabs = false;

    public void Setup(CasualViewController viewController, ClubsController clubsController, bool isAdmin)
    {
        game = viewController.GetSceneController().m_ActiveGame as BingoPop;

        this.clubsController = clubsController;

        hideActivePanelOnClose = false;

        m_parentController = viewController;

        RegisterPanel("members", m_clubMembersView, m_clubMembersTabContent);
        m_membersTabImage.sprite = activeSprite;

        m_clubMembersView.Initialize(viewController);
        m_clubMemberList.ClearList();

        RegisterPanel("requests", m_requestsView, m_requestsTabContent, false);
        m_requestsTabImage.sprite = inactiveSprite;

        m_requestsView.Initialize(viewController);
        m_clubRequestsList.ClearList();

        Refresh(clubsController.GetClub(), isAdmin);
    }

    protected override void OnShowStart(System.Action onShowComplete)
    {
        base.OnShowStart(onShowComplete);
        m_activePanel.Show();
    }

    protected override void OnHideStart(System.Action onHideComplete)
    {
        game.audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnWindowViewHide);
        base.OnHideStart(onHideComplete);
    }

    /// <summary>
    /// A null club is ignored, and the previously stored club and admin flag stay in effect.
    /// </summary>
    public void Refresh(Club club, bool isAdmin)
    {
        if (club == null)
        {
            return;
        }
        
        m_club = club;
        isUserAdmin = isAdmin;

        // Show requests tab button
        m_requestsTabImage.gameObject.SetActive(isUserAdmin && club.IsPrivate);

        RefreshMembers();
        RefreshRequests();
    }

    private void RefreshMembers(System.Action onComplete = null)
    {
        if (m_club == null)
        {
            return;
        }

        // The list is refreshed with whatever members arrive, then onComplete runs, so a tab
        // switch happens only after the data is in place.
        m_club.GetClubMembers((success, members) => 
            {
                m_clubMemberList.RefreshList(members, OnMemberSelected);

                if (onComplete != null)
                {
                    onComplete();
                }
            });
    }

    private void RefreshRequests(System.Action onComplete = null)
    {
        // Public clubs return here without making the request or running onComplete.
        if (m_club == null || !m_club.IsPrivate)
        {
            return;
        }

        m_club.GetJoinRequests((code, response) => 
            {
                // The lists are only updated when a requests list came back.
                if (response != null && response.requests != null)
                {
                    m_clubRequestsList.RefreshList(response.requests, OnRequestAction);

                    // The notification and the "no requests" text are opposites, e.g. 2 requests
                    // turn the notification on and the text off.
                    bool requestsExist = (response.requests.Count > 0);
                    m_requestsNotifcation.SetActive(requestsExist);
                    m_noRequestsText.gameObject.SetActive(!requestsExist);
                }

                if (onComplete != null)
                {
                    onComplete();
                }
            });
    }

    public void OnHelpClicked()
    {
        ImageWindowView helpWindow = (ImageWindowView)WindowController.InstantiateWindowController(ImageWindowView.imageWindowViewPrefab);
        helpWindow.Setup(HelpImagePath);
        helpWindow.Show();
    }

    public void OnMembersTabClick()
    {
        if (switchingTabs == true)
        {
            return;
        }

        switchingTabs = true;
        
        RefreshMembers(() => 
            {
                m_membersTabImage.sprite = activeSprite;
                m_requestsTabImage.sprite = inactiveSprite;
                SwitchPanel("members");

                switchingTabs = false;
            });
    }

    public void OnRequestsTabClick()
    {
        if (switchingTabs == true)
        {
            return;
        }

        switchingTabs = true;

        RefreshRequests(() => 
            {
                m_membersTabImage.sprite = inactiveSprite;
                m_requestsTabImage.sprite = activeSprite;
                SwitchPanel("requests");

                switchingTabs = false;
            });
    }

    void OnMemberSelected(ClubMemberData member)
    {
        // Self-selection is detected by comparing the member's userId with the current user's ID.
        bool isUserSelfSelect = (member.userId == clubsController.GetUserID());

        // Non-admins can open only their own entry; taps on other members are ignored.
        if (!isUserAdmin && !isUserSelfSelect) 
        {
            return;
        }

        game.audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnButtonClick);

        var callback = new System.Action<ClubResponseCode,string>(OnAdminActionComplete);

        // An admin acting on someone else gets OnAdminActionComplete, which reloads the members;
        // one's own entry, for any role, gets OnSelfActionComplete. The last Setup argument is
        // true only when the target is another member.
        if (!isUserAdmin || isUserSelfSelect)
        {
            callback = new System.Action<ClubResponseCode,string>(OnSelfActionComplete);
        }

        ClubUpdateMemberWindowView windowController = (ClubUpdateMemberWindowView)WindowController.InstantiateWindowController(ClubUpdateMemberWindowView.WindowPrefab);
        windowController.Setup(m_club, member, callback, !isUserSelfSelect);
        windowController.Show();
    }

    void OnRequestAction(ClubJoinRequestData data, Club.ClubJoinAction action)
    {
        // The server result arrives in OnRequestActionComplete, which reloads the requests list on
        // success.
        m_club.RespondToJoinRequest(data.id, action, OnRequestActionComplete);
    }

    void OnRequestActionComplete(ClubResponseCode response, string message)
    {
        if (response == ClubResponseCode.SUCCESS)
        {
            RefreshRequests();
        }
        else
        {
            ClubViewController ctrlr = m_parentController as ClubViewController;
            ctrlr.ShowErrorPopup(response);
        }
    }

    void OnAdminActionComplete(ClubResponseCode response, string message)
    {
        if (response == ClubResponseCode.SUCCESS)
        {
            RefreshMembers();
        }
        else
        {
            ClubViewController ctrlr = m_parentController as ClubViewController;
            ctrlr.ShowErrorPopup(response);
        }
    }

    void OnSelfActionComplete(ClubResponseCode response, string message)
    {
        if (response == ClubResponseCode.SUCCESS)
        {
            ClubViewController ctrlr = m_parentController as ClubViewController;
            // A successful action on one's own entry is reported to the parent's OnClubLeft rather
            // than reloading this view.
            ctrlr.OnClubLeft(response, message);
        }
        else
        {
            ClubViewController ctrlr = m_parentController as ClubViewController;
            ctrlr.ShowErrorPopup(response);
        }
    }
}

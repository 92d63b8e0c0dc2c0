/*
 * Shows a club panel with two tabs, recommended clubs and search results, each filled from
 * clubsController.ClubSearch. Setup must run first: it stores the parent controller, the clubs
 * controller and the join and apply callbacks, registers both panels and calls Refresh, which
 * clears the lists and reloads the recommended tab. Row actions from either list, and from the
 * club detail view, come back through OnClubSelected, which joins, applies or opens details for
 * the club. A failed server call shows the parent controller's error popup.
 */
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Core;
using UnityEngine.UI;
using Velrilix.Library.Clubs;
using Velrilix.Framework.Casual.View;

public class ClubSearchView : ClubTabView
{ 
    public ClubInfoView m_clubInfoView;
    [Header("Tab Graphics")]
    public Sprite activeSprite;
    public Sprite inactiveSprite;

    [Header("Recommended Tab")]
    public Image m_recommededTabImage;
    public GameObject m_recommendedClubsTab;
    public CasualView m_recommendedClubsView;
    public ClubList m_recommendedClubList;

    [Header("Search Tab")]
    public Image m_searchTabImage;
    public GameObject m_searchClubsTab;
    public CasualView m_searchClubsView;
    public ClubList m_searchResultClubList;
    public InputField searchInput;
    private ClubsController clubsController;

    private System.Action<ClubResponseCode, string> onJoin;
    private System.Action<ClubResponseCode, string> onApply;

    private BingoPop game;


    public void Setup(Velrilix.Framework.Casual.View.CasualViewController parentController, ClubsController clubsController, System.Action<ClubResponseCode, string> joinCallback, System.Action<ClubResponseCode, string> applyCallback)
    {
        this.m_parentController = parentController;
        this.onJoin = joinCallback;
        this.onApply = applyCallback;
        // game is passed to every club list refresh; it is null if the active game is not a
        // BingoPop.
        game = this.m_parentController.GetSceneController().m_ActiveGame as BingoPop;

        this.hideActivePanelOnClose = false;
        this.clubsController = clubsController;
        this.m_parentController = parentController;
        m_recommendedClubsView.Initialize(parentController);
        m_searchClubsView.Initialize(parentController);      

        // The panel names registered here are the keys SwitchPanel uses in the tab click handlers.
        this.RegisterPanel("recommended", m_recommendedClubsView, m_recommendedClubsTab, true);
        this.RegisterPanel("search", m_searchClubsView, m_searchClubsTab, false);
        m_recommededTabImage.sprite = activeSprite;
        m_searchTabImage.sprite = inactiveSprite;

        this.Refresh();
    }

    public void Refresh()
    {
        // Both lists are cleared first so stale rows don't show while the recommended search is
        // pending; the search tab stays empty until StartSearch runs.
        searchInput.text = string.Empty;
        m_searchResultClubList.ClearList();
        m_recommendedClubList.ClearList();

        BuildRecommendedList();

        this.OnRecommendedTabClick();
    }

    public void StartSearch()
    {
        // Uses the input text as the query, with the same fixed arguments as BuildRecommendedList;
        // the search list is replaced only on success.
        this.clubsController.ClubSearch(searchInput.text, 0, 0, 100, 0, 1, "", "", "", 20,
            (code, response) =>
            {
                if (code == ClubResponseCode.SUCCESSFUL)
                {
                    RefreshSearchResult(response.clubs);
                }
                else
                {
                    ((ClubViewController)this.m_parentController).ShowErrorPopup(code, "Sprites/Dialogs/Modals/somethingWentWrong");
                }
            });
    }

    private void BuildRecommendedList()
    {
        // An empty query is used to fill the recommended list.
        this.clubsController.ClubSearch("", 0, 0, 100, 0, 1, "", "", "", 20,
            (code, response) =>
            {
                if (code == ClubResponseCode.SUCCESSFUL)
                {
                    RefreshRecommendedClubs(response.clubs);
                }
                else
                {
                    ((ClubViewController)this.m_parentController).ShowErrorPopup(code, "Sprites/Dialogs/Modals/somethingWentWrong");
                }
            });
    }

    public void OnRecommendedTabClick()
    {
        this.m_recommededTabImage.sprite = this.activeSprite;
        this.m_searchTabImage.sprite = this.inactiveSprite;
        this.SwitchPanel("recommended");    
    }

    public void OnSearchTabClick()
    {
        this.m_recommededTabImage.sprite = this.inactiveSprite;
        this.m_searchTabImage.sprite = this.activeSprite;
        this.SwitchPanel("search");    
    }

    protected override void OnShowStart(System.Action onShowComplete)
    {
        base.OnShowStart(onShowComplete);
        // After the base show, the currently selected tab panel is shown as well.
        this.m_activePanel.Show();
    }

    protected override void OnHideStart(System.Action onHideComplete)
    {
        BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnWindowViewHide);
        base.OnHideStart(onHideComplete);
    }


    /// <summary>
    /// Refresh the search result list.
    /// </summary>
    /// <param name="clubs"></param>
    private void RefreshSearchResult(List<ClubData> clubs)
    {
        // OnClubSelected is handed to each row so that row actions route back to this view.
        m_searchResultClubList.RefreshList(clubs, game, OnClubSelected);
    }

    /// <summary>
    /// Refresh the recommended club list.
    /// </summary>
    /// <param name="clubs"></param>
    private void RefreshRecommendedClubs(List<ClubData> clubs)
    {
        m_recommendedClubList.RefreshList(clubs, game, OnClubSelected);
    }

    private void OnClubSelected(string clubID, string action)
    {
        // Route actions
        switch (action)
        {
            // Any action string other than join, apply and details is ignored.
            case "join":
                this.clubsController.JoinClub(clubID, OnClubJoined);
                break;
            case "apply":
                this.OnClubApplied(clubID);
                break;
            case "details":
                // Details first fetch the full club; the info view opens only from the reply.
                this.clubsController.QueryClub(clubID, this.OnClubQueried);
                break;
        }
    }

    private void OnClubQueried(ClubResponseCode code, Club club)
    {
        if (code == ClubResponseCode.SUCCESSFUL)
        {
            // Call next panel
            m_clubInfoView.Setup(this.m_parentController, club, this.OnClubSelected);
            this.m_nextView = m_clubInfoView;
            BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnWindowViewShow);
            this.m_parentController.ShowNext(true);
        }
        else
        {
            ((ClubViewController)this.m_parentController).ShowErrorPopup(code, "Sprites/Dialogs/Modals/somethingWentWrong");
        }
    }

    /// <summary>
    /// Join results are only passed on to the joinCallback given to Setup; nothing is shown here.
    /// </summary>
    private void OnClubJoined(ClubResponseCode code, string message)
    {
        if (this.onJoin != null)
        {
            this.onJoin(code, message);
        }
    }

    private void OnClubApplied(string clubID)
    {
        // Pending applications are fetched first. If any exist, the player is asked whether to
        // replace them; otherwise the club is applied to directly through JoinClub, which reports
        // to the applyCallback from Setup.
        this.clubsController.QueryClubApplications((ClubResponseCode queryCode, ClubJoinsResponse response) =>
        {
            if (queryCode == ClubResponseCode.SUCCESSFUL)
            {
                if (response.requests.Count > 0)
                {
                    this.ShowApplicationOverridePopup(clubID);
                }
                else
                {
                    this.clubsController.JoinClub(clubID, this.onApply);
                }
            }
            else
            {
                ((ClubViewController)this.m_parentController).ShowErrorPopup(queryCode, "Sprites/Dialogs/Modals/somethingWentWrong");
            }

        });
    }

    private void ShowApplicationOverridePopup(string clubID)
    {
        string iconImagePath = "Sprites/Dialogs/Modals/somethingWentWrong";
        string description = "You can only apply to one club at a time. Do you want to cancel your previous request and apply here instead?";

        GenericWindowView overridePopup = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab, -1, WindowView.WindowTheme.Unset);
            
        overridePopup.Setup(description, iconImagePath, false, "Apply", null, "Cancel", null, false);

        // Only confirming applies; rejecting just closes the popup and leaves the earlier
        // application in place.
        overridePopup.SetConfirmButtonCallback(() =>
        {
            this.clubsController.JoinClub(clubID, this.onApply);
        });
        
        overridePopup.SetAutoCloseOnReject(true);
        overridePopup.SetAutoCloseOnConfirm(true);

        overridePopup.Show();
    }
}

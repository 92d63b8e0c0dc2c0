using UnityEngine;
using Velrilix.Library.Clubs;
using System;
using Velrilix.Core;

/// <summary>
/// Class for controlling the Club Update Member Window
/// </summary>
public class ClubUpdateMemberWindowView : WindowController
{
    /// <summary>
    /// Path to the club prefab.
    /// </summary>
    public static string WindowPrefab = "Prefabs/Clubs/clubhome/updatememberpopup";

    /// <summary>
    /// Reference to the admin gameobject container.
    /// </summary>
    public GameObject adminOptionsHolder;

    /// <summary>
    /// Reference to the self user item gameobject container.
    /// </summary>
    public GameObject selfOptionsHolder;


    /// <summary>
    /// Path to the confirmation popup icon
    /// </summary>
    public string confirmationIconImagePath;

    /// <summary>
    /// Private reference to the club member data.
    /// </summary>
    private ClubMemberData m_userData;

    /// <summary>
    /// Private reference to the Club.
    /// </summary>
    private Club currentClub;

    /// <summary>
    /// Action to fire when a member is changed in the club.
    /// </summary>
    private System.Action<ClubResponseCode, string> onMemberChanged;


    /// <summary>
    /// Setup the Club Update Member Window.
    /// </summary>
    /// <param name="club"></param>
    /// <param name="userData"></param>
    /// <param name="memberChangedCallback"></param>
    /// <param name="isAdmin"></param>
    public void Setup(Club club, ClubMemberData userData, System.Action<ClubResponseCode, string> memberChangedCallback, bool isAdmin = false)
    {
        // isAdmin decides which option set is shown: the admin actions on userData, or the self
        // options. Exactly one holder is active.
        this.m_userData = userData;
        this.currentClub = club;
        this.onMemberChanged = memberChangedCallback;
        adminOptionsHolder.SetActive(isAdmin);
        selfOptionsHolder.SetActive(!isAdmin);
    }

    /// <summary>
    /// Confirmation dialog with the Yes / No answers.
    /// </summary>
    /// <param name="onConfirm"></param>
    public void ShowConfirmationWindow(System.Action onConfirm)
    {
        // The popup closes on either answer. onConfirm runs only when Yes is picked.
        GenericWindowView confirmationPopup = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab, -1, WindowView.WindowTheme.Unset);

        // Each localization key carries an English fallback for when no translation is found.
        string description = BingoPop.Get().m_localization.TranslateString("confirmAction", "Are you sure you want to perform this action?");
        string confirmText = BingoPop.Get().m_localization.TranslateString("loc_0844", "Yes");
        string rejectText = BingoPop.Get().m_localization.TranslateString("loc_0716", "No");
        confirmationPopup.Setup(description, confirmationIconImagePath, false, confirmText, null, rejectText, null, false);

        confirmationPopup.SetConfirmButtonCallback(onConfirm);

        confirmationPopup.SetAutoCloseOnConfirm(true);
        confirmationPopup.SetAutoCloseOnReject(true);
        confirmationPopup.Show();
    }

    #region Action Buttons
    /// <summary>
    /// Button click when the user wants to leave the club.
    /// </summary>
    public void OnLeaveClubClick()
    {        
        // Every action in this window goes through the confirmation popup, so nothing is sent if
        // the user picks No.
        this.ShowConfirmationWindow(LeaveClub);
    }
    private void LeaveClub()
    {
        // Leaving applies to the current user, not to m_userData. The window hides right after the
        // request is sent, so the outcome is reported only through onMemberChanged.
        this.currentClub.LeaveClub(onMemberChanged);
        Hide(0);
    }

    /// <summary>
    /// Button click when the user wants to assign the current member as owner.
    /// </summary>
    public void OnAssignOwnerClick()
    {
        this.ShowConfirmationWindow(AssignOwner);
    }
    private void AssignOwner()
    {
        // The role change targets the userId stored by Setup, so Setup must run before any action
        // button is used.
        this.currentClub.ChangeRole(this.m_userData.userId, Club.ClubRole.OWNER, onMemberChanged);
        Hide(0);
    }

    /// <summary>
    /// Button click when the user wants to assign the current member as admin.
    /// </summary>
    public void OnAssignAdminClick()
    {
        this.ShowConfirmationWindow(AssignAdmin);
    }
    private void AssignAdmin()
    {
        this.currentClub.ChangeRole(this.m_userData.userId, Club.ClubRole.ADMIN, onMemberChanged);
        Hide(0);
    }

    /// <summary>
    /// Button click when the user wants to assign the current member as member.
    /// </summary>
    public void OnAssignMemberClick()
    {
        this.ShowConfirmationWindow(AssignMember);
    }
    private void AssignMember()
    {
        this.currentClub.ChangeRole(this.m_userData.userId, Club.ClubRole.MEMBER, onMemberChanged);
        Hide(0);
    }

    /// <summary>
    /// Button click when the user wants to kick the member out of the club.
    /// </summary>
    public void OnKickClick()
    {
        this.ShowConfirmationWindow(KickUser);
    }

    private void KickUser()
    {
        this.currentClub.KickUser(this.m_userData.userId, onMemberChanged);
        Hide(0);
    }

    /// <summary>
    /// Button click when the user wants to ban the member outof the club.
    /// </summary>
    public void OnBanClick()
    {
        this.ShowConfirmationWindow(BanUser);
    }

    private void BanUser()
    {
        this.currentClub.KickUser(this.m_userData.userId, onMemberChanged);
        Hide(0);
    }
    #endregion
}

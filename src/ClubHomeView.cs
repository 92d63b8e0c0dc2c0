/*
 * Shows a club's home page: name, motto, region, language, privacy status, a member fill bar and
 * the icon. Role-specific buttons are shown or hidden as well. Setup only stores the edit
 * callback. Refresh fills the page and ends with CustomizeViewForRole, which toggles the owner and
 * admin button lists. For admins of private clubs it also asks, through UpdateRequestsBadge,
 * whether join requests are pending. The help, edit and shop buttons open their windows or call
 * the stored callback.
 */
using Bingo.ReferenceData;
using Bingo.Store;
using System;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Casual.View;
using Velrilix.Library.Clubs;
using System.Collections.Generic;

public class ClubHomeView : CasualView
{
    public Image clubIcon;
    public BPText clubName;
    public BPText clubMotto;
    public BPText clubRegion;
    public BPText clubLanguage;
    public BPText clubStatus;
    public Image memberBarFill;
    public BPText memberBarCount;
    public BPText memberButtonCount;
    public Image requestsBadge;
    public List<GameObject> ownerOptions;
    public List<GameObject> adminOptions;

    private Club currentClub;
    private Action editCallback;

    private string HelpImagePath = "Sprites/Clubs/clubsManage";

    public void Setup(Action onEdit)
    {
        editCallback = onEdit;
    }

    public void Refresh(Club club, Club.ClubRole role)
    {
        // currentClub is overwritten before the null check, so a null club clears it while the
        // displayed fields keep their old values.
        currentClub = club;

        if (currentClub == null)
        {
            Debug.LogWarning("Null club passed into the club homepage");
            return;
        }

        clubName.SetText(currentClub.Name);

        // A quoted motto is shown when one exists; otherwise a plain heading fills the same spot.
        if (string.IsNullOrEmpty(currentClub.Description) == false)
        {
            clubMotto.SetText("\"" + currentClub.Description + "\"");
        }
        else
        {
            clubMotto.SetText("Club Information:");
        }

        clubRegion.SetText("Region: " + currentClub.Region);
        clubLanguage.SetText("Language: " + currentClub.Lang);

        string status = "Public";

        if (currentClub.IsPrivate == true)
        {
            status = "Private";
        }

        clubStatus.SetText("Club Status: " + status);

        // E.g. 15 members of 50 gives a fill of 0.3; a max of 0 leaves the bar empty instead of
        // dividing by zero.
        float progress = 0;

        if (currentClub.MaxMemberCount > 0)
        {
            progress = currentClub.CurrentMemberCount / (float)currentClub.MaxMemberCount;
        }

        memberBarFill.fillAmount = progress;
        memberBarCount.SetText(currentClub.CurrentMemberCount + " / " + currentClub.MaxMemberCount);
        memberButtonCount.SetText(currentClub.CurrentMemberCount + " / " + currentClub.MaxMemberCount);

        BingoPop.Get().Resources.LoadSprite(currentClub.Icon, (success, sprite) =>
        {
            // just ignore the image if it fails
            if (success == true && sprite != null)
            {
                if (clubIcon != null)
                {
                    clubIcon.sprite = sprite;
                }
            }
        });

        // Default off until we check
        requestsBadge.enabled = false;

        CustomizeViewForRole(role);
    }

    public void OnHelpClicked()
    {
        ImageWindowView helpWindow = (ImageWindowView)WindowController.InstantiateWindowController(ImageWindowView.imageWindowViewPrefab);
        helpWindow.Setup(HelpImagePath);
        helpWindow.Show();
    }

    private void CustomizeViewForRole(Club.ClubRole role)
    {
        // OWNER counts as admin too, so an owner sees both button lists while an ADMIN sees only
        // the admin list.
        bool isAdmin = role == Club.ClubRole.ADMIN || role == Club.ClubRole.OWNER;
        bool isOwner = role == Club.ClubRole.OWNER;

        foreach (GameObject button in ownerOptions)
        {
            button.SetActive(isOwner);
        }

        foreach (GameObject button in adminOptions)
        {
            button.SetActive(isAdmin);
        }

        // Public clubs and non-admin viewers never query requests, so the badge stays off from
        // Refresh.
        if (currentClub.IsPrivate == true && isAdmin == true)
        {
            UpdateRequestsBadge();
        }
    }

    private void UpdateRequestsBadge()
    {
        currentClub.GetJoinRequests((responseCode, response) =>
        {
            if (responseCode == ClubResponseCode.SUCCESS)
            {
                // The badge shows when at least one request exists, e.g. 2 requests shows it and 0
                // hides it.
                requestsBadge.enabled = (response.requests.Count != 0);
            }
            else
            {
                // On failure, the response code is turned into localized text for the popup, and
                // the badge is hidden.
                ShowErrorPopup(BingoPop.Get().m_localization.MapClubResponseCodeToString(responseCode), "Sprites/Dialogs/Modals/somethingWentWrong");
                requestsBadge.enabled = false;
            }
        });
    }

    public void OnEditClick()
    {
        if (editCallback != null)
        {
            editCallback();
        }
    }

    public void OnShopClicked()
    {
        DauberStoreView.ShowStore(RDStore.StoreType.Club);
    }

    private void ShowErrorPopup(string message, string iconPath = "Sprites/Dialogs/Modals/somethingWentWrong")
    {
        GenericWindowView controller = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab);
        controller.Setup(message, iconPath, false, "BP#Ok");
        controller.SetAutoCloseOnConfirm(true);
        controller.Show();
    }
}

/*
 * Collects a club's name, motto, region, privacy and icon in a form, checks them and passes the
 * result to a callback supplied by the caller. Setup must run first. It stores the configuration
 * and callbacks, fills the dropdowns, shows the first configured icon and, when charging, shows
 * the creation cost. Refresh copies an existing club into the fields. OnIconClick opens a picker
 * whose choice comes back through OnIconChange. OnEditsAccepted trims the text and runs
 * EvaluateData, then either shows a popup built by GetErrorMessage or builds a ClubData.
 */
using Bingo.ReferenceData;
using Velrilix.Framework.Casual.View;
using Velrilix.Library.Clubs;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClubEditView : CasualView
{
    /// <summary>
    /// EvaluateData appends these in a fixed order (currency, then name, then motto), and the popup
    /// lists them in that order.
    /// </summary>
    private enum EditErrors
    {
        InsufficientCurrency = 0,
        NameEmpty = 1,
        MottoTooLong = 2,
        NameTooShort = 3,
        NameTooLong = 4
    }

    public Dropdown regionDropdown;
    public Dropdown privacyDropdown;
    public InputField clubNameField;
    public InputField clubMottoField;
    public Image clubIcon;
    public Image costIcon;
    public BPText costText;

    private Action<ClubData> finishEditCallback;
    private Action closeCallback;
    private ClubConfiguration clubConfig;
    /// <summary>
    /// Stays empty until OnIconChange receives a non-empty path; whatever it holds becomes
    /// ClubData.icon on acceptance.
    /// </summary>
    private string iconPath = string.Empty;
    /// <summary>
    /// One flag drives two things: whether Setup fills the cost display, and whether EvaluateData
    /// checks the inventory balance.
    /// </summary>
    private bool chargeOnFinish = true;

    private const int MIN_CHARS = 1;
    /// <summary>
    /// One limit serves both the name and the motto, compared against the trimmed length.
    /// </summary>
    private const int MAX_CHARS = 30;

    public void Setup(ClubConfiguration config, Action<ClubData> onFinishEdit, Action onClose, bool chargeUser)
    {                
        clubConfig = config;
        finishEditCallback = onFinishEdit;
        closeCallback = onClose;
                
        chargeOnFinish = chargeUser;

        // Only the first configured icon is preselected; OnIconChange both records the path and
        // loads its sprite.
        if (clubIcon != null && clubConfig.IconPaths.Count > 0)
        {
            string iconPath = clubConfig.IconPaths[0];
            OnIconChange(iconPath);
        }

        if (regionDropdown != null && clubConfig.RegionNames != null)
        {
            regionDropdown.ClearOptions();
            regionDropdown.AddOptions(clubConfig.RegionNames);
        }

        // These exact option texts are matched again in Refresh and in OnEditsAccepted, so
        // renaming one means changing all three places.
        if (privacyDropdown != null)
        {
            privacyDropdown.ClearOptions();
            List<string> privacyOptions = new List<string>();
            privacyOptions.Add("Public");
            privacyOptions.Add("Private");
            privacyDropdown.AddOptions(privacyOptions);
        }

        // When not charging, costText and costIcon are left as the prefab has them.
        if (chargeOnFinish == true)
        {
            if (costText != null)
            {
                costText.SetText(clubConfig.CreationCost.ToString(), true, false);
            }

            if (costIcon != null)
            {
                string iconPath = InventoryHelper.GetIconPath(clubConfig.CreationCurrency, string.Empty);

                if (string.IsNullOrEmpty(iconPath) == false)
                {
                    // The sprite arrives asynchronously, so costIcon is checked again inside the
                    // callback in case the view was destroyed meanwhile.
                    BingoPop.Get().Resources.LoadSprite(iconPath, (success, sprite) =>
                    {
                        // just ignore the image if it fails
                        if (success == true && sprite != null)
                        {
                            if (costIcon != null)
                            {
                                costIcon.sprite = sprite;
                            }
                        }
                    });
                }
            }
        }
    }

    protected override void OnHideStart(Action onHideComplete)
    {
        BingoPop.Get().audioManager.FireSoundEvent(BPSoundEvents.EventKey.OnWindowViewHide);
        base.OnHideStart(onHideComplete);
    }

    public void ClearFields()
    {
        clubNameField.text = string.Empty;
        clubMottoField.text = string.Empty;
    }

    /// <summary>
    /// Relies on Setup having filled the dropdowns; a region not found among the options leaves the
    /// dropdown's current value unchanged.
    /// </summary>
    public void Refresh(Club club)
    {
        clubNameField.text = club.Name;
        clubMottoField.text = club.Description;

        for (int i = 0; i < regionDropdown.options.Count; i++)
        {
            if (regionDropdown.options[i].text == club.Region)
            {
                regionDropdown.value = i;
                break;
            }
        }

        // Privacy is matched by option text rather than by index, so option order does not matter.
        for (int i = 0; i < privacyDropdown.options.Count; i++)
        {
            if (privacyDropdown.options[i].text == "Public" && club.IsPrivate == false)
            {
                privacyDropdown.value = i;
                break;
            }

            if (privacyDropdown.options[i].text == "Private" && club.IsPrivate == true)
            {
                privacyDropdown.value = i;
                break;
            }
        }

        // An empty icon path leaves both the shown icon and the stored path unchanged.
        OnIconChange(club.Icon);
    }

    public void OnIconClick()
    {
        // Create child view controller for icon selection
        ClubIconSelectionView controller = (ClubIconSelectionView)WindowController.InstantiateWindowController(ClubIconSelectionView.WindowPrefab);
        controller.Setup(clubConfig.IconPaths, OnIconChange);
        controller.Show();
    }

    public void OnEditsAccepted()
    {
        // Only spaces are trimmed; tabs and newlines stay and count toward length, e.g. "  Aces  "
        // becomes "Aces" with length 4.
        char[] trim = { ' ' };
        string clubName = clubNameField.text;
        clubName = clubName.TrimEnd(trim).TrimStart(trim);

        string clubMotto = clubMottoField.text;
        clubMotto = clubMotto.TrimEnd(trim).TrimStart(trim);

        // Reads the selected option's text; each dropdown needs at least one option or the list
        // index throws.
        string selectedClubRegion = regionDropdown.options[regionDropdown.value].text;
        string selectedClubPrivacy = privacyDropdown.options[privacyDropdown.value].text;

        // Evaluate against individual criteria to see if club changes are acceptable
        List<EditErrors> errors = EvaluateData(clubName, clubMotto);

        // Any single error blocks the callback, and all collected errors appear together in one
        // popup.
        if (errors.Count > 0)
        {
            // show user errors
            GenericWindowView controller = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab);
            controller.Setup(GetErrorMessage(errors), "Sprites/Dialogs/Modals/somethingWentWrong", false, "BP#Ok");
            controller.SetAutoCloseOnConfirm(true);
            controller.Show();
        }
        else
        {
            ClubData data = new ClubData();
            data.name = clubName;
            data.description = clubMotto;
            data.region = selectedClubRegion;
            // Any text other than "Public" counts as private.
            data.isPrivate = (selectedClubPrivacy != "Public");
            data.icon = iconPath;

            // With no callback set, a valid submit does nothing further and the view stays open.
            if (finishEditCallback != null)
            {
                finishEditCallback(data);
            }
        }
    }

    /// <summary>
    /// A supplied close callback replaces the default Hide entirely.
    /// </summary>
    public void OnCancel()
    {
        if (closeCallback != null)
        {
            closeCallback();
        }
        else
        {
            Hide();
        }
    }

    public void OnIconChange(string assetPath)
    {
        if (string.IsNullOrEmpty(assetPath) == false)
        {
            // The path is stored before the sprite loads, so a failed load still changes the icon
            // that gets submitted.
            iconPath = assetPath;

            BingoPop.Get().Resources.LoadSprite(assetPath, (success, sprite) =>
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
        }
    }

    /// <summary>
    /// The checks are independent, so one call can return several errors; e.g. too little currency
    /// plus a 31-character name yields InsufficientCurrency and NameTooLong.
    /// </summary>
    private List<EditErrors> EvaluateData(string name, string motto)
    {
        List<EditErrors> errors = new List<EditErrors>();

        // Check currency if a creation fee is required
        if (chargeOnFinish == true && BingoPop.Get().Inventory.QuantityOfItem(clubConfig.CreationCurrency) < clubConfig.CreationCost)
        {
            errors.Add(EditErrors.InsufficientCurrency);
        }

        // Name Evaluation
        if (string.IsNullOrEmpty(name) == true)
        {
            errors.Add(EditErrors.NameEmpty);
        }
        else
        {
            if (name.Length < MIN_CHARS)
            {
                errors.Add(EditErrors.NameTooShort);
            }
            else if (name.Length > MAX_CHARS)
            {
                errors.Add(EditErrors.NameTooLong);
            }
        }
        
        // Motto Evaluation
        if (motto.Length > MAX_CHARS)
        {
            errors.Add(EditErrors.MottoTooLong);
        }

        return errors;
    }

    private string GetErrorMessage(List<EditErrors> errors)
    {
        // The result is this header followed by one "- " line per error, in list order.
        string message = "Something went wrong!";

        foreach (EditErrors error in errors)
        {
            if (error == EditErrors.InsufficientCurrency)
            {
                // The currency name is looked up for the configured cost amount.
                message += "\n- You do not have enough " + InventoryHelper.GetInventoryItemName(clubConfig.CreationCurrency, clubConfig.CreationCost) + " to create a club";
            }
            else if (error == EditErrors.NameEmpty)
            {
                message += "\n- Please enter a club name";
            }
            else if (error == EditErrors.NameTooShort)
            {
                message += "\n- The club name must be over " + MIN_CHARS + " characters";
            }
            else if (error == EditErrors.NameTooLong)
            {
                message += "\n- The club name must be under " + MAX_CHARS + " characters";
            }
            else if (error == EditErrors.MottoTooLong)
            {
                message += "\n- The club motto must be under " + MAX_CHARS + " characters";
            }            
        }

        return message;
    }
}

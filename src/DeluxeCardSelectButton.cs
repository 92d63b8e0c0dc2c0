/*
 * Deluxe toggle on the card select screen. Setup decides from the stage whether the toggle is
 * usable and resolves the stage it switches to. EnableButton and DisableButton then swap between
 * the deluxe graphic, the active button and the locked button. The locked and unlocked popups
 * explain the state. ToggleDeluxeStage leaves the current flow and opens the linked stage.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeluxeCardSelectButton : MonoBehaviour
{
    public GameObject deluxeGraphic;

    public GameObject activeButton;

    public GameObject lockedButton;

    private bool isDeluxeUnlocked;

    private BaseCardSelectView parentView;

    private Stage deluxeToggleStage;

    private bool isDeluxeStage;

    public void Setup(BaseCardSelectView parent, Stage stageData)
    {
        isDeluxeUnlocked = stageData.IsDeluxeToggleAvailable();
        parentView = parent;
        // The paired stage to open when toggled. It may be null if the ref does not resolve.
        deluxeToggleStage = BingoPop.Get().stages.GetStage(stageData.deluxeToggleStageRef);
        isDeluxeStage = stageData.isDeluxe;

        // A deluxe stage always gets the enabled layout. A normal stage gets it only when its
        // toggle is available.
        if (isDeluxeStage || isDeluxeUnlocked)
        {
            EnableButton();
        }
        else
        {
            DisableButton();
        }
    }

    public void DisableButton()
    {
        deluxeGraphic.SetActive(false);
        activeButton.SetActive(false);
        lockedButton.SetActive(true);
    }

    public void EnableButton()
    {
        // On a deluxe stage only the deluxe graphic shows. On a normal stage only the active
        // button shows.
        deluxeGraphic.SetActive(isDeluxeStage);
        activeButton.SetActive(!isDeluxeStage);
        lockedButton.SetActive(false);
    }

    public void ShowLockedPopup()
    {
        var isLockPopupMessage = "Deluxe Mode is locked!\n\nComplete all Puzzles to unlock Deluxe Mode!";
        var isLockPopupIcon = "Sprites/Icons/iconLock";

        var view = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab);
        view.Setup( isLockPopupMessage, isLockPopupIcon );
        var localPosition = view.iconImage.transform.localPosition;
        // Moves the icon down by 0.15 local units and resets its scale to 1. The unlocked popup
        // uses the same adjustment.
        view.iconImage.transform.localPosition = new Vector3(localPosition.x, localPosition.y - 0.15f, localPosition.z); 
        view.iconImage.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        view.SetAutoCloseOnConfirm(true);
        view.Show();
    }

    public void ShowUnlockedPopup()
    {
        var unlockPopupMessage = "All Puzzles completed!\n\nDeluxe Mode has been unlocked!";
        var unlockPopupIcon = "Sprites/Icons/iconFaceBigSmile";
        
        var view = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab);
        view.Setup(unlockPopupMessage, unlockPopupIcon);
        var localPosition = view.iconImage.transform.localPosition;
        view.iconImage.transform.localPosition = new Vector3(localPosition.x, localPosition.y - 0.15f, localPosition.z);
        view.iconImage.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        view.SetAutoCloseOnConfirm(true);
        view.Show();

        var analyticData = new Dictionary<string, object>();
        // Needs Setup to have resolved deluxeToggleStage, because its ref is read here without a
        // null check.
        analyticData.Add("stage", deluxeToggleStage.stageRef);
        analyticData.Add("timestamp", BingoPop.Get().GetCurrentTime().ToString());

        BingoPop.Get().analytics.SendLegacyLog("deluxe_stage", "deluxe_stage_unlocked", analyticData);
    }

    public void ToggleDeluxeStage()
    {
        // Without a resolved paired stage, the toggle does nothing.
        if (deluxeToggleStage == null)
        {
            return;
        }

        // Clears queued dialogs and exits the running flow before opening the other stage.
        DialogController.ClearAllQueues();
        BingoPop.Get().gameFlowController.ExitFlow();
        
        StageView.DoOpenStage(deluxeToggleStage);
    }
}

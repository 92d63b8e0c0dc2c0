/*
 * Builds and shows a "not enough coins" dialog with Yes and Later buttons, where Yes opens the
 * cash store through an added BDShowStore component and either button closes the dialog. The
 * window is returned already shown.
 */
using UnityEngine;
using Velrilix.Core;
using Bingo.ReferenceData;

public class StoreDialogHelper : MonoBehaviour
{
    public static GenericWindowView ShowNotEnoughCoinsWarning(string warning = "BP#You do not have enough coins.\\nWould you like to buy more?", bool localized = true)
    {
        var windowController = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab);
        windowController.Setup(warning, "Sprites/Icons/iconNoMoney", false, "BP#Yes!", null, "BP#Later", null, false);
        windowController.localizedMessage = localized;
        windowController.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
        // With no close button, the user has to choose Yes or Later.
        windowController.showCloseButton = DialogController.ConditionalBool.False;

        //add an extra script to enable a store
        var showStoreButtonComponent = windowController.AddConfirmButtonComponent<BDShowStore>();
        showStoreButtonComponent.storeType = StoreType.Cash;
        windowController.SetAutoCloseOnConfirm(true);
        windowController.SetAutoCloseOnReject(true);

        windowController.Show();
        return windowController;
    }
}

/*
 * Shows a help popup about collecting postcard pieces, built from a generic window with a
 * localized message, a title, an icon and a confirm button that closes it.
 */
using UnityEngine;

/// <summary>
/// A UI button to get help on postcards
/// </summary>
public class BDPostcardHelp : ButtonDelegate {
    const string helpIcon = "Sprites/Postcards/puzzleTip";

    public override void OnClick() {
        ShowPostcardHelp();
    }

    /// <summary>
    /// This method is static, so other code can open the same popup without this button, and it
    /// returns the created window to the caller.
    /// </summary>
    public static GenericWindowView ShowPostcardHelp() {
        string messageKey = "BP#Get postcard pieces from the Bonus Round Slot Machine!";
        GenericWindowView window = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab);
        window.Setup(messageKey, helpIcon, false, "BP#Got It!", null);
        window.SetTitle("BP#Collect all pieces for AWESOME REWARDS!");
        window.SetAutoCloseOnConfirm(true);
        window.Show();
        return window;
    }
}

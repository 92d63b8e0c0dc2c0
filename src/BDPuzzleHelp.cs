/*
 * Shows a help popup saying that puzzle pieces come from bingo cards, built from a generic window
 * with an icon, a title and a confirm button that closes it.
 */
using UnityEngine;

/// <summary>
/// A UI button to show puzzle help
/// </summary>
public class BDPuzzleHelp : ButtonDelegate {
    const string helpIcon = "Sprites/Icons/iconPostcardGold";

    public override void OnClick() {
        ShowPostcardHelp();
    }

    /// <summary>
    /// This method is static and returns the window, so callers can open the popup without this
    /// button.
    /// </summary>
    public static GenericWindowView ShowPostcardHelp() {
        string messageKey = "Get puzzle pieces from your Bingo Cards!";
        GenericWindowView window = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab);
        window.Setup(messageKey, helpIcon, false, "BP#Got It!", null);
        window.SetTitle("BP#Collect all pieces for AWESOME REWARDS!");
        window.SetAutoCloseOnConfirm(true);
        window.Show();
        return window;
    }

}

/*
 * Opens a generic lock-icon dialog with a single OK button. Both methods build and show the window
 * the same way and differ only in the default message. Each returns the shown window so callers
 * can adjust it further.
 */
using UnityEngine;


public class UnlockWarningHelper {
	public UnlockWarningHelper() {
	}

	public static GenericWindowView ShowHigherLevelRequiredMessage(string warning = "BP#You must be a higher level to access this feature!", bool localized = true) {
		GenericWindowView window = WindowController.InstantiateWindowController(
			GenericWindowView.windowViewGenericPrefab) as GenericWindowView;
		window.Setup(warning, "Sprites/Icons/iconLock", false, "BP#Ok", null, null, null, true);
		// Applied after Setup, so it decides how the warning text given to Setup is treated.
		window.localizedMessage = localized;
		// The offset is added to the icon's current position, so it moves relative to the prefab
		// layout; the scale is set outright.
		window.iconImage.transform.localPosition += new Vector3(-0.08f, -0.3f, 0);
		window.iconImage.transform.localScale = new Vector3(1.6f, 1.6f, 1);
		window.showCloseButton = DialogController.ConditionalBool.False;
		window.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
		// With the close button hidden, the OK button, which closes the dialog on confirm, is the
		// visible way out.
		window.SetAutoCloseOnConfirm(true);
		window.Show();
		return window;
	}

	/// <summary>
	/// Unlike the other default, this default message has no BP# prefix.
	/// </summary>
	public static GenericWindowView ShowMorePostcardStarsRequiredMessage(string warning = "You must have more stars to access this feature!", bool localized = true) {
		GenericWindowView window = WindowController.InstantiateWindowController(
			GenericWindowView.windowViewGenericPrefab) as GenericWindowView;
		window.Setup(warning, "Sprites/Icons/iconLock", false, "BP#Ok", null, null, null, true);
		window.localizedMessage = localized;
		window.iconImage.transform.localPosition += new Vector3(-0.08f, -0.3f, 0);
		window.iconImage.transform.localScale = new Vector3(1.6f, 1.6f, 1);
		window.showCloseButton = DialogController.ConditionalBool.False;
		window.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
		window.SetAutoCloseOnConfirm(true);
		window.Show();
		return window;
	}
}

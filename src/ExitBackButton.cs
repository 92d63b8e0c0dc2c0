using UnityEngine;

public class ExitBackButton : MonoBehaviour
{
	private const string Icon = "Sprites/Lobby/lobbyDoor";

	GenericWindowView view;

	void Update()
	{
		// Escape opens the quit prompt only when the lobby is in front; otherwise it hides the
		// prompt this button last opened.
		if (InputHelper.isEscapedPressed())
		{
			// Lobby is top-most window
			if (BingoPop.Get().overlayManager.IsObjectInFrontOfAllOverlays(gameObject))
			{
				view = ShowQuitMessage();
			}

			// Another window or modal is open; close it
			else if (view != null)
			{
				view.Hide();
			}
		}
	}

	public static GenericWindowView ShowQuitMessage()
	{
		// Display confirmation window to quit game
		GenericWindowView view = (GenericWindowView)WindowController.InstantiateWindowController(GenericWindowView.windowViewGenericPrefab);
        //display game quit message
        view.Setup("BP#Are you sure you want to quit the game?", Icon, false, "BP#Yes", null, "BP#No", null, false);

		// Choosing No closes the window; Yes logs the quit before Application.Quit.
		view.SetAutoCloseOnReject(true);

		view.SetConfirmButtonCallback(() => {
			BingoPop.Get().analytics.SendLegacyLog("application", "app_quit");
			Application.Quit();
		});

		view.Show();

		return view;
	}
}

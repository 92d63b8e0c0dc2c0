/*
 * Lobby button that opens the options window, running its Setup before Show.
 */
using UnityEngine;

public class OptionsLobbyView : MonoBehaviour {

	public void OnClick()
	{
		var windowView = (OptionsWindowView)WindowController.InstantiateWindowController(OptionsWindowView.PrefabPath, -1);
		windowView.Setup();
		windowView.Show();
	}
}

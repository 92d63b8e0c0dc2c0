using UnityEngine;

/// <summary>
/// Class: <c>BDQuitGame</c>
/// Attach this script to a button that will quit the game
/// </summary>
public class BDQuitGame : ButtonDelegate
{
	public override void OnClick()
	{
		// quit the game
		BingoPop.Get().analytics.SendLegacyLog("application", "app_quit");
		Application.Quit();
	}
}

/// <summary>
/// Gifting button that hides itself on Awake when the unity_gifting_enabled feature is off. A click
/// that passes the network and tutorial-lock checks opens the gifting window.
/// </summary>
public class BDOpenGifting : ButtonDelegate
{
	public LobbySceneController lobbySceneController;

	void Awake()
	{
		// Without the game singleton the feature check is skipped and the button stays visible.
		if (BingoPop.Get() != null)
		{
			if (!BingoPop.Get().features.GetValue("unity_gifting_enabled"))
			{
				gameObject.SetActive(false);
			}
		}
	}

	public override void OnClick()
	{
		if (!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
		{
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!");
			return;
		}

		if (BingoPop.Get().tutorialController.ShouldLockActionsOnLobbyScreen())
		{
			BingoPop.Get().tutorialController.ShowFinishTutorialPopup();
			return;
		}

		GiftingWindowController view = (GiftingWindowController)WindowController.InstantiateWindowController(GiftingWindowController.GiftingWindowPrefab);
		view.Setup();
		view.Show();
	}
}

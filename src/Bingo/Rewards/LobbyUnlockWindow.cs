namespace Bingo.Rewards
{
	/// <summary>
	/// Tells the player a new lobby is open, with a button that takes them to its unlocking stage.
	/// </summary>
	public class LobbyUnlockWindow : WindowController
	{
		public static string prefabPath = "Prefabs/LobbyView/LobbyUnlockWindow";

		public BPText messageLabel;
		public BPDynamicImage iconImage;
		public GoToStageButtonDelegate goToStageButton;

		public void Setup(string message, string iconPath, string stageRef)
		{
			base.Setup();
			messageLabel.SetText(message);
			iconImage.SetBaseSprite(iconPath);
			goToStageButton.stageKey = stageRef;
		}
	}
}

using UnityEngine;
using Bingo;

/// <summary>
/// Card select window for the lobby's current stage.
/// </summary>
public class CardSelectView : BaseCardSelectView
{
	public static string CardSelectPrefab = "Prefabs/LobbyView/CardSelectView";
	public CardSelectBottomRowView stageBottomRowView;
	
	public override void Setup()
	{
		base.Setup ();
		
		// Setup relies on base.Setup having filled m_stageData.
		stageBottomRowView.SetStage(m_stageData);
		SetTitleActive(false);
		
		AddStateControllerComponentToBackButton().Setup(windowStateController);
		AddToForeground(titleBubble.gameObject);
		// The theme is set last, after the sections are configured; each section rebuilds itself
		// from it.
		SetTheme(BingoPop.Get().lobbyController.currentStage.stageRef);
	}

	/// <summary>
	/// The theme is the stage reference; every section of the window gets it through ThemeChanged.
	/// </summary>
	private void SetTheme(string theme)
	{
		foreach (CardSelectSection section in GetComponentsInChildren<CardSelectSection>(true))
		{
			section.ThemeChanged(this, "theme", theme, null);
		}
	}
	
	protected override void OnHideComplete()
	{
		base.OnHideComplete ();
	}
}

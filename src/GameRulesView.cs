/*
 * Builds a rules window by instantiating the current game config's stage rules screen inside this
 * window's content area. Transition views in the copy are activated without their in/out
 * positioning, its back button is hidden, and its rect is stretched to fill the content. The
 * window's own back button then closes it.
 */
using UnityEngine;
using BingoPopGame;

public class GameRulesView : WindowController
{
	public bool hideOnGameStart = false;
	
	public static string WindowPrefab = "Prefabs/GameView/GameRulesView";

	public override void Setup()
	{
		base.Setup();
		
		BPGameLogicConfig currentConfig = BingoPop.Get().m_CurrentGameConfig;
		GameObject rulesScreenBackup = GameObject.Instantiate(currentConfig.StageData.RulesScreenPrefab());
		
		// The rules prefab may lack a WindowState, in which case the copy is used as is.
		WindowState windowState = rulesScreenBackup.GetComponent<WindowState>();
		if (windowState)
		{
			foreach(TransitionView curView in windowState.transitionableViews)
			{
				curView.initializeInOutPosition = false;
				curView.gameObject.SetActive(true);
			}
			
			if (windowState.goBackButton != null)
			{
				windowState.goBackButton.gameObject.SetActive(false);
			}
		}
		
		rulesScreenBackup.GetRectTransform().SetParent(GetContentTransform());
		rulesScreenBackup.GetRectTransform().localPosition = Vector3.zero;
		rulesScreenBackup.GetRectTransform().localScale = Vector3.one;
		rulesScreenBackup.GetRectTransform().anchorMax = Vector2.one;
		rulesScreenBackup.GetRectTransform().anchorMin = Vector2.zero;
		rulesScreenBackup.GetRectTransform().offsetMax = Vector2.zero;
		rulesScreenBackup.GetRectTransform().offsetMin = Vector2.zero;
		
		SetBackButtonAsCloseButton();
	}
}

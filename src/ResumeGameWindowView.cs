/*
 * Prompt to resume a saved game. The button loads saved data into the current game logic config
 * before starting the resumed game.
 */
using UnityEngine;

public class ResumeGameWindowView : WindowController
{
	public static string PrefabPath = "Prefabs/LobbyView/ResumeGameWindowView";
	
	public override void Setup()
	{	
		base.Setup();
	}
	
	public override void Start()
	{
		base.Start();
	}

	public void OnResumeGameButtonClicked()
	{
		BingoPop bp = BingoPop.Get();
		
		bp.resumeGameController.LoadDataIntoCurrentGameLogicConfig(bp);
		bp.resumeGameController.StartResumedGame(bp);
	}
}

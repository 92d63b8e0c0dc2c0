/*
 * Goals button that hides itself at Start when the goals_system feature is off. A click opens the
 * goals window unless the tutorial is locking lobby actions.
 */
using UnityEngine;

public class BDGoalButton : ButtonDelegate
{
	void Start()
	{
		if (!BingoPop.Get().features.GetValue("goals_system"))
		{
			gameObject.SetActive(false);
		}
	}

	public override void OnClick()
	{
		if (BingoPop.Get().tutorialController.ShouldLockActionsOnLobbyScreen())
		{
			BingoPop.Get().tutorialController.ShowFinishTutorialPopup();
			return;
		}

		GoalsWindowView goalsWindow = (GoalsWindowView)WindowController.InstantiateWindowController(GoalsWindowView.WindowPrefab);
		goalsWindow.Setup();
		goalsWindow.Show();
	}
}

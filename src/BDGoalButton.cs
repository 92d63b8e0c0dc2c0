using UnityEngine;

public class BDGoalButton : ButtonDelegate
{
	void Start()
	{
		// Hides the goals button when the goals feature is off.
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

		NDGoals goals = BingoPop.Get().networkDataController.goals;
		goals.GetActiveStore().OpenGoalsView();
	}
}

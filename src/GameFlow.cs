/*
 * An ordered list of steps with at most one active step. Moving to a step ends the active one
 * before starting the new one. Each flow begins with an update-check step at index 0, followed by
 * the added steps in the order they were added.
 */
using Bingo.ReferenceData;
using UnityEngine;
using System.Collections.Generic;

public class GameFlow
{
	private GameFlowStep		activeStep;
	private List<GameFlowStep>	gameFlowSteps;
	private int					currentStepIndex;
	private string				_windowTheme;
	private GameFlowController	parentController;
	
	public int index { get { return currentStepIndex; } }
	public string windowTheme { get { return _windowTheme; } }

	public GameFlow(GameFlowController _parentController, string dialogTheme = "Default")
	{
		parentController = _parentController;
		gameFlowSteps    = new List<GameFlowStep>();
		currentStepIndex = 0;
		_windowTheme     = dialogTheme;

		// VERSION CHECK
		gameFlowSteps.Add(new UpdateCheckGameFlowStep(eGameFlowID.UserDataStaleCheck));
	}
	
	public void AddStep(GameFlowStep newStep)
	{
		gameFlowSteps.Add(newStep);
	}
	
	public void EndFlow()
	{
		if(activeStep != null) {
			activeStep.OnEnd(parentController);
		}
		// The index goes back to 0, so a later GoToNextStep counts from the first step.
		activeStep = null;
		currentStepIndex = 0;
	}
	
	public void GoToStep(eGameFlowID flowID)
	{
		GameFlowStep pStep = null;
		int sSite = -1;
		// Takes the first step with the id. An unknown id is ignored, and asking for the active
		// step only logs a message.
		for (int i = 0; i < gameFlowSteps.Count; ++i)
		{
			if (gameFlowSteps[i].id == flowID)
			{
				pStep = gameFlowSteps[i];
				sSite = i;
				break;
			}
		}
		
		if (pStep == null)
		{
			return;
		}
		
		if (pStep == activeStep)
		{
			Debug.Log ("Error, game requested to go to the GameFlowStep it's already on");
			return;
		}

		if (activeStep != null)
		{
			activeStep.OnEnd(parentController);
		}

		currentStepIndex = sSite;
		activeStep = gameFlowSteps[currentStepIndex];
		gameFlowSteps[currentStepIndex].OnStart(parentController);
	}
	
	public void GoToNextStep()
	{
		int step = currentStepIndex + 1;
		// Moving past the last step wraps to index 0, the update check, instead of stopping.
		if(step >= gameFlowSteps.Count) {
			step = 0;
		}
		GoToStep(gameFlowSteps[step].id);
	}
	
	public void GoToPreviousStep()
	{
		int step = currentStepIndex - 1;
		// At index 0 nothing happens; there is no backward wrap.
		if(step < 0) {
			step = 0;
			return;		// NOT GOING TO THE OBVIOUS PREVIOUS STEP
		}
		GoToStep(gameFlowSteps[step].id);
	}
}

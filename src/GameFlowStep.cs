/*
 * The base step has empty start and end hooks, and the subclasses supply the behaviour the flows
 * use. A step moves the flow on by calling GoToNextStep on the controller. It does so at once when
 * it has nothing to show, or later from the screen it opened. Scene steps only request a
 * transition.
 */
using System;
using UnityEngine;

public class GameFlowStep
{
	/// <summary>
	/// Steps are found by this id, so within one flow GoToStep can reach only the first step with a
	/// given id.
	/// </summary>
	public eGameFlowID id;
	
	public GameFlowStep(eGameFlowID flowID)
	{
		id = flowID;
	}

	public virtual void OnStart(GameFlowController parentController, bool isForward = true)
	{
	}

	public virtual void OnEnd(GameFlowController parentController)
	{
	}	
}

public class GoalsCompletedGameFlowStep:GameFlowStep
{
	public GoalsCompletedGameFlowStep(eGameFlowID flowID):base(flowID)
	{
	}

	public override void OnStart(GameFlowController parentController, bool isForward = true)
	{
		// When offline, or when the time is not valid, the step passes straight to the next one.
		if (!BingoPop.Get().m_networkStatus.IsOnlineAndTimeValid ()) {
			BingoPop.Get().gameFlowController.GoToNextStep();
		} else {
			ShowNext();
		}
	}
	
	public override void OnEnd(GameFlowController parentController)
	{
	}
	
	private void ShowNext()
	{
	}

	private void OnRedeemComplete()
	{
		BingoPop.Get().gameFlowController.GoToNextStep();
	}


}



public class SceneTransitionGameFlowStep:GameFlowStep
{
	private string	_scene;
	private bool 	_animated;
	private bool	_isGoBackTo;
	
	public SceneTransitionGameFlowStep(string scene, eGameFlowID flowID, bool animated = true, bool isGoBackTo = false):base(flowID)
	{
		_scene = scene;
		_animated = animated;
		_isGoBackTo = isGoBackTo;
	}

	public override void OnStart(GameFlowController parentController, bool isForward = true)
	{
		BingoPop.Get().viewStackController.TransitionTo(_scene, _animated, null, true);
	}
	
	public override void OnEnd(GameFlowController parentController)
	{
	}
}

public class UpdateCheckGameFlowStep : GameFlowStep
{
	public UpdateCheckGameFlowStep(eGameFlowID flowID) : base(flowID)
	{
	}

	public override void OnStart(GameFlowController parentController, bool isForward = true)
	{
		// The checks run in order and the first one that matches forces a logout: a required
		// content update, then earlier load failures while the network is up, then a device mutex
		// violation. Only when none of these match does the flow continue.
		if (BingoPop.Get().userController.ForceContentUpdate) {
			BingoPop.Get().updatesController.ShowForcedLogout("UpdateCheckGameFlowStep", null);
		} else if (BingoPop.Get ().m_casualNetworkLoader.LoadSequenceFailures > 0
			&& BingoPop.Get ().m_networkStatus.IsNetworkAvailable ()) {
			BingoPop.Get().updatesController.ShowForcedLogout("UpdateCheckGameFlowStep", null);
		} else if (BingoPop.Get().deviceMutexController.HasViolatedToken()) {
			BingoPop.Get().updatesController.ShowForcedLogout(LogNames.MutexViolation, UpdatesController.mutexViolationMessage);
		} else {
			BingoPop.Get().gameFlowController.GoToNextStep();
		}
	}


	public override void OnEnd(GameFlowController parentController)
	{
		// Clearing the flag on leaving means a later pass through this step forces a logout only
		// if the flag is set again.
		BingoPop.Get ().userController.ForceContentUpdate = false;
	}
}

public class WindowViewGameFlowStep: GameFlowStep
{
	private string	windowPrefab;
	private string	queueKey;
	
	public WindowViewGameFlowStep(string _windowPrefab, eGameFlowID flowID, string _queueKey = null):base(flowID)
	{
		windowPrefab = _windowPrefab;
		queueKey = _queueKey;
	}

	public override void OnStart(GameFlowController parentController, bool isForward = true)
	{
		try {
			WindowController controller = WindowController.InstantiateWindowController(windowPrefab, BingoPop.Get().lobbyController.GetSiblingIndexBelowHud(), WindowView.WindowTheme.Unset);
			Debug.Log (controller);
			// Skip is checked once right after the window is created, and again after Setup, with
			// the window kept inactive between the two checks.
			bool	skip = controller.ShouldSkip();
			
			// SEPARATED SO THAT WE CAN DETERMINE IF WE SHOULD SKIP FASTER
			if(!skip) {
				controller.SetActiveGameFlow(this);
				controller.Setup();
				controller.gameObject.SetActive(false);
				skip = controller.ShouldSkip();
				
				if(!skip) {
					controller.gameObject.SetActive(true);
					if(controller != null) {
						if(string.IsNullOrEmpty(queueKey)) {
							controller.Show();
						} else {
							// With a queue key, the window waits in the dialog queue instead of
							// showing at once.
							DialogController.ShowInQueue(controller, queueKey);
						}
					}
				} 
			} 
			
			
			if (skip) {
				Debug.Log("Skipping WindowView: "+controller);
				parentController.GoToNextStep();
			} 
		}
		catch (Exception e){
			// Any failure is logged and swallowed, so the flow stays on this step.
			Debug.Log("ERROR: failed to instantiate WindowController for " + windowPrefab + ". " + e.Message);
		}
	}
	
	public override void OnEnd(GameFlowController parentController)
	{
	}

}

/*
 * Owns one flow per game mode and tracks which one is running. Initialize builds the four flows
 * from scratch and must run before StartFlow, because the dictionary is filled only there.
 * StartFlow picks a flow by type and jumps to a starting step, by default the update check that
 * each flow opens with. The step methods then forward to that flow.
 */
using Bingo.ReferenceData;
using UnityEngine;
using Velrilix.Core;
using System.Collections.Generic;

public class GameFlowController : VelrilixController
{
	/// <summary>
	/// Inside this class, this delegate name hides the GameFlowStep class, so a step object here
	/// must be written with a qualified name.
	/// </summary>
	public delegate void GameFlowStep();
	
	private GameFlow							current;
	public	Dictionary<GameFlowType, GameFlow>	gameFlows = new Dictionary<GameFlowType, GameFlow>();
	
	private	GameFlowType	currentFlowType = GameFlowType.Unset;
	/// <summary>
	/// Needs a started flow, because it reads the current flow's index directly.
	/// </summary>
	public 	int				currentStepIndex { get { return current.index; } }

	public enum GameFlowType {
		Standard,
		HighStakes,
		GoneFishing,
		Scratchers,
		Unset
	};

	public GameFlowController()
	{
	}
	
	public override void Initialize()
	{
		base.Initialize();

		// The dictionary is replaced rather than added to, so a second Initialize does not collide
		// with keys that are already present.
		gameFlows = new Dictionary<GameFlowType, GameFlow>();
		
		// STANDARD FLOW
		GameFlow standardFlow = new GameFlow(this);
		standardFlow.AddStep(new SceneTransitionGameFlowStep(GameIntroSceneController.sceneName, eGameFlowID.GameIntroScene));
		standardFlow.AddStep(new WindowViewGameFlowStep(HighStakesIntroView.WindowPrefab, 		eGameFlowID.IntroView));
		standardFlow.AddStep(new WindowViewGameFlowStep(HighStakesCardSelectView.HighStakesCardSelectPrefab, eGameFlowID.CardSelectScreen));
		standardFlow.AddStep(new WindowViewGameFlowStep(HighStakesSpendMoreView.HighStakesBuyPowerupsViewPrefab, 	eGameFlowID.SpendMoreView));
		standardFlow.AddStep(new WindowViewGameFlowStep(PowerCardsView.PowerCardsViewPrefab,	eGameFlowID.PowerupCardsView));
		standardFlow.AddStep(new SceneTransitionGameFlowStep(BingoPopGame.GameSceneController.sceneName, 		eGameFlowID.GameScene));
		standardFlow.AddStep(new SceneTransitionGameFlowStep(GameSummarySceneController.sceneName, 	eGameFlowID.GameSummaryScene));
		gameFlows.Add(GameFlowType.Standard, standardFlow);
		
		// HIGH STAKES FLOW
		string highRollerWindowTheme = "high_stakes";
		// High stakes differs from the standard flow only in its flow theme and in the card-select
		// window's queue key.
		GameFlow highStakesFlow = new GameFlow(this, "HighStakes");
		highStakesFlow.AddStep(new SceneTransitionGameFlowStep(GameIntroSceneController.sceneName, eGameFlowID.GameIntroScene));
		highStakesFlow.AddStep(new WindowViewGameFlowStep(HighStakesIntroView.WindowPrefab, 		eGameFlowID.IntroView));
		// The third argument fills the queue-key parameter, so this window is shown through the
		// dialog queue under that key.
		highStakesFlow.AddStep(new WindowViewGameFlowStep(HighStakesCardSelectView.HighStakesCardSelectPrefab, eGameFlowID.CardSelectScreen, highRollerWindowTheme));
		highStakesFlow.AddStep(new WindowViewGameFlowStep(HighStakesSpendMoreView.HighStakesBuyPowerupsViewPrefab, 	eGameFlowID.SpendMoreView));
		highStakesFlow.AddStep(new WindowViewGameFlowStep(PowerCardsView.PowerCardsViewPrefab,	eGameFlowID.PowerupCardsView));
		highStakesFlow.AddStep(new SceneTransitionGameFlowStep(BingoPopGame.GameSceneController.sceneName, 		eGameFlowID.GameScene));
		highStakesFlow.AddStep(new SceneTransitionGameFlowStep(GameSummarySceneController.sceneName, 	eGameFlowID.GameSummaryScene));
		gameFlows.Add(GameFlowType.HighStakes, highStakesFlow);

		// GONE FISHING FLOW 
		GameFlow goneFishingFlow = new GameFlow(this, "GoneFishing");
		goneFishingFlow.AddStep(new SceneTransitionGameFlowStep(GameIntroSceneController.sceneName, eGameFlowID.GameIntroScene));
		goneFishingFlow.AddStep(new WindowViewGameFlowStep(HighStakesIntroView.WindowPrefab, 		eGameFlowID.IntroView));
		goneFishingFlow.AddStep(new WindowViewGameFlowStep(HighStakesCardSelectView.HighStakesCardSelectPrefab, eGameFlowID.CardSelectScreen));
		// Gone fishing puts a bait window in the place of the spend-more window.
		goneFishingFlow.AddStep(new WindowViewGameFlowStep(BaitView.GoneFishingBaitViewPrefab, 		eGameFlowID.BaitScreen));
		goneFishingFlow.AddStep(new WindowViewGameFlowStep(PowerCardsView.PowerCardsViewPrefab,	eGameFlowID.PowerupCardsView));
		goneFishingFlow.AddStep(new SceneTransitionGameFlowStep(BingoPopGame.GameSceneController.sceneName, 		eGameFlowID.GameScene));
		goneFishingFlow.AddStep(new SceneTransitionGameFlowStep(GameSummarySceneController.sceneName, 	eGameFlowID.GameSummaryScene));
		gameFlows.Add(GameFlowType.GoneFishing, goneFishingFlow);

		// SCRATCHERS FLOW
		GameFlow scratchersFlow = new GameFlow(this, "Scratchers");
		// Scratchers has only the update check and this one scene.
		scratchersFlow.AddStep(new SceneTransitionGameFlowStep(ScratcherSceneController.sceneName, eGameFlowID.ScratchersScene));
		gameFlows.Add(GameFlowType.Scratchers, scratchersFlow);
	}

	public string getCurrentFlow()
	{
		if (currentFlowType == GameFlowType.Unset)
		{
			return string.Empty;
		}

		return currentFlowType.ToString ();
	}

	public bool CurrentGameFlowExists(){
		return !(current == null);
	}

	public string DefaultThemeForCurrentFlow() {
		if (current != null) {
			// Returns null when no flow is running. Otherwise it returns the theme set when the
			// flow was built, which is "Default" for the standard flow.
			return current.windowTheme;
		}

		return null;
	}

	public void StartFlow(GameFlowType flowID, eGameFlowID startingStep = eGameFlowID.UserDataStaleCheck)
	{
		// An unknown type is ignored, and any running flow stays current.
		if(!gameFlows.ContainsKey(flowID)) {
			return;
		}
		
		currentFlowType = flowID;
		current = gameFlows[flowID];
		// If the flow has no step with startingStep's id, no step starts, but the flow is still
		// made current.
		current.GoToStep(startingStep);
	}
	
	public void ExitFlow()
	{
		if(current == null) {
			return;
		}
		current.EndFlow();
		// Clears current but not currentFlowType, so getCurrentFlow still names the last flow
		// after an exit.
		current = null;
	}
	
	public void GoToNextStep()
	{
		if(current == null) {
			return;
		}
		current.GoToNextStep();
	}
	
	public void GoToPreviousStep()
	{
		current.GoToPreviousStep();
	}

	public void GoToStep(eGameFlowID stepID)
	{
		current.GoToStep(stepID);
	}
	
}

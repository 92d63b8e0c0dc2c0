/*
 * Lobby button for scratchers. On Awake it shows or hides itself from a feature flag, using a
 * separate flag on devices whose model string contains "iPad2". On click it logs an analytics
 * event, scrolls the lobby to the scratcher stage and starts the scratchers game flow.
 */
using UnityEngine;

public class BDScratcherButton : ButtonDelegate {
	const string mc_sStageKey = "scratcher_stage1";

	protected override void Awake()
	{
		bool isActive;
		if ( SystemInfo.deviceModel.Contains( "iPad2" ) )
		{
			isActive = BingoPop.Get().features.GetValue("enable_scratchers_ipad2");
		}
		else
		{
			isActive = BingoPop.Get().features.GetValue("enable_scratchers");
		}
		
		gameObject.SetActive( isActive );
    }

	public override void OnClick()
    {
		BingoPop bp = BingoPop.Get();
		
		// While the tutorial locks lobby actions, the click only shows the finish-tutorial popup,
		// and no logging, scrolling or flow start happens.
		if( bp.tutorialController.ShouldLockActionsOnLobbyScreen() )
		{
			bp.tutorialController.ShowFinishTutorialPopup();
			return;
		}
		
		BingoPop.Get().analytics.SendLegacyLog(GameLogType.Lobby, "scratcher_open");
		bp.lobbyController.SnapToStage( mc_sStageKey );
        BingoPop.Get().gameFlowController.StartFlow(GameFlowController.GameFlowType.Scratchers, eGameFlowID.UserDataStaleCheck);
    }
}

/*
 * Returns to the lobby on a back press, or as soon as the network becomes unavailable. The exiting
 * flag makes both paths run the transition only once and stops further updates afterwards.
 */
using UnityEngine;
using Velrilix.Framework;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.View;
using Velrilix.Library.Clubs;

public class ClubSceneController : CasualSceneController
{
	// Scene name.
	public static string sceneName = "ClubScene";

	private bool exiting;
	public override void HandleBackButtonPress()
	{
		if(exiting)
			return;

		exiting = true;
		base.HandleBackButtonPress();
		BingoPop.Get().viewStackController.TransitionTo(LobbySceneController.sceneName, true);
	}

	protected override void Update()
	{
		if(exiting)
			return;

		if(!BingoPop.Get().m_networkStatus.IsNetworkAvailable())
		{
			HandleBackButtonPress();
		}

		base.Update();
	}

}

/*
 * Button handlers for the intro screen: go back to the lobby and leave the game flow, or move the
 * flow forward.
 */
using UnityEngine;

public class GameIntroViewController : Velrilix.Framework.Casual.View.CasualViewController 
{
    public void GoToLobby() {
        Debug.Log("TODO: UNroll the gameflow?");
        // The transition starts before the flow is exited.
        BingoPop.Get().viewStackController.TransitionTo(LobbySceneController.sceneName, true);
        BingoPop.Get().gameFlowController.ExitFlow();
    }

    public void GoToGame() {
        BingoPop.Get().gameFlowController.GoToNextStep();
    }
}

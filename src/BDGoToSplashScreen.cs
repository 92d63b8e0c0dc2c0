/*
 * Button handler that exits any active game flow, then sends the app to the logout screen whether
 * or not a flow existed.
 */
using UnityEngine;

public class BDGoToSplashScreen : ButtonDelegate
{
    public override void OnClick()
    {
        if (BingoPop.Get().gameFlowController.CurrentGameFlowExists())
        {
            BingoPop.Get().gameFlowController.ExitFlow();
        }
        BingoPop.Get().GoToLogoutScreen();
    }
}

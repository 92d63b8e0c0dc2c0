/*
 * Button handler for a user ID change: it clears all queued dialogs, exits any active game flow,
 * then reloads user data.
 */
using UnityEngine;

public class BDUserIDChanged : ButtonDelegate
{
    public override void OnClick()
    {
        DialogController.ClearAllQueues();
        if (BingoPop.Get().gameFlowController.CurrentGameFlowExists())
        {
            BingoPop.Get().gameFlowController.ExitFlow();
        }
        BingoPop.Get().ReloadUserData();
    }
}

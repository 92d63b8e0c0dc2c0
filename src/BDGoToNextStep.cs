/*
 * Button handler that advances the active game flow one step, and does nothing when no flow
 * exists.
 */
using UnityEngine;

public class BDGoToNextStep : ButtonDelegate
{
    public override void OnClick()
    {
        if (BingoPop.Get().gameFlowController.CurrentGameFlowExists())
        {
            BingoPop.Get().gameFlowController.GoToNextStep();
        }
    }
}

/*
 * Opens the power cards help window on the first click, keeps it, and destroys it together with
 * this delegate.
 */
using UnityEngine;

public class BDPowerCardsHelp : ButtonDelegate
{
    private PowerCardsHelpView viewController;
    public override void OnClick()
    {
        // The window is created only once; later clicks reuse it and only run the base click.
        if (this.viewController == null)
        {
            this.viewController = (PowerCardsHelpView)WindowController.InstantiateWindowController(PowerCardsHelpView.PowerCardsHelpPrefab);
            this.viewController.Setup();
            this.viewController.Show();
            this.viewController.SetViewAsLastSibling();
        }

        base.OnClick();

    }

    private void OnDestroy()
    {
        if (this.viewController != null)
        {
            UnityEngine.Object.Destroy(this.viewController);
            return;
        }
    }
}

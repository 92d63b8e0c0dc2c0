/*
 * Opens the feedback window and hides the options window immediately, but only when the network is
 * available; when offline, it shows an internet-required message and leaves the options window
 * open.
 */
using UnityEngine;

/// <summary>
/// A UI button that open feedback window
/// </summary>
public class BDOpenFeedback : ButtonDelegate
{
	public OptionsWindowView view;

	public override void OnClick()
	{
        // check for internet
        if( !BingoPop.Get().m_networkStatus.IsNetworkAvailable() )
        {
            OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!");
            return;
        }

        FeedbackWindowView windowView = (FeedbackWindowView)WindowController.InstantiateWindowController(FeedbackWindowView.WindowPrefab);
        windowView.Setup();
        windowView.Show();
		
		view.Hide(0);
	}
}

using UnityEngine;

/// <summary>
/// A UI button to open rate us window
/// </summary>
public class BDRateUs : ButtonDelegate
{
	/// <summary>
	/// The rating prompt is reached only when the network check passes. Offline clicks just show
	/// the warning.
	/// </summary>
	public override void OnClick()
	{
        // check for internet
        if( !BingoPop.Get().m_networkStatus.IsNetworkAvailable() )
        {
            OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!");
            return;
        }
		UniRate.Instance.RateIfNetworkAvailable();
	}
}

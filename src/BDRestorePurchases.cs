using UnityEngine;
using Velrilix.Library.IAP;

/// <summary>
/// A UI button that activates restore purchase functionality
/// </summary>
public class BDRestorePurchases : ButtonDelegate
{
	public override void OnClick()
	{
        // check for internet
        if( !BingoPop.Get().m_networkStatus.IsNetworkAvailable() )
        {
            OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!");
            return;
        }
        // No completion callback is passed, so this button does nothing after the restore request
        // finishes.
        BingoPop.Get().m_paymentProvider.RestorePurchases(null);
	}
}

using UnityEngine;
using System.Collections.Generic;
using Velrilix.Library.IAP;

public class BDShowStore : MonoBehaviour
{
    public StoreType storeType;

    public void ShowStore()
    {
        bool awardedPurchase = false;
        // Unclaimed purchases are granted before the store opens, and all of them are marked
        // claimed whether or not each grant succeeded.
        Dictionary<string, VelrilixPaymentProduct> purchases = BingoPop.Get().m_paymentProvider.GetUnclaimedPurchases();
        if( purchases.Count > 0 )
        {
            foreach( var purchase in purchases.Keys )
            {
                if( BingoPop.Get().userController.GiveUserPurchaseProducts( purchases[purchase].m_customPayload, "unclaimed_purchase", "store_open", purchases[purchase].m_currencyCost, purchases[purchase].m_currencyCode, purchases[purchase].m_transactionID, true ) )
                {
                    awardedPurchase = true;
                    if( BingoPop.Get().rewardWalletController != null )
                    {
                        BingoPop.Get().rewardWalletController.AnimateToRewardWallet( purchases[purchase].m_customPayload, true );
                    }
                }
            }
            BingoPop.Get().m_paymentProvider.ClaimPurchases( purchases );

            if( BingoPop.Get().lobbyController != null )
            {
                BingoPop.Get().lobbyController.lobbySceneController.UpdatePurchaseHudIcons( true );
            }
        }

        if( storeType == StoreType.Cash )
        {
            BingoPop.Get().lobbyController.ShowCashStore();
        }
        else if( storeType == StoreType.Tokens )
        {
            BingoPop.Get().lobbyController.ShowCherryStore();
        }
        else if (storeType == StoreType.General)
        {
            BingoPop.Get().lobbyController.ShowGeneralStore();
        }

        //this launches the store and doesn't immediately launch the generic window view, so we request the generic window view be launched after the store
        //presentation request. This presentation request may be invalid, but will be invalidated later if the store transaction fails and does not
        //give the user any rewards they were owed
        if (awardedPurchase)
        {
            GenericWindowView.ShowTransactionResult(VelrilixPurchaseResult.Claimed);
        }
    }
}

/*
 * Button delegate that moves a dauber list item through its buy flow. A click on an Owned item
 * activates it. A click on BuyCoins logs the start and moves the item to BuyConfirmation. A click
 * on BuyConfirmation either spends coins on the dauber or sends the player to buy more coins.
 * OnStateChanged keeps the button enabled and the background highlighted to match the item's
 * state, and OnConfirmButton lets a confirmation elsewhere make this item recompute a pending
 * confirmation.
 */
using UnityEngine;
using Velrilix.Library.IAP;

public class BDDauberListViewItem : ButtonDelegate
{
    public GameObject storeProductInterfaceObject;
    public DauberListViewItem item;
    
    private BPButton bpButton;

    /// <summary>
    /// These are the only states in which the button stays clickable; OnStateChanged disables it in
    /// every other state, such as Waiting or Active.
    /// </summary>
    readonly DauberListViewItem.State[] enabledStates = {
        DauberListViewItem.State.Owned,
        DauberListViewItem.State.BuyCoins,
        DauberListViewItem.State.BuyConfirmation
    };

    void Start()
    {
        bpButton = GetComponent<BPButton>();
    }

    public void OnConfirmButton(System.Object sender, System.Object key)
    {
        // The test compares the exact runtime type, so a sender of a subclass type such as
        // BDFragmentDauberListViewItem counts as another item even when it is this instance.
        if (sender.GetType() != typeof(BDDauberListViewItem) || (BDDauberListViewItem)sender != this)
        {
            if (item.state == DauberListViewItem.State.BuyConfirmation)
                item.UpdateState();
        }
    }

    public override void OnClick()
    {
        switch (item.state)
        {
            case DauberListViewItem.State.Owned:
                item.Activate();
                break;
            case DauberListViewItem.State.BuyCoins:
                IStoreProductView storeProductInterface = storeProductInterfaceObject.GetComponent(typeof(IStoreProductView)) as IStoreProductView;
                
                StoreLogger.LogStoreBuyStart("dauber_list_view_item", item.Dauber);
                
                // Buying takes two clicks: this first one only logs the start and asks for
                // confirmation, and the second one, handled below, spends the coins.
                item.SetState(DauberListViewItem.State.BuyConfirmation);
                break;
            case DauberListViewItem.State.BuyConfirmation:
                // With too few coins, the player is offered the impulse cash store for the
                // dauber's cost when online, or a not-enough-coins warning when offline, and the
                // item falls back to BuyCoins so the next click starts over.
                if (BingoPop.Get().Inventory.Coins < item.Dauber.cost)
                {
                    if (BingoPop.Get().m_networkStatus.IsNetworkAvailable())
                    {
                        int cost = (int)item.Dauber.cost;

                        BingoPop.Get().lobbyController.ShowImpulseCashStore(cost);

                    }
                    else
                        StoreDialogHelper.ShowNotEnoughCoinsWarning("BP#You do not have enough coins.\\nWould you like to buy more?");

                    item.SetState(DauberListViewItem.State.BuyCoins);
                }
                else
                {
                    // Waiting disables the button during the purchase; if the purchase fails, the
                    // state stays Waiting until UpdateState recomputes it.
                    item.SetState(DauberListViewItem.State.Waiting);

                    bool success = BingoPop.Get().userController.PurchaseItemWithVirtualCurrency(
                        item.Dauber.inventoryName, 1, "cash", (int)item.Dauber.cost, "shop", item.Dauber.inventoryName);
                    
                    if (success)
                    {
                        item.SetState(DauberListViewItem.State.Owned);
                    }

                    item.UpdateState();
                }
                break;
        }

        item.UpdateState();
    }

    /// <summary>
    /// Cancelled or failed purchases make the item recompute its state, while every result shows
    /// the transaction window and re-enables the button.
    /// </summary>
    void OnPurchaseComplete(VelrilixPurchaseResult result, VelrilixPaymentProduct product)
    {
        switch (result)
        {
            case VelrilixPurchaseResult.Cancelled:
            case VelrilixPurchaseResult.Failed:
                item.UpdateState();
                break;
        }

        GenericWindowView.ShowTransactionResult(result);
        bpButton.state = BPButton.State.Normal;
    }

    /// <summary>
    /// The button is Normal only for states listed in enabledStates, and the background is
    /// highlighted only while the dauber is Active.
    /// </summary>
    void OnStateChanged(System.Object sender, System.Object key, DauberListViewItem.State state, DauberListViewItem.State oldState)
    {
        bool disabled = false;
        foreach (var s in enabledStates)
        {
            if (s == state)
                disabled = true;
        }

        if (disabled)
        {
            bpButton.state = BPButton.State.Normal;
        }
        else
        {
            bpButton.state = BPButton.State.Disabled;
        }
        

        if (state == DauberListViewItem.State.Active)
        {
            item.backgroundImage.color = item.BackgroundSelected;
        }
        else
        {
            item.backgroundImage.color = item.BackgroundUnselected;
        }
    }

}

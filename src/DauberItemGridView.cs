/*
 * Store grid cell for a dauber item that picks its display state from inventory and store data and
 * turns clicks into activation or purchase steps. UpdateState ranks the cases: an owned dauber is
 * Active or Owned, then a "locked" currency, then cash, tokens or coins buy states, which leave a
 * pending buy confirmation alone. OnClick activates an Owned dauber, moves any buy state to
 * BuyConfirmation, and calls TryPurchase from a confirmation, then re-runs UpdateState.
 * SetViewVisuals spawns the dauber prefab and fills the price, and its load callback restores the
 * name and icon.
 */
using UnityEngine;

public class DauberItemGridView : StoreItemGridView
{
    public DauberItem dauberInventoryItem;

    public void Activate()
    {
        // The item is looked up on demand, so a click before any state refresh first tries
        // UpdateState to resolve it from inventory by its inventory name.
        if( dauberInventoryItem == null )
        {
            UpdateState();
        }
        
        if( dauberInventoryItem == null )
        {
            Debug.Log("Error dauber item not found");
            return;
        }
        
        dauberInventoryItem.ActivateDauber();
    }
    
    public override void UpdateState()
    {
        if( dauberInventoryItem == null )
        {
            dauberInventoryItem = BingoPop.Get().Inventory.GetItem<DauberItem>( storeItemData.inventoryName );
        }

        // Ownership wins over every price branch: any quantity above zero means Active or Owned,
        // whatever currency the store data names.
        if( dauberInventoryItem != null && BingoPop.Get().Inventory.QuantityOfItem( dauberInventoryItem.m_reference ) > 0 )
        {
            if( dauberInventoryItem.IsActiveDauber() )
            {
                SetState( State.Active );
            }
            else
            {
                SetState( State.Owned );
            }
        }
        else if (storeItemData.currency == "locked")
        {
            SetState( State.Locked );
        }
        else if( state != State.BuyConfirmation && !string.IsNullOrEmpty( storeItemData.vendorProductId ) )
        {
            SetState( State.BuyCash );
        }
        else if( state != State.BuyConfirmation && storeItemData.currency == "tokens" )
        {
            SetState( State.BuyTokens );
        }
        else if (state != State.BuyConfirmation)
        {
            SetState(State.BuyCoins);
        }
    }

    protected override void SetViewVisuals()
    {
        nameText.SetText( "BP#Loading...", true );

        DauberStyle style = BingoPop.Get().dauberController.GetStyleByName( storeItemData.inventoryName, false );

        // The static icon stays hidden until the spawned dauber prefab reports through
        // onItemLoaded that it has loaded.
        Icon.enabled = false;
        GameObject dauber = GameObject.Instantiate<GameObject>( Resources.Load<GameObject>( style.m_DauberPrefab ) );
        dauber.transform.SetParent( Icon.transform, false );
        dauber.GetComponent<DauberView>().Setup( style, onItemLoaded );

        if( !string.IsNullOrEmpty( storeItemData.vendorProductId ) )
        {
            realMoneyCost.SetText( BingoPop.Get().m_paymentProvider.GetFormattedPrice( storeItemData.vendorProductId ), true );
        }
        else if( storeItemData.currency == "tokens" )
        {
            // Costs of 1,000,000 and above are abbreviated with two decimals and smaller ones with
            // none; both pass the same 100000 threshold argument.
            if( storeItemData.cost >= 1000000 )
            {
                cherryCost.SetText( TextHelper.AbbreviateWithThousandsThreshold( storeItemData.cost, 100000, 2), false );
            }
            else
            {
                cherryCost.SetText( TextHelper.AbbreviateWithThousandsThreshold( storeItemData.cost, 100000, 0), false );
            }
        }
        else
        {
            if( storeItemData.cost >= 1000000 )
            {
                coinCost.SetText( TextHelper.AbbreviateWithThousandsThreshold( storeItemData.cost, 100000, 2), false );
            }
            else
            {
                coinCost.SetText( TextHelper.AbbreviateWithThousandsThreshold( storeItemData.cost, 100000, 0), false );
            }
        }
    }

    void onItemLoaded()
    {
        nameText.SetText( storeItemData.GetName( true ) );
        Icon.gameObject.SetActive( true );

        // Re-runs UpdateState now that the visuals exist, so the state matches inventory at load
        // time.
        UpdateState();
    }

    public void Update()
    {
        if( dauberInventoryItem != null )
        {
            bool isActive = dauberInventoryItem.IsActiveDauber();
            // Only this one transition is polled each frame; becoming active is picked up by
            // UpdateState instead.
            if( state == State.Active && isActive == false )
            {
                SetState( State.Owned );
            }
        }
    }
    
    public override void OnClick()
    {
        switch( state )
        {
            case State.Owned:
            {
                Activate();
                break;
            }

            case State.BuyCoins:
            case State.BuyTokens:
            case State.BuyCash:
            {
                StoreLogger.LogStoreBuyStart( "dauber_list_view_item", storeItemData );
                SetState( State.BuyConfirmation );
                break;
            }
            
            case State.BuyConfirmation:
            {
                TryPurchase();
                break;
            }
        }

        // Runs after every case, so an activation or purchase shows at once; after entering
        // BuyConfirmation the guarded branches leave that state in place.
        UpdateState();
    }
}

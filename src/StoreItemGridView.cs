/*
 * Shows one store item and drives its purchase flow through a State value. Start renders the cost
 * and begins an asynchronous icon load, and its callback sets the name and calls UpdateState. A
 * first click moves a buyable item to BuyConfirmation and a second click calls TryPurchase. Every
 * SetState notifies each entry in watchers, so the watcher objects show or hide by state.
 * storeItemData must be set through SetViewProductData before Start, because SetViewVisuals reads
 * it at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Bingo.ReferenceData;
using Bingo;
using Velrilix.Library.Animation;
using Velrilix.Library.IAP;

public class StoreItemGridView : MonoBehaviour 
{ 
	public Color BackgroundUnselected;
	public Color BackgroundSelected;
	public Image background;

	public BPText nameText;
	public BPText coinCost;
	public BPText cherryCost;
    public BPText realMoneyCost;
	
	public State state;

	public List<StoreListViewStateWatcher> watchers;

	public Bingo.ReferenceData.StoreItem storeItemData { protected get; set; }
	
	public Image Icon;

	public enum State
	{
		Owned = 0,
		Active = 1,
		BuyCoins = 2,
		BuyTokens = 3,
		BuyConfirmation = 4,
		BuyCash = 5,
		Waiting = 6, //waiting for something to return
		Locked = 7
	}

    public void Start()
    {
        SetViewVisuals();
    }

    public void SetViewProductData(Bingo.ReferenceData.StoreItem data)
    {
        storeItemData = data;
    }

    public Bingo.ReferenceData.StoreItem GetViewProductData()
    {
        return storeItemData;
    }

    /// <summary>
    /// Owned wins over everything; after that come "locked" currency, then a vendor product id
    /// (BuyCash), then "tokens", then coins. The buy branches are skipped while in BuyConfirmation,
    /// so a refresh keeps a pending confirmation in place.
    /// </summary>
    public virtual void UpdateState()
    {
        // check if this item has been owned, or bought
        if (BingoPop.Get().Inventory.QuantityOfItem(storeItemData.inventoryName) > 0) {
			SetState (State.Owned);
        } else {
			if(storeItemData.currency == "locked") {
				SetState(State.Locked);
			} else if (state != State.BuyConfirmation && !String.IsNullOrEmpty(storeItemData.vendorProductId)) {
                SetState(State.BuyCash);
            } else if (state != State.BuyConfirmation && storeItemData.currency == "tokens") {
                SetState(State.BuyTokens);
            } else if (state != State.BuyConfirmation)
            {
                SetState(State.BuyCoins);
            }
        }
    }
	
	/// <summary>
	/// The previous state is captured before it is overwritten so each watcher can compare old and
	/// new. Watchers are called even when the state does not change.
	/// </summary>
	public void SetState(State state)
	{
		State oldState = this.state;
		this.state = state;
		
		foreach(StoreListViewStateWatcher watcher in watchers) {
			watcher.OnStateChanged(state, oldState);
		}
	}
	
    protected virtual void SetViewVisuals()
    {
        // This placeholder stays until the sprite callback replaces it with the item's real name.
        nameText.SetText("BP#Loading...");

        // Set the correct icon / button label
		if(!String.IsNullOrEmpty(storeItemData.vendorProductId)) {
			realMoneyCost.SetText( BingoPop.Get().m_paymentProvider.GetFormattedPrice(storeItemData.vendorProductId) );
		}
        else if (storeItemData.currency == "tokens")
        {
            // Costs of one million or more get two decimals in their abbreviation and smaller
            // costs get none. The same pattern is used for the coin label below.
            if(storeItemData.cost >= 1e6f)
                cherryCost.SetText(TextHelper.AbbreviateWithThousandsThreshold(storeItemData.cost, 100000, 2), false, false);
            else
                cherryCost.SetText(TextHelper.AbbreviateWithThousandsThreshold(storeItemData.cost, 100000, 0), false, false);
        }
        else
        {
            if(storeItemData.cost >= 1e6f)
                coinCost.SetText(TextHelper.AbbreviateWithThousandsThreshold(storeItemData.cost, 100000, 2), false, false);
            else
                coinCost.SetText(TextHelper.AbbreviateWithThousandsThreshold(storeItemData.cost, 100000, 0), false, false);
        }
        // set image & name
        var rewardGroup = BingoPop.Get().m_rewardGroups.GetRewardGroup(storeItemData.rewardGroupName);
        // An empty reward group yields an empty sprite path. The icon is activated and assigned
        // only on a successful load, but the name and state are refreshed either way.
        string sprite = rewardGroup.Rewards.Count > 0 ? InventoryHelper.GetInventoryItemSpritePath(rewardGroup.Rewards[0].ItemName) : string.Empty;
        BingoPop.Get().Resources.LoadSprite(sprite, (success, loadedSprite) =>
            {
				if(success) {
                    Icon.gameObject.SetActive(true);
					Icon.sprite = loadedSprite;
				}
				
				nameText.SetText( storeItemData.GetName(true), false, false );

                UpdateState();
            });
    }
	
	public virtual void OnClick()
	{
		// Owned, Active, Locked and Waiting do nothing here. Only a click while in BuyConfirmation
		// calls TryPurchase.
		switch(state) {
		case State.Owned:
			break;
		case State.BuyCoins:
		case State.BuyTokens:
        case State.BuyCash:
			// Show confirmation button
			SetState(State.BuyConfirmation);
			break;
		case State.BuyConfirmation:
			// Purchase item
			TryPurchase();
			break;
		default:
			break;
		}
		
		// A real-money purchase leaves the view in Waiting, and skipping UpdateState keeps that
		// state until OnPurchaseComplete.
		if (state != State.Waiting) {
			UpdateState();
		}
	}

    /// <summary>
    /// "cash" compares Coins with cost and "tokens" compares Tokens with cost. When short it opens
    /// the matching impulse store with the cost; otherwise it buys one unit directly. Any other
    /// currency that has a vendor product id goes through the payment provider.
    /// </summary>
    protected void TryPurchase()
    {
        // check how we should be purchasing this item..
        if (storeItemData.currency == "cash")
        {
            // can we afford it?
            if (BingoPop.Get().Inventory.Coins < storeItemData.cost)
            {
                int coinsNeeded = (int)storeItemData.cost;
                
				BingoPop.Get().lobbyController.ShowImpulseCashStore(coinsNeeded);
            }
            else
            {
                SetState(State.Waiting);

                bool result = BingoPop.Get().userController.PurchaseItemWithVirtualCurrency(storeItemData.inventoryName, 1, "cash", (int)storeItemData.cost, "shop", storeItemData.inventoryName);
                // This moves the view out of Waiting, to Owned once inventory holds the item or
                // back to its buy state.
                UpdateState();
            }
        }
        else if (storeItemData.currency == "tokens")
        {
            // can we afford it? 
            if (BingoPop.Get().Inventory.Tokens < storeItemData.cost)
            {
                int tokensNeeded = (int)storeItemData.cost;
                
				BingoPop.Get().lobbyController.ShowImpulseCherryStore(tokensNeeded);
            }
            else
            {
                SetState(State.Waiting);
                bool result = BingoPop.Get().userController.PurchaseItemWithVirtualCurrency(storeItemData.inventoryName, 1, "tokens", (int)storeItemData.cost, "shop", storeItemData.inventoryName);
                UpdateState();
            }
        }
        else if (!string.IsNullOrEmpty(storeItemData.vendorProductId))
        {
            // REAL MONEY PURCHASE FLOW
            SetState(State.Waiting);

            // Use the BingoPop legacy purchase method which will
            // try and route us to the correct transactionAwaitingWindow if there was a failure,
            // or perform additional logic (like showing purchase failed) if no window was provided
            GenericWindowView purchasePendingWindow = GenericWindowView.ShowTransactionResult(VelrilixPurchaseResult.Started);

            // The pending window from ShowTransactionResult(Started) is hidden in the callback
            // before the final result is shown.
            BingoPop.Get().m_paymentProvider.BingoLegacyPurchase(storeItemData.vendorProductId, storeItemData.rewardGroupName, (result, product) =>
                {
                    if(purchasePendingWindow != null)
                    {
                        purchasePendingWindow.Hide(0);
                    }

                    OnPurchaseComplete(result, product);
                });
        }
    }

    /// <summary>
    /// Called when we are done..
    /// </summary>
    void OnPurchaseComplete(VelrilixPurchaseResult result, VelrilixPaymentProduct product)
    {
        // Exceptions from showing the result, logging or the wallet animation are logged, so
        // UpdateState still runs and the view leaves Waiting.
        try
        {
            GenericWindowView.ShowTransactionResult(result);
            
			StoreLogger.LogStoreBuyComplete("purchase_product", result == VelrilixPurchaseResult.Success, storeItemData, string.Empty);

            if (result == VelrilixPurchaseResult.Success)
            {
                if (BingoPop.Get().rewardWalletController != null) {
                    // The product's custom payload feeds the reward wallet animation, and this
                    // runs only when a wallet controller exists.
                    BingoPop.Get().rewardWalletController.AnimateToRewardWallet(product.m_customPayload);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("OnPurchaseComplete Exception");
            Debug.LogException(ex);
        }

        UpdateState();
    }
}

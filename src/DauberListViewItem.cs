/*
 * A store row for one dauber. data holds the StoreItem; Start builds the visuals through SetDauber
 * and then derives the row State from the inventory. SetState sends the new and old state to every
 * DauberListViewStateWatcher under the row, including inactive ones, and each watcher shows or
 * hides its own object. Update moves Active back to Owned once the dauber is no longer the active
 * one.
 */
using UnityEngine;
using UnityEngine.UI;
using Bingo.ReferenceData;

public class DauberListViewItem : MonoBehaviour, IStoreProductView
{
    public enum State
    {
        Owned,
        Active,
        BuyCoins,
        BuyConfirmation,
        BuyCash,
        Waiting,
        Locked,
        BuildingFragments,
    }
    public enum KV
    {
        State,
    }

    public State state;
    public Color BackgroundUnselected;
    public Color BackgroundSelected;
    public Image background;
    public BPText nameText;
    public GameObject daubAnchor;
    public DauberItem dauberInventoryItem;

    /// <summary>
    /// Subclasses clear this to skip creating the dauber-style prefab in SetDauber.
    /// </summary>
    protected bool usesDauberStyleDauberPrefab = true;

    public static string StoreBuyConfirmEvent = "store_confirm_button";

    public StoreItem Dauber
    {
        get
        {
            return this.data as StoreItem;
        }
    }

    public Image backgroundImage
    {
        get
        {
            return background;
        }
    }

    /// <summary>
    /// The setter is public and the getter protected, so the owning list sets the value and only
    /// the row and subclasses read it.
    /// </summary>
    public int index
    {
        protected get;
        set;
    }

    public object data
    {
        protected get;
        set;
    }

    public object parent
    {
        protected get;
        set;
    }

    public StoreItem GetViewProductData()
    {
        return this.Dauber;
    }

    public virtual void Start()
    {
        this.SetDauber();

        UpdateState();
    }

    /// <summary>
    /// The inventory item is looked up lazily through UpdateState; if it is still missing, a
    /// warning is logged and nothing is activated.
    /// </summary>
    public void Activate()
    {
        if (dauberInventoryItem == null)
        {
            UpdateState();
        }

        if (dauberInventoryItem == null) {
            Debug.LogWarning("Error dauber item not found");
            return;
        }

        dauberInventoryItem.ActivateDauber();
    }

    /// <summary>
    /// Each axis multiplies the sprite bounds by the image's scale and its parent's scale; for
    /// example, a width of 2 with scales 0.5 and 2 gives 2. A sprite must be assigned.
    /// </summary>
    public Vector2 GetSize()
    {
        return new Vector2(
            backgroundImage.sprite.bounds.size.x * backgroundImage.transform.localScale.x * backgroundImage.transform.parent.localScale.x,
            backgroundImage.sprite.bounds.size.y * backgroundImage.transform.localScale.y * backgroundImage.transform.parent.localScale.y);
    }

    public virtual void UpdateState()
    {
        if ( dauberInventoryItem == null)
        {
            // Cached after the first lookup; the as-cast yields null if the item is missing or is
            // not a DauberItem.
            dauberInventoryItem = BingoPop.Get().Inventory.GetItem(Dauber.inventoryName) as DauberItem;
        }

        // Owning at least one wins (Active when it is the current dauber, otherwise Owned), then
        // Locked, then BuyCoins.
        if (dauberInventoryItem != null && dauberInventoryItem.Quantity > 0)
        {
            if (dauberInventoryItem.IsActiveDauber())
            {
                SetState(State.Active);
            }
            else
            {
                SetState(State.Owned);
            }
        }
        else if (Dauber.currency == "locked")
        {
            SetState(State.Locked);
        }
        // If we are in the confirmation state, don't change to a BUY state
        else if (state != State.BuyConfirmation)
        {
            // UpdateState only ever picks Active, Owned, Locked or BuyCoins; any other state has
            // to be set directly through SetState.
            SetState(State.BuyCoins);
        }
    }

    public void SetState(State state)
    {
        // The previous state is captured before it is overwritten, because watchers compare the
        // two.
        State oldState = this.state;
        this.state = state;

        // true includes inactive children, which matters because watchers deactivate themselves
        // when hidden.
        DauberListViewStateWatcher[] dauberListViewStateWatchers = this.gameObject.GetComponentsInChildren<DauberListViewStateWatcher>(true);
        if (dauberListViewStateWatchers == null)
        {
            return;
        }
        foreach (DauberListViewStateWatcher dauberStateView in dauberListViewStateWatchers)
        {
            dauberStateView.OnStateChanged(state, oldState);
        }
    }

    protected virtual void SetDauber()
    {
        this.nameText.SetText(Dauber.GetName());
        DauberStyle dauberStyle = BingoPop.Get().dauberController.GetStyleByName(Dauber.inventoryName);

        if (usesDauberStyleDauberPrefab)
        {
            // The style's prefab is created under daubAnchor and set up with that style and null.
            GameObject dauber_go = (GameObject)Instantiate(Resources.Load<GameObject>(dauberStyle.m_DauberPrefab));
            dauber_go.transform.SetParent(this.daubAnchor.transform, false);
            dauber_go.GetComponent<DauberView>().Setup(dauberStyle, null);
        }
    }

    /// <summary>
    /// Only demotes Active to Owned; becoming Active again requires UpdateState.
    /// </summary>
    public void Update()
    {
        if(dauberInventoryItem != null)
        {
            var isActive = dauberInventoryItem.IsActiveDauber();

            if(state == State.Active && !isActive)
            {
                SetState(State.Owned);
            }
        } 
    }
}

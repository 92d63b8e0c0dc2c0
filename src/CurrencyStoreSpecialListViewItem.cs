/*
 * Fills a special store row with a cost that reads FREE at zero, an icon and header that change
 * for video-ad products, and the base quantity without bonus. Start fills the row and then passes
 * the product type to the BDWatchVideoAd component on the same object, so that component must be
 * present and data must hold a StoreItem before Start.
 */
using UnityEngine;
using UnityEngine.UI;
using Bingo.ReferenceData;

public class CurrencyStoreSpecialListViewItem : ListViewItem
{
    public BPButton button;
    public BPText cost;
    public BPText quantity;
    public BPDynamicImage icon;
    public BPButton smallButton;
    public BPText header;
    
    public StoreItem Product
    {
        get
        {
            return this.data as StoreItem;
        }
    }

    public virtual void Start()
    {
        this.SetProduct();
        this.GetComponent<BDWatchVideoAd>().SetProductType(Product.productType);
    }

    public override Vector2 GetSize()
    {
        return this.button.GetRectTransform().rect.size;
    }

    /// <summary>
    /// Only Disabled is copied across; any other state leaves the small button as it was.
    /// </summary>
    private void OnButtonStateChange(object sender, object key, BPButton.State value, BPButton.State oldValue)
    {
        if (value == BPButton.State.Disabled)
        {
            this.smallButton.state = BPButton.State.Disabled;
        }
    }

    private void SetProduct()
    {
        if (this.Product != null)
        {
            // A cost of zero shows the BP#FREE key with the second argument true, and any other
            // cost shows the plain number.
            if (this.Product.cost == 0)
            {
                this.cost.SetText("BP#FREE", true, false);
            }
            else
            {
                this.cost.SetText(this.Product.cost.ToString(), false, false);
            }

            // Products paid for with "video" take their icon from the SlotMachine folder and get a
            // WATCH AD header; all others use the Products folder.
            if (Product.currency == "video")
            {
                this.icon.image.sprite = Resources.Load<Sprite>("Sprites/Icons/SlotMachine/" + this.Product.imageName);
                this.header.SetText("BP#WATCH AD", true, false);
            }
            else
            {
                this.icon.image.sprite = Resources.Load<Sprite>("Sprites/Icons/Products/" + this.Product.imageName);
            }
            // The bonus is not added here, unlike the regular currency row.
            this.quantity.SetText(TextHelper.AbbreviateQuantityWhenPossible(this.Product.quantity), false, false);
        }
    }
}

/*
 * Fills one currency-pack row in the store list with the price, the total amount (base quantity
 * plus bonus), the product icon, an optional badge, and an amount scaled by the parent store's
 * purchase scale. Start calls SetProduct once, and SetProduct reads the StoreItem from the row's
 * data. For Cherry and Coin products the parent CurrencyStoreView must already hold scaleData,
 * which its Setup loads, because the multiplier is read from it. OnButtonStateChange copies the
 * main button's disabled state onto the small button.
 */
using UnityEngine;
using UnityEngine.UI;
using Bingo.ReferenceData;


public class CurrencyStoreListViewItem : ListViewItem
{
    public BPButton button;
    public BPText cost;
    public BPText quantity;
    public BPDynamicImage icon;
    public Image banner;
    public BPUIButton smallButton;
    public BPText bannerText;
    public GameObject bonus;
    public GameObject strikeThrough;
    public GameObject bonusQuanitity;
    public Sprite PurpleBadge;
    public Sprite GreenBadge;
    public Sprite RedBadge;
    public CurrencyStoreView currencyParent;

    public StoreItem Product
    {
        get
        {
            // Null when data is missing or is not a StoreItem; SetProduct then leaves the row
            // untouched.
            return this.data as StoreItem;
        }
    }

    public virtual void Start()
    {
        this.SetProduct();
    }

    public override Vector2 GetSize()
    {
        return this.button.GetRectTransform().rect.size;
    }

    /// <summary>
    /// Disabled makes the small button non-interactable, and every other state makes it
    /// interactable again.
    /// </summary>
    private void OnButtonStateChange(object sender, object key, BPButton.State value, BPButton.State oldValue)
    {
        if (value == BPButton.State.Disabled)
        {
            this.smallButton.interactable = false;
        }
        else
        {
            this.smallButton.interactable = true;
        }
    }

    private void SetProduct()
    {
        if (this.Product != null)
        {
            this.cost.SetText(this.Product.formattedPrice, false, false);
            // Both branches show quantity plus bonus, so 1000 + 200 shows 1200; Cherry amounts may
            // be abbreviated, while other types get thousands spacing.
            if (this.Product.productType == RDStoreItem.ProductType.Cherry)
                this.quantity.SetText(TextHelper.AbbreviateQuantityWhenPossible(this.Product.quantity + this.Product.bonus), false, false);
            else
                this.quantity.SetText(TextHelper.AddSpaceToThousands(this.Product.quantity + this.Product.bonus), false, false);
            this.icon.image.sprite = Resources.Load<Sprite>("Sprites/Icons/Products/" + this.Product.imageName);

            // The untranslated banner text (false) decides visibility; a null or empty text hides
            // the badge, otherwise SetBannerType styles it.
            if (string.IsNullOrEmpty(BingoPop.Get().stores.GetBannerText(this.Product, false)))
            {
                banner.gameObject.SetActive(false);
            }
            else
            {
                banner.gameObject.SetActive(true);
                SetBannerType(BingoPop.Get().stores.GetBannerText(this.Product, false));
            }

            // Falls back to the list parent, which must be a CurrencyStoreView or the cast throws.
            if (this.currencyParent == null)
                this.currencyParent = (CurrencyStoreView)this.parent;

            // Only Cherry ("tokens") and Coin ("cash") read a multiplier; every other product type
            // keeps 1.
            float multiplier = 1f;
            if (Product.productType == RDStoreItem.ProductType.Cherry)
            {
                multiplier = currencyParent.scaleData.GetMultiplier("tokens");
            }
            else if (Product.productType == RDStoreItem.ProductType.Coin)
            {
                multiplier = currencyParent.scaleData.GetMultiplier("cash");
            }

            strikeThrough.SetActive(true);

            // With no scaling, both the strike-through and the original amount are hidden, so only
            // the bonusQuanitity text remains, showing the unscaled total.
            if (multiplier == 1f)
            {
                strikeThrough.SetActive(false);
                quantity.gameObject.SetActive(false);
            }

            // Scaled total, rounded: quantity 1000 and bonus 200 at multiplier 1.5 gives 1800.
            int newValue = Mathf.RoundToInt((Product.quantity + Product.bonus) * multiplier);
            bonusQuanitity.GetComponent<BPText>().SetText(TextHelper.AddSpaceToThousands(newValue), false, false);
            bonusQuanitity.SetActive(true);
            
            // Runs only when the parent has hasScaledPurchases false; CurrencyStoreView.Setup sets
            // it to true.
            if (Product.bonus > 0 && currencyParent != null && !currencyParent.hasScaledPurchases)
            {
                // Bonus as a percentage of the base quantity: a bonus of 250 on 1000 gives 25,
                // shown as "25% FREE!".
                int bonusPercent = Mathf.RoundToInt(((float)Product.bonus / (float)Product.quantity) * 100);
                bannerText.SetText(string.Format(LM.TextRoman("BP#{0}% FREE!"), bonusPercent.ToString()), false, false);
               
               // Moves the text 10 units left, but only while the badge is visible.
               if (banner.gameObject.activeSelf)
                {
                    this.bannerText.GetRectTransform().localPosition = new Vector3(-10f, 0f, 0f);
                }
            }
        }
    }

    /// <summary>
    /// Matches the untranslated banner text against three fixed labels to pick the badge sprite and
    /// text outline colour; any other text keeps the sprite and outline already on the prefab.
    /// </summary>
    private void SetBannerType(string bannerType)
    {
        string bannerName = "Sprites/LobbyView/Store/OfferBadgeRed";

        BPText tmpText = this.banner.GetComponentInChildren<BPText>();
      
        switch (bannerType)
        {
            case "Most Popular!":
                tmpText.OutlineColor = BPColor.BPColors.BlueOutline;
                this.banner.sprite = PurpleBadge;
                break;

            case "Best Value!":
                tmpText.OutlineColor = BPColor.BPColors.GreenOutline;
                this.banner.sprite = GreenBadge;
                break;

            case "Featured":
                tmpText.OutlineColor = BPColor.BPColors.RedOutline;
                this.banner.sprite = RedBadge;
                break;

            default:
                break;
        }
        // The label shown is the translated text (true), while the switch above matched the
        // untranslated one.
        tmpText.SetText(BingoPop.Get().stores.GetBannerText(this.Product, true), false, false);
    }
}

/*
 * Product cell for the fancy sale window. After the base setup, it falls back to built-in cherry
 * or coin sprites by item name, shows or hides the badge, and writes the quantity and display
 * name.
 */
using Velrilix.Framework.Casual.Sales;
using Velrilix.Library.Web;

public class FancyProductView : BaseProductView
{
	public UnityEngine.GameObject badgeGameObject;

	public BPText badgeTop;
	public BPText badgeBottom;

    public BPText quantityText;
    public BPText displayNameText;

    public UnityEngine.Sprite cherryImage;
    public UnityEngine.Sprite coinImage;

	public override void Initialize(Product product, VelrilixImageCacher imageCacher)
	{
		base.Initialize(product, imageCacher);

		// Applies only when no image source is given; item names other than tokens and cash leave
		// the sprite as it is.
		if (m_product.ItemImageSourceType == ImageSourceType.None)
		{
			switch (product.ItemName)
			{
				case "tokens":
					itemImage.sprite = cherryImage;
					break;
				case "cash":
					itemImage.sprite = coinImage;
					break;
			}
		}

		if (m_product.ShowsBadge)
		{
			this.badgeTop.SetText(product.GetDisplayText(ProductDisplayTextType.BadgeTop));
			this.badgeBottom.SetText(product.GetDisplayText(ProductDisplayTextType.BadgeBottom));
				
			this.badgeGameObject.SetActive(true);
		}
		else
		{
			this.badgeGameObject.SetActive(false);
		}	

		this.quantityText.SetText(m_product.GetPurchaseScaledQuantity().ToString());
	    this.displayNameText.SetText(m_product.GetQuantityAdjustedDisplayName());
	}
}

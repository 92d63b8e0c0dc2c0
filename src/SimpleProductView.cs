/*
 * Shows one product inside a sale: the optional badge texts, the quantity and the display name.
 * Either text's font shrinks to 24 when its string is longer than 11 characters.
 */
using Velrilix.Framework.Casual.Sales;
using Velrilix.Library.Web;
using UnityEngine;
using UnityEngine.UI;

public class SimpleProductView : BaseProductView
{
    public GameObject badgeGameObject;
    public BPText badgeTop;
    public BPText badgeBottom;
    public BPText quantityText;
    public BPText displayNameText;

    public override void Initialize(Product product, VelrilixImageCacher imageCacher)
    {
        base.Initialize(product, imageCacher);
        if (m_product.ShowsBadge)
        {
            badgeTop.SetText(product.GetDisplayText(ProductDisplayTextType.BadgeTop));
            badgeBottom.SetText(product.GetDisplayText(ProductDisplayTextType.BadgeBottom));
            badgeGameObject.SetActive(true);
        }
        else
        {
            badgeGameObject.SetActive(false);
        }

        // For example, a quantity whose string is 12 characters long gets the smaller font, while
        // an 11-character one keeps the prefab's size.
        if (m_product.GetPurchaseScaledQuantity().ToString().Length > 11)
        {
            quantityText.GetComponent<Text>().fontSize = 24;
        }

        if(m_product.GetQuantityAdjustedDisplayName().Length > 11)
        {
            displayNameText.GetComponent<Text>().fontSize = 24;
        }
        quantityText.SetText(m_product.GetPurchaseScaledQuantity().ToString());
        displayNameText.SetText(m_product.GetQuantityAdjustedDisplayName());
    }
}

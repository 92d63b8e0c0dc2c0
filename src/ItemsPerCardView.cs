/*
 * Shows one inventory item type's count per card. A fader covers the display when the count is
 * zero, and the count label is rewritten only when its text differs. The name label reads the item
 * name plus " Per Card", and the icon sprite loads through BingoPop's resources with a callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemsPerCardView : MonoBehaviour
{
    [SerializeField] public Image itemIcon;
    [SerializeField] public BPText itemNameLabel;
    [SerializeField] public BPText itemCountLabel;
    [SerializeField] public GameObject itemFader;

    public void UpdateItemDisplay(string itemType, int itemsPerCard)
    {
        // Resetting before the check makes the fader reflect only this call's count. A nonzero
        // count clears a fader left on by an earlier zero.
        itemFader.SetActive(false);
        if (itemsPerCard == 0)
        {
            itemFader.SetActive(true);
        }

        // Comparing with the current text skips SetText when the number is unchanged.
        if (itemCountLabel != null && itemsPerCard.ToString() != itemCountLabel.GetTextComponent().text)
        {
            itemCountLabel.SetText(itemsPerCard.ToString(), false, true);
        }

        if ( itemNameLabel != null )
        {
            string itemName = InventoryHelper.GetInventoryItemName(itemType, 2);
            itemNameLabel.SetText(itemName + " Per Card", false, false);
        }

        SetSprite( InventoryHelper.GetInventoryItemSpritePath( itemType, false ) );
    }

    private void SetSprite( string imagePath )
    {
        if ( itemIcon == null )
            return;

        BingoPop.Get().Resources.LoadSprite(imagePath, ( bool success, Sprite sprite )  => 
            {
                if ( success )
                {
                    itemIcon.sprite = sprite;
                }
                else
                {
                    // On a failed load, the icon becomes fully transparent instead of keeping its
                    // old sprite. A later successful load only assigns the sprite, so this alpha
                    // stays.
                    itemIcon.color = new UnityEngine.Color(0f, 0f, 0f, 0f);
                }
            });
    }
}

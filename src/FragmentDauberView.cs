/*
 * Draws a fragment dauber's sprite in three layers: a greyed base, a fill image that shows
 * progress, and an effect layer. Initialize looks up the inventory and catalogue entries, sets the
 * fill from the last-seen progress right away, and then loads the sprite asynchronously into all
 * three layers. SetFillAmount either sets the fill directly or animates it, and it always records
 * the target.
 */
using System;
using Bingo.ReferenceData;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Library.Animation;

public class FragmentDauberView : MonoBehaviour
{
    public Image dauberGreyedImage;
    public Image dauberImage;
    public Image dauberEffect;
    public float m_currentFillAmount;
    public static string prefab = "Prefabs/LobbyView/Store/FragmentDauberView";
    private DauberItem m_inventoryItem;
    private RDDauberItem m_catalogueItem;
    private float m_animateSpeed = 3;

    public void Initialize(string inventoryRef)
    {
        var inventory = BingoPop.Get().Inventory;
        m_inventoryItem = inventory.GetItem(inventoryRef) as DauberItem;
        m_catalogueItem = BingoPop.Get().Catalogs.GetDauberItem(inventoryRef);
        float fillAmount = DauberItem.LastSeenQuantity(m_inventoryItem);
        SetFillAmount(fillAmount, false, null);

        Action<bool, Sprite> loadSpriteCompletion = (success, sprite) =>
        {
            if(success)
            {
                this.dauberGreyedImage.sprite = sprite;
                // _DesatAmount is set to 0.75 on the greyed layer and to 1 on the effect layer,
                // while the fill layer gets the plain sprite.
                this.dauberGreyedImage.material.SetFloat("_DesatAmount", 3f / 4f);
                this.dauberImage.sprite = sprite;
                this.dauberEffect.sprite = sprite;
                this.dauberEffect.material.SetFloat("_DesatAmount", 1f);
            }
            else
            {
                // When the load fails, the greyed and fill layers are hidden and the effect layer
                // is left as is.
                this.dauberGreyedImage.gameObject.SetActive(false);
                this.dauberImage.gameObject.SetActive(false);
            }
        };

        BingoPop.Get().Resources.LoadSprite(InventoryHelper.GetInventoryItemSpritePath(inventoryRef), loadSpriteCompletion, true);
    }

    public void SetFillAmount(float fillAmount, bool animated, Action animatedCompletion)
    {
        if (animated && fillAmount != m_currentFillAmount)
        {
            // The third argument is sqrt(3 × change); a change from 0.25 to 1.0 gives sqrt(2.25) =
            // 1.5.
            VelrilixAnim.Get().FillImage(this.dauberImage, fillAmount, Mathf.Sqrt(m_animateSpeed * (fillAmount - m_currentFillAmount)), animatedCompletion);
        }
        else
        {
            this.dauberImage.fillAmount = fillAmount;
        }
        // Recorded even while animating, so the next call measures its change from this target.
        m_currentFillAmount = fillAmount;
    }
}

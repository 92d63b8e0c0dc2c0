/*
 * Switches the shop icon between its default look and an event look. Awake saves the prefab's
 * sprite. UpdateWithData takes the first active collection that has a fragment dauber, and acts
 * only when that dauber reference differs from the one shown last: it either restores the default
 * or loads the event icons and starts the timer.
 */
using Velrilix.Framework.Casual.Events.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopEventView : MonoBehaviour
{
    private string m_DauberRef;
    public Image m_shopIcon;
    public Image m_dauberIcon;
    public Text m_bottomText;
    public HudTimer m_hudTimer;
    private Sprite m_defaultShopIcon;

    public void Awake()
    {
        this.m_defaultShopIcon = this.m_shopIcon.sprite;
    }

    public void UpdateWithData()
    {
        List<CollectionEvent> collections = BingoPop.Get().m_collectionEvents.FindAllActiveCollectionsWithFragmentDaubers();
        // With no such collection the reference stays null, which leads to the default look.
        string newDauberRef = null;
        if (collections.Count > 0)
        {
            newDauberRef = collections[0].foundFragmentDauber;
        }

        DateTime utcNow = BingoPop.Get().m_time.UtcNow();
        // Repeated calls with the same reference do nothing, so the timer is not restarted.
        if (newDauberRef != m_DauberRef)
        {
            m_DauberRef = newDauberRef;
            if (m_DauberRef == null)
            {
                SetShopBackToDefault();
            }
            else
            {
                InitializeShopIconWithItem(m_DauberRef);
                // The timer counts toward that collection's distributorEnd.
                this.m_hudTimer.Initialize(collections[0].distributorEnd, true, string.Empty);
            }
        }
    }

    /// <summary>
    /// Clears the dauber icon and text and restores the sprite saved in Awake.
    /// </summary>
    private void SetShopBackToDefault()
    {
        this.m_dauberIcon.sprite = null;
        this.m_dauberIcon.gameObject.SetActive(false);
        this.m_bottomText.text = string.Empty;
        this.m_bottomText.gameObject.SetActive(false);
        this.m_shopIcon.sprite = this.m_defaultShopIcon;
    }

    /// <summary>
    /// Both views are shown at once; each sprite changes only when its load succeeds, so a failed
    /// load keeps the previous sprite.
    /// </summary>
    void InitializeShopIconWithItem(string itemReference)
    {
        this.m_dauberIcon.gameObject.SetActive(true);
        this.m_bottomText.gameObject.SetActive(true);

        Action<bool, Sprite> shopSpriteCallback = (success, sprite) =>
        {
            if (success)
            {
                this.m_shopIcon.sprite = sprite;
            }
        };

        Action<bool, Sprite> daubSpriteCallback = (success, sprite) =>
        {
            if (success)
            {
                this.m_dauberIcon.sprite = sprite;
            }
        };


        BingoPop.Get().Resources.LoadSprite("Sprites/Icons/shopEventIcon", shopSpriteCallback);
        BingoPop.Get().Resources.LoadSprite(InventoryHelper.GetInventoryItemSpritePath(itemReference), daubSpriteCallback);
    }
}
